/*
 * Holds the LeaderboardService instance as a scene manager, made when the component is.
 */
using Common.Managers;

namespace Gameplay
{
    public class SocialPlatformManager : Manager
    {
        public LeaderboardService social = new LeaderboardService();
    }
}
