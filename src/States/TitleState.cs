using Common.Managers;
using Common.Managers.States;
using GameUI;

namespace States
{
    /// <summary>
    /// The screen that the game starts on; play leads to the level chooser.
    /// </summary>
    public class TitleState : ParkingsonUIState<TitleStateConnector>
    {
        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            connector.onPlayButtonClicked = OnPlay;
        }

        protected override void ShowTopBar()
        {
            MonoBehaviourSingleton<TopBarController>.get.Hide();
        }

        private void OnPlay()
        {
            Manager.Get<StateMachineManager>().SetState<ChooseLevelState>();
        }
    }
}
