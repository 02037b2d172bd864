/*
 * Forwards each click on the play button to the handler its state assigns; the handler is not
 * serialized, and while none is set a click does nothing.
 */
using Common.Managers.States.UI;
using System;
using UnityEngine.UI;

namespace States
{
    public class TitleStateConnector : UIConnector
    {
        public delegate void OnClick();

        public Button playButton;

        [NonSerialized]
        public OnClick onPlayButtonClicked;

        private void Awake()
        {
            playButton.onClick.AddListener(delegate
            {
                if (onPlayButtonClicked != null)
                {
                    onPlayButtonClicked();
                }
            });
        }
    }
}
