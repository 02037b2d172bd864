/*
 * Holds the serialized settings of one car instance: top speed, motor, brake and steering power,
 * life, wheel friction, upgrade levels and light options. Car, CarGears and CarInput read these
 * values alongside the shared model config.
 */
using UnityEngine;

namespace Cars
{
    [System.Serializable]
    public class CarInstanceConfig
    {
        [Header("Base")]
        public float maxSpeed;

        [Header("Lights")]
        public bool hasAlarm;
        /// <summary>
        /// Respawn sets this to true whatever its starting value.
        /// </summary>
        public bool hasDrivingLights;

        public float startingDamages;

        [Header("Upgrades")]
        [Range(0, 3)] public int visualBrakes;
        [Range(0, 3)] public int visualControlability;
        [Range(0, 3)] public int visualDurability;
        [Range(0, 3)] public int visualSpeed;

        public float baseMotorPower = 1f;

        public float baseBrakesPower = 1f;

        [Header("Input")]
        public float maxSteerAngle = 35f;

        [Header("Damages")]
        public float lifeMultiplier = 1f;

        [Header("Wheels")]
        public float sidewayFrictionStiffness = 1f;
        public CarWheels.AccelerationType accelerationType = CarWheels.AccelerationType.FRONT_WHEELS;
    }
}
