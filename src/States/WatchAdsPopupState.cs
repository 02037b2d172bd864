using Common.Managers;
using Common.Managers.States.UI;
using Gameplay;
using UnityEngine;

namespace States
{
    /// <summary>
    /// A screen that offers coins for watching an ad. While the ad runs the waiting overlay shows;
    /// once it has been watched the coins are added and the child's callback runs.
    /// </summary>
    public abstract class WatchAdsPopupState<T> : ParkingsonUIState<T> where T : UIConnector
    {
        public delegate void OnAdWatched();
        public delegate void OnReturnClicked();

        protected abstract GameObject waitingOverlayGameObject { get; }
        protected abstract OnAdWatched onRewardedAdWatched { get; }
        protected abstract OnAdWatched onFakeRewardedAdWatched { get; }
        protected abstract OnReturnClicked onReturnClicked { get; }
        protected abstract string rewardedAdTag { get; }

        protected override void OnTopBarBack()
        {
            onReturnClicked();
        }

        protected void OnWatchFakeRewardedAd()
        {
            WatchAd(Manager.Get<ModelManager>().GetFakeRewardedAdCoinsValue(), onFakeRewardedAdWatched);
        }

        protected void OnWatchRewardedAd()
        {
            WatchAd(Manager.Get<ModelManager>().GetRewardedAdCoinsValue(), onRewardedAdWatched);
        }

        private void WatchAd(int coins, OnAdWatched onWatched)
        {
            waitingOverlayGameObject.SetActive(true);
            Manager.Get<TapjoyManager>().ShowPlacement(rewardedAdTag, delegate
            {
                waitingOverlayGameObject.SetActive(false);
                PlayerData.coins += coins;
                onWatched();
            });
        }
    }
}
