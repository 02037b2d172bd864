/*
 * Acts as the hub of one car: other components reach the Rigidbody, wheels, gears, damages,
 * lights, input and camera through its properties, which look each one up on first read and cache
 * it, and the shared model settings come from a loader keyed by name. Start fixes the center of
 * mass, remembers the starting mass and decides once whether this is the player car; each physics
 * step then adds drag that grows with velocity. ExplodeEffect and EnteredHole turn driving off
 * (EnteredHole asks the damages component to explode 1.5 seconds later), and Respawn turns it back
 * on. Layers are applied to the car and all its descendants through a cached transform list. The
 * engine AudioSource is set up on first use according to isPlayer, so that first use should come
 * after Start.
 */
using Cars.Camera;
using Cars.Damages;
using Cars.PlayerInput;
using Cars.Skeletons;
using Cars.Upgrades;
using Common.Managers.Audio;
using Gameplay;
using Gameplay.Audio;
using UnityEngine;
using System.Collections.Generic;

namespace Cars
{
    [RequireComponent(typeof(CarLights))]
    [RequireComponent(typeof(CarDamages))]
    [RequireComponent(typeof(CarGears))]
    [RequireComponent(typeof(CarSlipEffects))]
    [RequireComponent(typeof(CarUpgrades))]
    [RequireComponent(typeof(CarWheels))]
    public class Car : MonoBehaviour
    {
        [HideInInspector]
        public string skeletonConfigScriptableObjectName;
        private CarCommonConfig loadedSkeletonConfig;

        public CarInstanceConfig carConfig;

        [HideInInspector]
        public SkinnedMeshRenderer mainRenderer;

        private Rigidbody foundBody;
        private CarDamages foundDamages;
        private CarGears foundGears;
        private CarSlipEffects foundSlipEffects;
        private CarUpgrades foundUpgrades;
        private CarWheels foundWheels;
        private CarCamera foundCarCamera;
        private CarPlayerInput foundPlayerInput;
        private CarSimpleAIInput foundSimpleAIInput;
        private CarLights foundLights;

        private List<Transform> baseAndChildrenTransforms;
        private float startMass;

        public bool isPlayer { get; private set; }
        /// <summary>
        /// A null result is not cached, so the loader lookup repeats on every read until it returns
        /// a config.
        /// </summary>
        public CarCommonConfig skeletonConfig
        {
            get
            {
                if (this.loadedSkeletonConfig == null)
                {
                    this.loadedSkeletonConfig = Singleton<CarCommonConfigLoader>.get.GetConfig(this.skeletonConfigScriptableObjectName);
                }
                return this.loadedSkeletonConfig;
            }
        }
        /// <summary>
        /// Each component property below caches its GetComponent result; Unity's == null is also
        /// true for a destroyed component, so a destroyed one is looked up again on the next read.
        /// </summary>
        public Rigidbody body
        {
            get
            {
                if (this.foundBody == null)
                {
                    this.foundBody = GetComponent<Rigidbody>();
                }
                return this.foundBody;
            }
        }
        public CarDamages damages
        {
            get
            {
                if (this.foundDamages == null)
                {
                    this.foundDamages = GetComponent<CarDamages>();
                }
                return this.foundDamages;
            }
        }
        public CarGears gears
        {
            get
            {
                if (this.foundGears == null)
                {
                    this.foundGears = GetComponent<CarGears>();
                }
                return this.foundGears;
            }
        }
        public CarSlipEffects slipEffects
        {
            get
            {
                if (this.foundSlipEffects == null)
                {
                    this.foundSlipEffects = GetComponent<CarSlipEffects>();
                }
                return this.foundSlipEffects;
            }
        }
        public CarUpgrades upgrades
        {
            get
            {
                if (this.foundUpgrades == null)
                {
                    this.foundUpgrades = GetComponent<CarUpgrades>();
                }
                return this.foundUpgrades;
            }
        }
        public CarWheels wheels
        {
            get
            {
                if (this.foundWheels == null)
                {
                    this.foundWheels = GetComponent<CarWheels>();
                }
                return this.foundWheels;
            }
        }
        /// <summary>
        /// CarCamera, CarPlayerInput and CarSimpleAIInput are not required components, so these
        /// three properties can return null, and a missing one is searched for again on every read.
        /// </summary>
        public CarCamera carCamera
        {
            get
            {
                if (this.foundCarCamera == null)
                {
                    this.foundCarCamera = GetComponent<CarCamera>();
                }
                return this.foundCarCamera;
            }
        }
        public CarPlayerInput playerInput
        {
            get
            {
                if (this.foundPlayerInput == null)
                {
                    this.foundPlayerInput = GetComponent<CarPlayerInput>();
                }
                return this.foundPlayerInput;
            }
        }

        public CarSimpleAIInput simpleAIInput
        {
            get
            {
                if (this.foundSimpleAIInput == null)
                {
                    this.foundSimpleAIInput = GetComponent<CarSimpleAIInput>();
                }
                return this.foundSimpleAIInput;
            }
        }

        public CarLights lights
        {
            get
            {
                if (this.foundLights == null)
                {
                    this.foundLights = GetComponent<CarLights>();
                }
                return this.foundLights;
            }
        }

        private void Start()
        {
            // The center of mass is set before the mass is stored, and startMass is the value
            // Respawn restores after ExplodeEffect halves the mass.
            this.body.centerOfMass = this.skeletonConfig.centerOfMass;
            this.startMass = this.body.mass;
            // isPlayer is set only here, from whether player input was there and enabled at Start.
            // Anything read before Start treats the car as an NPC.
            this.isPlayer = playerInput != null && playerInput.enabled;
            if (this.isPlayer)
            {
                this.SetLayer(LayerMask.NameToLayer("Player Car"));
            }
        }

        private void FixedUpdate()
        {
            // Drag is opposite to velocity and scales with it: with dragCoefficent 2 and 10 m/s
            // forward, a 20 N backward force is added every physics step.
            this.body.AddForce(-this.body.velocity * this.skeletonConfig.dragCoefficent);
        }

        private void OnGUI()
        {
        }

        /// <summary>
        /// Both torques are zeroed before the wheels are disabled so the last throttle or brake
        /// values do not stay applied; damages and gears are switched off, achievements hear about
        /// a player or NPC loss, and the engine loop stops.
        /// </summary>
        public void ExplodeEffect()
        {
            this.wheels.motorTorque = 0f;
            this.wheels.brakeTorque = 0f;
            this.wheels.ApplyRandomRotationsToVisualisations();
            this.wheels.enabled = false;
            if (this.playerInput != null)
            {
                this.playerInput.enabled = false;
            }
            this.damages.enabled = false;
            this.gears.enabled = false;
            // The car keeps 15% of its speed, so 20 m/s becomes 3 m/s. The mass is halved until
            // Respawn.
            this.body.velocity *= 0.15f;
            this.body.mass /= 2f;
            if (this.isPlayer)
            {
                CameraController.get.deathShakeRotationEffect.StartShake();
                Common.Managers.Manager.Get<Gameplay.AchievementsManager>().NotifyPlayerCarDestroyed();
            }
            else
            {
                Common.Managers.Manager.Get<Gameplay.AchievementsManager>().NotifyNPCCarDestroyed();
            }
            this.StopEngineSound();
        }

        /// <summary>
        /// Re-enables what ExplodeEffect and EnteredHole disabled (player input on the player car
        /// only), restores the mass of Start and rebuilds damage state. It sets the player layer
        /// and turns driving lights on whether or not this is the player car.
        /// </summary>
        public void Respawn()
        {
            this.wheels.enabled = true;
            // Player input comes back only on the player car; an NPC whose input was off at Start
            // keeps it off.
            if (this.playerInput != null && this.isPlayer)
            {
                this.playerInput.enabled = true;
            }
            this.body.mass = this.startMass;
            this.damages.enabled = true;
            this.damages.ConstructDamagesInfo();
            this.gears.enabled = true;
            this.carConfig.hasDrivingLights = true;
            this.lights.PrepareMaterials();
            this.SetLayer(LayerMask.NameToLayer("Player Car"));
        }

        /// <summary>
        /// Rebuilds damage state the same way Respawn does, but enables nothing and leaves mass,
        /// lights and layer as they are.
        /// </summary>
        public void RestoreHealth()
        {
            this.damages.ConstructDamagesInfo();
        }

        public void Despawn()
        {
            // The player car is never destroyed here; for an NPC, Destroy removes the whole game
            // object at the end of the frame.
            if (this.isPlayer)
            {
                return;
            }
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Unlike ExplodeEffect, damages and gears stay enabled, because the damages component is
        /// still needed for the delayed Explode call.
        /// </summary>
        public void EnteredHole()
        {
            this.wheels.motorTorque = 0f;
            this.wheels.brakeTorque = 0f;
            this.wheels.enabled = false;
            if (this.playerInput != null)
            {
                this.playerInput.enabled = false;
            }
            this.SetLayer(LayerMask.NameToLayer("Car Falling Into Hole"));
            StartCoroutine(WaitAndExplode());
        }

        private System.Collections.IEnumerator WaitAndExplode()
        {
            // WaitForSeconds uses scaled time, and the coroutine stops if this object is destroyed
            // first; the null check also catches a destroyed damages component.
            yield return new WaitForSeconds(1.5f);
            if(this.damages != null)
            {
                this.damages.Explode();
            }
        }

        public void Parked()
        {
            // As in EnteredHole, the last torques would stay on the wheels once input is off.
            this.wheels.motorTorque = 0f;
            this.wheels.brakeTorque = 0f;
            // Only torques and input are switched off here; the wheels component stays enabled.
            this.playerInput.enabled = false;
        }

        /// <summary>
        /// The first call collects this transform and every descendant, parent before children;
        /// later calls reuse that list, so children added afterwards are not relayered unless the
        /// list has emptied and is rebuilt.
        /// </summary>
        public void SetLayer(int layer)
        {
            if (this.baseAndChildrenTransforms == null || this.baseAndChildrenTransforms.Count == 0)
            {
                this.baseAndChildrenTransforms = new List<Transform>();
                this.RegisterTransformsRecursively(this.transform, this.baseAndChildrenTransforms);
            }
            // The index moves on only when nothing was removed, so the entry that slides into a
            // removed slot is still processed.
            for (var i = 0; i < this.baseAndChildrenTransforms.Count;)
            {
                if (this.baseAndChildrenTransforms[i] == null || this.baseAndChildrenTransforms[i].gameObject == null)
                {
                    this.baseAndChildrenTransforms.RemoveAt(i);
                }
                else
                {
                    this.baseAndChildrenTransforms[i].gameObject.layer = layer;
                    i++;
                }
            }
        }

        private void RegisterTransformsRecursively(Transform transform, List<Transform> registry)
        {
            registry.Add(transform);
            foreach (Transform childTransform in transform)
            {
                this.RegisterTransformsRecursively(childTransform, registry);
            }
        }

        /// <summary>
        /// Places lifeMultiplier between the worst and best configs and scales the result to 0..7:
        /// with min 1, max 3 and current 2, factor 0.5 gives 3.5, which Mathf.RoundToInt rounds to
        /// 4. Values outside the range are not clamped.
        /// </summary>
        public int CalculateDurabilityPillsForUI()
        {
            float min = this.skeletonConfig.worstPhysicsConfig.lifeMultiplier;
            float max = this.skeletonConfig.bestPhysicsConfig.lifeMultiplier;
            float factor = (this.carConfig.lifeMultiplier - min) / (max - min);
            Debug.Log("min: " + min + " max: " + max + " current: " + this.carConfig.lifeMultiplier + " factor: " + factor);
            return Mathf.RoundToInt(factor * 7f);
        }

        /// <summary>
        /// Builds a new Sound each call, using the clip for gameSound and the car mixer group, with
        /// volume and stereo pan taken from position, then plays it at this transform.
        /// </summary>
        public void PlaySound(GameSound gameSound)
        {
            Sound sound = new Sound
            {
                clip = Common.Managers.Manager.Get<ClipsManager>().GetClipFor(gameSound),
                mixerGroup = Common.Managers.Manager.Get<MixersManager>().carMixerGroup,
                volumeFrom = Sound.EVolumeFrom.POSITION,
                panStereoFrom = Sound.EPanStereoFrom.POSITION
            };
            sound.Play(this.transform);
        }

        private AudioSource foundEngineSource;

        /// <summary>
        /// Reuses an AudioSource already on the object or adds one, then configures it once: the
        /// engine clip, looping, no play on awake, and either half-3D on the player mixer group or
        /// fully 3D on the car group. Because this runs only on first access, isPlayer at that
        /// moment decides the settings for good.
        /// </summary>
        private AudioSource engineSource
        {
            get
            {
                if (this.foundEngineSource == null)
                {
                    this.foundEngineSource = GetComponent<AudioSource>();
                    if (this.foundEngineSource == null)
                    {
                        this.foundEngineSource = this.gameObject.AddComponent<AudioSource>();
                    }
                    this.engineSource.clip = Common.Managers.Manager.Get<Gameplay.Audio.ClipsManager>().GetClipFor(Gameplay.Audio.GameSound.CAR_ENGINE);
                    this.engineSource.loop = true;
                    this.engineSource.playOnAwake = false;
                    if (this.isPlayer)
                    {
                        this.engineSource.spatialBlend = 0.5f;
                        this.engineSource.outputAudioMixerGroup = Common.Managers.Manager.Get<Gameplay.Audio.MixersManager>().playerCarMixerGroup;
                    }
                    else
                    {
                        this.engineSource.spatialBlend = 1f;
                        this.engineSource.outputAudioMixerGroup = Common.Managers.Manager.Get<Gameplay.Audio.MixersManager>().carMixerGroup;
                    }
                }
                return this.foundEngineSource;
            }
        }

        public void PlayEngineSound(float pitch = 1f)
        {
            // Starting playback only when stopped lets this be called every frame without
            // restarting the loop, while pitch is still updated on every call.
            if (!this.engineSource.isPlaying)
            {
                this.engineSource.Play();
            }
            this.engineSource.pitch = pitch;
        }

        public void StopEngineSound()
        {
            // A first call here also creates and configures the source if it does not exist yet.
            this.engineSource.Stop();
        }
    }
}
