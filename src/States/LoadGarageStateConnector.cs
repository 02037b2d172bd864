using Common.Managers.States.UI;
using GameUI;
using UnityEngine.UI;

namespace States
{
    /// <summary>
    /// The driving controls, handed to the player's car.
    /// </summary>
    public class LoadGarageStateConnector : UIConnector
    {
        public SimpleRepeatButton goButton;
        public SimpleRepeatButton brakeButton;

        public Image steeringWheelImage;
        public SimpleRepeatButton steeringWheelArea;

        public SimpleRepeatArea steeringButtonLeft;
        public SimpleRepeatArea steeringButtonRight;
    }
}
