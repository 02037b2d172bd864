/*
 * Holds the settings shared by all cars of one model, serialized so it can be edited and handed
 * out by CarCommonConfigLoader. Car, CarGears and CarInput read it through skeletonConfig, and
 * here the curves and multipliers that shape drag, motor power, steering, lights and camera
 * behaviour are kept together.
 */
using Cars.Camera;
using Cars.Damages;
using Cars.Skeletons;
using UnityEngine;

namespace Cars
{
    [System.Serializable]
    public class CarCommonConfig
    {
        public Vector3 centerOfMass;

        [Header("Skidmarks")]
        public GameObject skidmarkPrefab;

        [Header("Damages")]
        public CarDamages.DamageEffectConfig[] effectsConfigs;

        [Header("Upgrades")]
        public SkeletonPhysicsConfiguration worstPhysicsConfig;
        public SkeletonPhysicsConfiguration bestPhysicsConfig;

        public LayerMask cameraRaycastLayerMask;

        public SpeedFactoredParamsCameraEffectConfig speedFactoredParams;
        public ManualParamsEffectConfig manualParams;
        public SpeedShakeEffectConfig speedShake;

        [Header("Base")]
        public float dragCoefficent = 1f;

        [Header("Gears")]
        public AnimationCurve motorMultiplier = AnimationCurve.EaseInOut(0f, 0.25f, 1f, 1f);
        public float backGearMotorMultiplier = 0.5f;

        [Header("Input")]
        public float autoBrake = 0.1f;
        /// <summary>
        /// Evaluated with raw speed in m/s, not km/h: by default 1 at rest down to 0.1 at 100 m/s,
        /// so 50 m/s gives 0.55.
        /// </summary>
        public AnimationCurve steerMultiplierPerSpeed = AnimationCurve.Linear(0f, 1f, 100f, 0.1f);
        public AnimationCurve normalizedSpeedToEnginePitch = AnimationCurve.Linear(0f, 0.1f, 1f, 2f);

        [Header("Lights")]
        public float alarmDuration = 8f;
        public float alarmColorChangeSpeed = 4f;
        public float flaresColorFactor = 0.47f;
        public float colorChangeSpeed = 3f;
        public Color frontColorStatic = Color.white;
        public Color backColorStatic = Color.red;
        public Color backColorBackward = Color.white;
        public Color backColorBrakes = Color.red;
        public float sidewaysSlipToEnable = 0.7f;
        public float sidewaysSlipToDisable = 0.6f;

        public AnimationCurve damageVisualFactor = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        [Header("Camera")]
        public Vector3 startingPositionOffset = Vector3.right * 3f;
        public Vector3 startingPositionLookAtOffset = Vector3.up;
        public float carCameraPreviewDuration = 1f;
        public float carCameraPreviewCameraSpeed = 1f;
        public float cameraSpeedManual = 25f;
        public float cameraSpeedFactored = 25f;
    }
}
