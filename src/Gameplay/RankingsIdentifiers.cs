/*
 * Decides which levels get a leaderboard and builds its id from the level number. Levels 5, 10 and
 * 15 qualify, while 0 and negative numbers never do.
 */
namespace Gameplay
{
    /// <summary>
    /// Every fifth level has a leaderboard.
    /// </summary>
    public static class RankingsIdentifiers
    {
        private const int RANKED_LEVELS_INTERVAL = 5;

        public static bool RankingsEnabledForLevelNo(int levelNo)
        {
            return levelNo > 0 && levelNo % RANKED_LEVELS_INTERVAL == 0;
        }

        public static string RankingIdForLevelNo(int levelNo)
        {
            return "ranking-level-" + levelNo;
        }
    }
}
