/*
 * Runs the "did you know" popup as a watch-ads state. Its get-coins button starts the fake
 * rewarded ad, and the ad callbacks and the return action all pop the popup.
 */
using Common.Managers;
using UnityEngine;

namespace States
{
    public class DidYouKnowPopupState : WatchAdsPopupState<DidYouKnowPopupStateConnector>
    {
        protected override GameObject waitingOverlayGameObject { get { return connector.waitingOverlayGameObject; } }
        protected override OnAdWatched onFakeRewardedAdWatched { get { return OnReturn; } }
        protected override OnAdWatched onRewardedAdWatched { get { return OnReturn; } }
        protected override OnReturnClicked onReturnClicked { get { return OnReturn; } }
        protected override string rewardedAdTag { get { return "Adpopup"; } }

        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            base.StartState(parameter);

            connector.onGetCoinsButtonClicked = OnWatchFakeRewardedAd;
        }

        private void OnReturn()
        {
            // Pops without checking the current state, unlike AddCoinsState's guarded return.
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
