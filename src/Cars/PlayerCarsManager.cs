/*
 * Holds the player car definitions and a selected index, and spawns a car from a definition.
 * Spawning instantiates the definition's skeleton prefab, attaches its visualisation, and hands
 * Skeleton.Prepare four strategies in order: player setup, physical upgrades, visual upgrades and
 * starting damage. Upgrade levels start from the definition's base config and gain one level for
 * each tier bought in the shop, but only when the car itself is owned. Shop ids use the car index
 * plus one. Spawning for the upgrades screen passes playMode false, which leaves input and camera
 * off, and uses zero damage.
 */
using System;
using UnityEngine;
using Common.Managers;
using Cars.Upgrades;
using Gameplay;

namespace Cars {
	/////////////////////////////////////////////
	////////// Player Cars Manager        ///////
	/////////////////////////////////////////////

	// Manager class for managing available player cars:
	// - holds some player cars definitions, such as skeleton, visualization, name and accelleration type
	// - handles spawning player car with and without scripts
	public class PlayerCarsManager : Manager {

		public PlayerCarInfo[] playerCarInfos;

		/// <summary>
		/// Starts at 0; the public setter clamps every value written through it.
		/// </summary>
		private int currentChoosenCarIndex;

		[Serializable]
		public class PlayerCarInfo {
			public Skeletons.Skeleton skeleton;
			public string visualisationPrefabName;
			public Skeletons.VisualisationsLoader.Size visualisationSize;
			public UpgradesConfig upgradesConfig;
			public CarWheels.AccelerationType accelerationType;
		}

		public int carsCount {
			get {
				return playerCarInfos.Length;
			}
		}

		public int choosenCarIndex {
			set {
				// With 3 cars, setting 5 stores 2 and setting -1 stores 0.
				currentChoosenCarIndex = Mathf.Clamp(value, 0, carsCount - 1);
			}
			get {
				return currentChoosenCarIndex;
			}
		}

		private PlayerCarInfo choosenCar {
			get {
				return playerCarInfos [choosenCarIndex];
			}
		}

		public override void Init() {
			// Only logs when fewer than 3 cars are defined; initialisation still goes ahead.
			if (playerCarInfos.Length < 3)
				Debug.LogError ("There should be at least 3 player cars defined!");
		}

		public GameObject SpawnPlayerCar(float startingDamages) {
			return SpawnPlayerCar (choosenCarIndex, startingDamages);
		}

		/// <summary>
		/// playMode is passed as both allowPlayerInput and allowCamera, so false leaves the car
		/// without input and camera.
		/// </summary>
		private GameObject SpawnPlayerCar(int index, float startingDamages, bool playMode = true) {
			PlayerCarInfo carInfo = playerCarInfos [index];

			GameObject skeletonObject = GameObject.Instantiate(carInfo.skeleton.gameObject);
			Skeletons.Skeleton skeleton = skeletonObject.GetComponent<Skeletons.Skeleton>();
			skeleton.visualisationPrefab = Skeletons.VisualisationsLoader.GetVisualisation(carInfo.visualisationPrefabName, carInfo.visualisationSize);

			// Built fresh on each spawn, so shop purchases made since the last spawn are included.
			UpgradesConfig upgradesConfig = ConstructUpgradesConfigForCar (index);

			// Skeleton.Prepare runs these in the order given. Because a PreparePhysicalUpgrades is
			// passed, the skeleton does not append its default one.
			skeleton.Prepare (
				new Skeletons.PreparePlayerCar(playMode, playMode, carInfo.accelerationType),
				new Skeletons.PreparePhysicalUpgrades(upgradesConfig),
				new Skeletons.PrepareVisualUpgrades(upgradesConfig),
				new Skeletons.PrepareDamagedCar(startingDamages)
			);

			return skeletonObject;
		}

		public GameObject[] SpawnAllPlayerCarsForUpgrades() {
			GameObject[] allVehicles = new GameObject[playerCarInfos.Length];
			for (int i = 0; i < allVehicles.Length; i++) {
				// One car per definition, in definition order, with no damage and with input and
				// camera left off.
				allVehicles [i] = SpawnPlayerCar (i, 0.0f, false);
			}
			return allVehicles;
		}

		public bool IsChoosenCarBought() {
			return IsCarBought (currentChoosenCarIndex);
		}

		private bool IsCarBought(int carIndex) {
			// Shop ids are 1-based, so index 0 looks up car id 1.
			int carBoughtIndex = carIndex + 1;

			return Manager.Get<ShopManager> ().Owns (ShopItems.GetIdForCar (carBoughtIndex));
		}

		public int GetChoosenCarPrice() {
			int carBoughtIndex = currentChoosenCarIndex + 1;

			return Manager.Get<ShopManager> ().GetPrice (ShopItems.GetIdForCar (carBoughtIndex));
		}

		// we should construct upgrades config here,
		// because skeleton config should not know about things like upgrades
		public UpgradesConfig ConstructUpgradesConfigForCar(int carIndex) {
			// Builds a new config from the definition's values, so the increments below leave the
			// stored definition unchanged.
			UpgradesConfig upgradesConfig = new UpgradesConfig ();
			upgradesConfig.brakes = playerCarInfos [carIndex].upgradesConfig.brakes;
			upgradesConfig.controlability = playerCarInfos [carIndex].upgradesConfig.controlability;
			upgradesConfig.durability = playerCarInfos [carIndex].upgradesConfig.durability;
			upgradesConfig.speed = playerCarInfos [carIndex].upgradesConfig.speed;

			upgradesConfig.visualBrakes = playerCarInfos [carIndex].upgradesConfig.visualBrakes;
			upgradesConfig.visualControlability = playerCarInfos [carIndex].upgradesConfig.visualControlability;
			upgradesConfig.visualDurability = playerCarInfos [carIndex].upgradesConfig.visualDurability;
			upgradesConfig.visualSpeed = playerCarInfos [carIndex].upgradesConfig.visualSpeed;

			// Fetched once and reused for all twelve ownership checks in the loop.
			ShopManager shopManager = Manager.Get<ShopManager> ();

			// A car that is not owned keeps its base levels, and its upgrade purchases are never
			// checked.
			if (IsCarBought (carIndex)) {
				int carBoughtIndex = carIndex + 1;

				// Tiers 1 to 3 are checked independently, and each owned tier adds one level to
				// both the physical and the visual value. Example: base brakes 0 with tiers 1 and
				// 3 owned gives brakes 2, even though tier 2 is not owned.
				for (int i = 1; i <= 3; i++) {
					bool wasBrakesUpgradeBought = shopManager.Owns (ShopItems.GetIdForUpgrade (carBoughtIndex, "brakes", i));
					bool wasControlabilityUpgradeBought = shopManager.Owns (ShopItems.GetIdForUpgrade (carBoughtIndex, "controlability", i));
					bool wasDurabilityUpgradeBought = shopManager.Owns (ShopItems.GetIdForUpgrade (carBoughtIndex, "durability", i));
					bool wasSpeedUpgradeBought = shopManager.Owns ( ShopItems.GetIdForUpgrade (carBoughtIndex, "speed", i));

					if (wasBrakesUpgradeBought) {
						upgradesConfig.brakes++;
						upgradesConfig.visualBrakes++;
					}
					if (wasControlabilityUpgradeBought) {
						upgradesConfig.controlability++;
						upgradesConfig.visualControlability++;
					}
					if (wasDurabilityUpgradeBought) {
						upgradesConfig.durability++;
						upgradesConfig.visualDurability++;
					}
					if (wasSpeedUpgradeBought) {
						upgradesConfig.speed++;
						upgradesConfig.visualSpeed++;
					}
				}
			}
			return upgradesConfig;
		}
	}
}
