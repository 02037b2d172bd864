/*
 * Keeps two running counts of destroyed cars in PlayerPrefs, one for the player and one for NPCs.
 * Each is raised by reading the saved value, 0 if absent, and writing it back plus one.
 */
using Common.Managers;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Counts the cars destroyed, kept in PlayerPrefs.
    /// </summary>
    public class AchievementsManager : Manager
    {
        public const string playerCarsDestroyedKey = "player-cars-destroyed";
        public const string npcCarsDestroyedKey = "npc-cars-destroyed";

        public void NotifyPlayerCarDestroyed()
        {
            PlayerPrefs.SetInt(playerCarsDestroyedKey, PlayerPrefs.GetInt(playerCarsDestroyedKey, 0) + 1);
        }

        public void NotifyNPCCarDestroyed()
        {
            PlayerPrefs.SetInt(npcCarsDestroyedKey, PlayerPrefs.GetInt(npcCarsDestroyedKey, 0) + 1);
        }
    }
}
