/*
 * Drives or spawns cars and checks what exploding, respawning, despawning and falling into a hole
 * do to them. Drive taps through the menus into level 1 and holds Go for 50 frames. ParkedNPC
 * prepares a parked NPC from a copy of the first player car skeleton. Destroyed reads the player
 * and NPC destroyed counters from PlayerPrefs. Each test compares these counters, the car's
 * components, its physics values and the camera shake before and after the events.
 */
using Cars;
using Cars.Skeletons;
using Common.Managers;
using Gameplay;
using Gameplay.Audio;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CarEventsTests : SceneTest
    {
        private static Car Drive()
        {
            // Holding Go for 50 frames gives the car speed and motor torque, which the explosion
            // test then expects to be cut.
            Play("tap Play", "tap LevelButton:1", "tap Return", "tap Start", "hold Go", "frames 50");
            return Object.FindObjectOfType<Car>();
        }

        /// <summary>
        /// Each type listed in without is destroyed on the instantiated copy before Prepare, so the
        /// car is prepared without it; the skeleton prefab itself is left as it was.
        /// </summary>
        private static Car ParkedNPC(params System.Type[] without)
        {
            var skeleton = Object.Instantiate(Manager.Get<PlayerCarsManager>().playerCarInfos[0].skeleton);
            foreach (var type in without)
            {
                Object.DestroyImmediate(skeleton.gameObject.GetComponent(type));
            }
            skeleton.visualisationPrefab = VisualisationsLoader.GetVisualisation("Pickup", VisualisationsLoader.Size.MEDIUM);
            skeleton.Prepare(new PrepareParkedNPCCar());
            Host.Frame();
            return skeleton.GetComponent<Car>();
        }

        private static int[] Destroyed()
        {
            // Index 0 counts player cars destroyed and index 1 NPC cars, so { 1, 0 } means one
            // player explosion and none for NPCs.
            return new[] { PlayerPrefs.GetInt(AchievementsManager.playerCarsDestroyedKey), PlayerPrefs.GetInt(AchievementsManager.npcCarsDestroyedKey) };
        }

        [Fact]
        public void ExplodingThePlayersCarStopsItOnceShakesTheCameraAndRespawnRestoresIt()
        {
            var car = Drive();
            var engine = car.GetComponent<AudioSource>();
            Assert.True(engine.isPlaying && car.wheels.backLeft.motorTorque > 0f);
            float speed = car.body.velocity.z;

            // The second call must not count again: the counter below expects exactly one
            // destruction.
            car.damages.Explode();
            car.damages.Explode();

            Assert.False(car.wheels.enabled || car.playerInput.enabled || car.damages.enabled || car.gears.enabled || engine.isPlaying);
            // Velocity keeps 15% of the speed before the explosion, so 20 along z would become 3,
            // and mass is expected to be 250.
            Assert.Equal(new[] { 0f, speed * 0.15f, 250f }, new[] { car.wheels.backLeft.motorTorque, car.body.velocity.z, car.body.mass });
            Assert.Equal(Time.time + 0.5f, CameraController.get.deathShakeRotationEffect.shakeEndTime, 4);
            Assert.Equal(new[] { 1, 0 }, Destroyed());

            // After respawn and five frames, all four components and the engine sound are back.
            // The mass is expected to be 500 again, and both later explosions count, giving three
            // in all.
            car.Respawn();
            Play("frames 5");
            Assert.True(car.wheels.enabled && car.playerInput.enabled && car.damages.enabled && car.gears.enabled && engine.isPlaying);
            car.damages.Explode();
            car.Respawn();
            Assert.Equal(500f, car.body.mass);
            car.RestoreHealth();
            car.damages.Explode();
            Assert.Equal(new[] { 3, 0 }, Destroyed());
        }

        [Fact]
        public void AnNPCCarCountsAsNPCDespawnsAndPlaysSoundsHeardFromTheCamera()
        {
            var car = Drive();
            var npc = ParkedNPC();
            var camera = CameraController.get.transform;
            // With the NPC 10 units to the camera's right, its engine sound is expected at the
            // NPC's position with 0.8 volume and 0.2 pan, routed to the Cars mixer group.
            npc.transform.position = camera.position + camera.right * 10f;

            npc.PlaySound(GameSound.CAR_ENGINE);
            var sound = Example.Program.Find("Sound Engine").GetComponent<AudioSource>();
            Assert.True(sound.isPlaying && sound.transform.position == npc.transform.position && sound.outputAudioMixerGroup.name == "Cars");
            Assert.Equal(0.8f, sound.volume, 3);
            Assert.Equal(0.2f, sound.panStereo, 3);
            // After 51 frames the sound object is gone; == null is true for a destroyed Unity
            // object.
            Play("frames 51");
            Assert.True(sound == null);

            npc.damages.Explode();
            Assert.Equal(new[] { 0, 1 }, Destroyed());
            // An NPC explosion counts in the NPC slot and leaves the camera shake end time at 0.
            Assert.Equal(0f, CameraController.get.deathShakeRotationEffect.shakeEndTime);
            Assert.Equal(1f, npc.GetComponent<AudioSource>().spatialBlend);
            Assert.Equal(Color.black, npc.lights.frontFlaresColor);

            npc.Respawn();
            Assert.False(npc.playerInput.enabled);
            Assert.Equal(Color.white, npc.lights.frontFlaresColor);
            Assert.Equal(LayerMask.NameToLayer("Player Car"), npc.mainRenderer.gameObject.layer);

            // Despawn is expected to destroy the NPC after one frame, but only to stop the parked
            // player car's input and torque.
            car.Parked();
            car.Despawn();
            npc.Despawn();
            Play("frames 1");
            Assert.False(car.playerInput.enabled || car.wheels.motorTorque != 0f);
            Assert.True(npc == null && car != null);
        }

        [Fact]
        public void EnteringAHoleCutsDriveAndExplodesOneAndAHalfSecondsLaterUnlessTheDamagesAreGone()
        {
            var car = Drive();
            var npc = ParkedNPC();

            car.EnteredHole();
            npc.EnteredHole();
            // With its damages component destroyed, the NPC's fall is expected never to explode,
            // so only the player counter moves.
            Object.Destroy(npc.damages);

            Assert.False(car.wheels.enabled || car.playerInput.enabled);
            Assert.Equal(0f, car.wheels.backLeft.motorTorque);
            Assert.Equal(LayerMask.NameToLayer("Car Falling Into Hole"), car.mainRenderer.gameObject.layer);
            // The two checks straddle the delay: no explosion after 74 frames, and one after 4
            // more.
            Play("frames 74");
            Assert.Equal(new[] { 0, 0 }, Destroyed());
            Play("frames 4");
            Assert.Equal(new[] { 1, 0 }, Destroyed());
        }

        [Fact]
        public void AnAICarWithoutPlayerInputOrCameraIsPreparedExplodesAndFallsIntoAHole()
        {
            // Removing the player input and the camera leaves an AI car: simple AI input is
            // enabled and isPlayer is false.
            var npc = ParkedNPC(typeof(Cars.PlayerInput.CarPlayerInput), typeof(Cars.Camera.CarCamera));
            Assert.True(npc.simpleAIInput.enabled && !npc.isPlayer);
            npc.simpleAIInput.targetVelocity = 10f;

            npc.damages.Explode();
            Play("frames 5");
            Assert.Equal(0f, npc.wheels.motorTorque);
            Assert.False(npc.wheels.enabled || npc.damages.enabled || npc.gears.enabled || npc.GetComponent<AudioSource>().isPlaying);
            npc.Respawn();
            npc.EnteredHole();
            Assert.Equal(LayerMask.NameToLayer("Car Falling Into Hole"), npc.mainRenderer.gameObject.layer);
            // The explosion above and the hole fall each count, so the NPC counter reaches 2.
            Play("frames 78");
            Assert.Equal(new[] { 0, 2 }, Destroyed());
        }
    }
}
