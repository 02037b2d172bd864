using System.Collections.Generic;
using Common.Managers;

namespace Gameplay
{
    /// <summary>
    /// The game's model values: ad levels and the coins that the ads give.
    /// </summary>
    public class ModelManager : Manager
    {
        /// <summary>
        /// 1-based level numbers of the ad levels, in ascending order.
        /// </summary>
        public List<int> adLevelsNumbers = new List<int>();
        public bool adLevelsBlocksProgress;
        public int fakeRewardedAdCoinsValue;
        public int rewardedAdCoinsValue;

        public bool DoesAdLevelsBlocksProgress()
        {
            return adLevelsBlocksProgress;
        }

        public int GetFakeRewardedAdCoinsValue()
        {
            return fakeRewardedAdCoinsValue;
        }

        public int GetRewardedAdCoinsValue()
        {
            return rewardedAdCoinsValue;
        }
    }
}
