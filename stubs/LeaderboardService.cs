// Stand-in for the platform's leaderboard service: it keeps the best score of each leaderboard
// and shows a leaderboard in the log.
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class LeaderboardService
    {
        private Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public void SaveScore(string leaderboardId, long score)
        {
            long best;
            if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
            {
                bestScores[leaderboardId] = score;
            }
        }

        public long GetBestScore(string leaderboardId)
        {
            long best;
            bestScores.TryGetValue(leaderboardId, out best);
            return best;
        }

        public void ShowRanking(string leaderboardId)
        {
            Debug.Log("Leaderboard " + leaderboardId + ": best " + GetBestScore(leaderboardId));
        }
    }
}
