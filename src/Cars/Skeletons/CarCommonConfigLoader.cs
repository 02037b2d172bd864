/*
 * Loads CarCommonConfig assets by name from a fixed Resources folder and caches each result by
 * name, so each asset is loaded at most once.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Utils;

namespace Cars.Skeletons { 

	public class CarCommonConfigLoader : Singleton<CarCommonConfigLoader> {

		private const string SCRIPTABLE_CONFIGS_PATH = "Cars/SkeletonsConfigs/";

		// for better preprocessing time we load configs only once and store them to be reused after first preprocessing
		private Dictionary<string, CarCommonConfig> loadedConfigs = new Dictionary<string, CarCommonConfig>();

		public CarCommonConfig GetConfig(string configName) {
			CarCommonConfig config;
			if (!loadedConfigs.TryGetValue (configName, out config)) {
				config = LoadConfig (configName);
				// A missing asset is cached as null too, so its warning is logged once and later
				// calls return null without loading again.
				loadedConfigs [configName] = config;
			}
			return config;
		}

		private CarCommonConfig LoadConfig(string configName) {
			string path = SCRIPTABLE_CONFIGS_PATH + configName;
			CarCommonConfigScriptableObject scriptableConfig = Resources.Load<CarCommonConfigScriptableObject>(path);
			if (scriptableConfig == null) {
				// The caller receives null and must handle it.
				Debug.LogWarning ("Couldn't find " + SCRIPTABLE_CONFIGS_PATH + configName + " skeleton config scriptable object!");
				return null;
			}
			return scriptableConfig.commonConfig;
		}
	}
}
