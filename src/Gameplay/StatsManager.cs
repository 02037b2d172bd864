using Common.Managers;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Reports the quests (levels) that the player starts and completes, here to the log.
    /// </summary>
    public class StatsManager : Manager
    {
        public void QuestStarted(int levelNo)
        {
            Debug.Log("Stats: quest started " + levelNo);
        }

        public void QuestCompleted(int levelNo)
        {
            Debug.Log("Stats: quest completed " + levelNo);
        }

        public void QuestCompletedWithStarsUnique(int levelNo, int stars)
        {
            Debug.Log("Stats: quest completed first time " + levelNo + " with stars " + stars);
        }

        public void QuestCompletedWithStars(int levelNo, int stars)
        {
            Debug.Log("Stats: quest completed " + levelNo + " with stars " + stars);
        }
    }
}
