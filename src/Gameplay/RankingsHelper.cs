using UnityEngine;

namespace Gameplay
{
    public static class RankingsHelper
    {
        /// <summary>
        /// Leaderboards keep times in milliseconds.
        /// </summary>
        public static long TimeToScore(float seconds)
        {
            return Mathf.RoundToInt(seconds * 1000f);
        }
    }
}
