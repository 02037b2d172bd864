using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using GameUI;

namespace States
{
    /// <summary>
    /// A state with a view: the view shows while the state lives, under the top bar in the state's
    /// mode.
    /// </summary>
    public abstract class ParkingsonUIState<T> : State where T : UIConnector
    {
        protected T connector;

        protected virtual TopBarController.TopBarMode topBarMode { get { return TopBarController.TopBarMode.Back; } }

        public override void StartState(StartParameter parameter)
        {
            connector = Manager.Get<StateMachineManager>().GetConnector<T>();
            connector.Show();
            ShowTopBar();
        }

        public override void ResumeState()
        {
            ShowTopBar();
        }

        public override void EndState()
        {
            connector.Hide();
        }

        protected virtual void ShowTopBar()
        {
            MonoBehaviourSingleton<TopBarController>.get.Show(topBarMode, OnTopBarBack);
        }

        protected virtual void OnTopBarBack()
        {
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
