// Stand-in for the ad network's SDK: there is no network here, so no placement is ever ready, and
// an ad that is shown counts as watched to the end.
using UnityEngine;

namespace Common.Managers
{
    public class TapjoyManager : Manager
    {
        public delegate void OnPlacementWatched();

        public bool IsPlacementReadyToBeShown(string placement)
        {
            return false;
        }

        public void ShowPlacement(string placement, OnPlacementWatched onWatched)
        {
            Debug.Log("Ad shown: " + placement);
            onWatched();
        }
    }
}
