/*
 * Runs the add-coins popup as a watch-ads state. On start it wires the popup's two buttons to the
 * base class's fake and real rewarded-ad calls, shows both coin rewards from ModelManager and sets
 * the title. Every ad-completion and return path ends in OnReturn, which pops the popup. When the
 * placement "Addcoins" reports ready, the state starts the fake rewarded ad and pops itself at
 * once.
 */
using UnityEngine;

namespace States
{
    public class AddCoinsState : WatchAdsPopupState<AddCoinsStateConnector>
    {
        private AddCoinsStateStartParameter startParameter;

        protected override GameObject waitingOverlayGameObject { get { return connector.waitingOverlayGameObject; } }
        protected override OnAdWatched onRewardedAdWatched { get { return OnReturn; } }
        protected override OnAdWatched onFakeRewardedAdWatched { get { return OnReturn; } }
        protected override OnReturnClicked onReturnClicked { get { return OnReturn; } }
        protected override string rewardedAdTag { get { return "Addcoins"; } }

        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            base.StartState(parameter);

            // Requires an AddCoinsStateStartParameter; with any other type this is null, and
            // reading noCoinsHeader below fails.
            startParameter = parameter as AddCoinsStateStartParameter;

            connector.onWatchButtonClicked = OnWatchFakeRewardedAd;
            connector.onInstallButtonClicked = OnWatchRewardedAd;

            connector.SetWatchReward(Common.Managers.Manager.Get<Gameplay.ModelManager>().GetFakeRewardedAdCoinsValue());
            connector.SetInstallReward(Common.Managers.Manager.Get<Gameplay.ModelManager>().GetRewardedAdCoinsValue());
            connector.SetTitleText(startParameter.noCoinsHeader);

            if (Common.Managers.Manager.Get<Common.Managers.TapjoyManager>().IsPlacementReadyToBeShown("Addcoins"))
            {
                OnWatchFakeRewardedAd();
                OnReturn();
            }
        }

        private void OnReturn()
        {
            // Several paths lead here, including the immediate one in StartState, so the check
            // makes sure only this popup is removed from the stack.
            if(Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().IsCurrentStateA<AddCoinsState>())
            {
                Common.Managers.Manager.Get<Common.Managers.StateMachineManager>().PopState();
            }
        }
    }
}
