/*
 * Tests how player cars are spawned and configured in the example game, on a fresh scene with
 * empty PlayerPrefs set up by SceneTest. Ownership is faked by writing "bought-" keys before the
 * flow that reads them runs. The tests check the car spawned in a level, the cars spawned for the
 * upgrades view, and how a skeleton prepares itself as a parked or traffic NPC car.
 */
using System;
using System.IO;
using Cars;
using Cars.Skeletons;
using Common.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerCarsTests : SceneTest
    {
        /// <summary>
        /// Marks each id as owned by setting "bought-&lt;id&gt;" to 1. Upgrade ids look like
        /// "car1.speed.2", and a bare id such as "car3" marks the car itself.
        /// </summary>
        private static void Buy(params string[] ids)
        {
            foreach (var id in ids)
            {
                PlayerPrefs.SetInt("bought-" + id, 1);
            }
        }

        [Fact]
        public void PlayingALevelSpawnsTheChosenCarFittedWithItsOwnedUpgrades()
        {
            // Speed gets one id, brakes two and controlability three, which matches the visual
            // levels 1, 2, 3 and 0 expected below: a count of the ids bought per stat, not the
            // highest level number.
            Buy("car1.speed.2", "car1.brakes.1", "car1.brakes.3", "car1.controlability.1", "car1.controlability.2", "car1.controlability.3");
            // Return leaves the control settings screen that the first rules visit pushes, and
            // Start then loads the level.
            Play("tap Play", "tap LevelButton:1", "tap Return", "tap Start");

            var car = UnityEngine.Object.FindObjectOfType<Car>();
            var c = car.carConfig;
            // The player's car must have its camera and lights on and its AI input off.
            Assert.True(car.isPlayer && car.carCamera.enabled && car.lights.enabled && !car.simpleAIInput.enabled);
            Assert.Equal(1.17f, car.mainRenderer.transform.parent.localScale.x, 3);
            // The wheel must follow the BLWheel of the spawned Sedan visualisation. Unity's
            // Vector3 == compares approximately.
            Assert.True(car.wheels.backLeft.transform.position == car.transform.Find("Sedan(Clone)/BLWheel").position);
            // Float config values are compared within 0.001.
            Assert.Equal(new[] { 90f, 1314.286f, 2928.571f, 35.714f, 1.229f, 1.286f },
                new[] { c.maxSpeed, c.baseMotorPower, c.baseBrakesPower, c.maxSteerAngle, c.sidewayFrictionStiffness, c.lifeMultiplier }, (a, b) => Math.Abs(a - b) < 0.001f);
            Assert.Equal(new[] { 1, 2, 3, 0 }, new[] { c.visualSpeed, c.visualBrakes, c.visualControlability, c.visualDurability });
            Assert.Equal(CarWheels.AccelerationType.BACK_WHEELS, c.accelerationType);
            Assert.Equal(2, car.CalculateDurabilityPillsForUI());
        }

        [Fact]
        public void UpgradesViewSpawnsEveryCarWithoutControlsAndBoughtLevelsCountOnlyForOwnedCars()
        {
            var cars = Manager.Get<PlayerCarsManager>();
            // Index 9 is read back as 2, the last of the three cars spawned below.
            cars.choosenCarIndex = 9;
            // Buying upgrades for car3 does not make car3 itself owned.
            Buy("car2.speed.1", "car3.speed.1");
            Assert.Equal(new[] { 2, 1000 }, new[] { cars.choosenCarIndex, cars.GetChoosenCarPrice() });
            Assert.False(cars.IsChoosenCarBought());
            Buy("car3");
            Assert.True(cars.IsChoosenCarBought());

            var all = cars.SpawnAllPlayerCarsForUpgrades();
            Assert.Equal(new[] { 80f, 90f, 110f }, Array.ConvertAll(all, go => go.GetComponent<Car>().carConfig.maxSpeed));
            // Cars spawned for the upgrades view must have both player input and camera off.
            Assert.All(all, go => Assert.False(go.GetComponent<Car>().playerInput.enabled || go.GetComponent<Car>().carCamera.enabled));
        }

        [Fact]
        public void SkeletonWarnsWithoutVisualisationFallsBackToDefaultLevelsAndReplacesItsMesh()
        {
            var console = Console.Out;
            var log = new StringWriter();
            // Console output is captured so that the warnings can be asserted.
            Console.SetOut(log);
            var cars = UnityEngine.Object.FindObjectOfType<PlayerCarsManager>();
            // Only one car is kept, so the "at least 3 player cars" warning is expected in the
            // log.
            cars.playerCarInfos = new[] { cars.playerCarInfos[0] };
            Manager.Get<PlayerCarsManager>();
            var skeleton = UnityEngine.Object.Instantiate(cars.playerCarInfos[0].skeleton);
            skeleton.Prepare(new PrepareParkedNPCCar());
            Assert.Null(Singleton<CarCommonConfigLoader>.get.GetConfig("Missing"));
            Assert.Null(Singleton<CarCommonConfigLoader>.get.GetConfig("Missing"));
            // Console is restored before asserting, so a failed assert does not leave it
            // redirected for later tests.
            Console.SetOut(console);
            Assert.Contains("at least 3 player cars", log.ToString());
            Assert.Contains("no visualisation assigned", log.ToString());
            Assert.Single(log.ToString().Split('\n'), l => l.Contains("Missing"));
            Assert.Equal(4, skeleton.transform.childCount);

            var car = skeleton.GetComponent<Car>();
            skeleton.visualisationPrefab = VisualisationsLoader.GetVisualisation("Pickup", VisualisationsLoader.Size.MEDIUM);
            int alarms = 0;
            // Alarms are random, so 20 preparations must give between 6 and 14 alarms. A parked
            // car's lights must be on exactly when it has an alarm.
            for (int i = 0; i < 20; i++)
            {
                skeleton.Prepare(new PrepareParkedNPCCar());
                Assert.Equal(car.carConfig.hasAlarm, car.lights.enabled);
                alarms += car.carConfig.hasAlarm ? 1 : 0;
            }
            Assert.InRange(alarms, 6, 14);
            Assert.False(car.playerInput.enabled || car.carConfig.hasDrivingLights);
            Assert.Equal(new[] { 70f, 4000f, 40f, 1.143f }, new[] { car.carConfig.maxSpeed, car.carConfig.baseBrakesPower, car.carConfig.maxSteerAngle, car.carConfig.lifeMultiplier }, (a, b) => Math.Abs(a - b) < 0.001f);
            skeleton.visualisationPrefab = VisualisationsLoader.GetVisualisation("Sedan", VisualisationsLoader.Size.MEDIUM);
            // After one frame, a traffic preparation must turn on AI input and driving lights.
            skeleton.Prepare(new PrepareTrafficNPCCar());
            Host.Frame();
            Assert.True(car.simpleAIInput.enabled && car.carConfig.hasDrivingLights);
            // Swapping in the Sedan visualisation raises the skeleton's child count from 4 to 5.
            Assert.Equal(5, skeleton.transform.childCount);
            Assert.Equal("Sedan(Clone)", car.mainRenderer.transform.parent.name);
            // The skeleton must hold the same config instance that the loader returns.
            Assert.Same(Singleton<CarCommonConfigLoader>.get.GetConfig("Sedan"), car.skeletonConfig);
        }
    }
}
