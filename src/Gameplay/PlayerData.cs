/*
 * Reads and writes the steering mode and coin count through PlayerPrefs on every get and set, with
 * no cached copy. Steering falls back to WHEEL and coins to 0 when nothing is saved.
 */
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The player's choices and coins, kept in PlayerPrefs.
    /// </summary>
    public static class PlayerData
    {
        public enum SteeringMode { WHEEL, BUTTONS, GYRO }

        private const string steeringModeKey = "steeringMode";
        private const string coinsKey = "coins";

        public static SteeringMode steeringMode
        {
            get
            {
                // The enum is saved as its int, so reordering SteeringMode changes what saved
                // values mean.
                return (SteeringMode)PlayerPrefs.GetInt(steeringModeKey, (int)SteeringMode.WHEEL);
            }
            set
            {
                PlayerPrefs.SetInt(steeringModeKey, (int)value);
            }
        }

        public static int coins
        {
            get
            {
                return PlayerPrefs.GetInt(coinsKey, 0);
            }
            set
            {
                PlayerPrefs.SetInt(coinsKey, value);
            }
        }
    }
}
