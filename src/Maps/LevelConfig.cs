using UnityEngine;
using System.Collections.Generic;
using Maps.Schemes;

namespace Maps {
/// <summary>
/// One level of the list: its place, the prefab it loads and the rules that its own data sets.
/// </summary>
public class LevelConfig
{
	/// <summary>
	/// Level prefabs and their data share the path; the data is a JSON asset.
	/// </summary>
	const string LEVELS_PATH = "Levels/Level";

	[System.Serializable]
	class LevelData
	{
		public bool hasLimitedTime;
		public bool scratchToDie;
	}

	public int levelIndex;
	public int levelIndexToLoad;
	public bool showAdLevel;

	LevelData loadedData;

	public int levelNo { get { return levelIndex + 1; } }

	public bool hasLimitedTime { get { return data.hasLimitedTime; } }
	public bool scratchToDie { get { return data.scratchToDie; } }

	LevelData data
	{
		get
		{
			// A level without a data asset has no rules.
			if (loadedData == null)
			{
				loadedData = new LevelData();
				var asset = Resources.Load<TextAsset>(LEVELS_PATH + levelIndexToLoad);
				if (asset != null)
					JsonUtility.FromJsonOverwrite(asset.text, loadedData);
			}
			return loadedData;
		}
	}

	/// <summary>
	/// Instantiates the level prefab and turns each of its schemes into its game object, snapped
	/// to the ground, then combines the meshes of each object marked OptimizeThis. Null when the
	/// level has no prefab.
	/// </summary>
	public GameObject SpawnLevel()
	{
		var prefab = Resources.Load<GameObject>(LEVELS_PATH + levelIndexToLoad);
		if (prefab == null)
			return null;

		var levelGO = Object.Instantiate(prefab);
		var schemes = levelGO.GetComponentsInChildren<Scheme>();
		var instances = new List<GameObject>();
		foreach (var scheme in schemes)
			instances.Add(scheme.PrepareGameModeGO());

		// Every object exists before any is snapped, so each finds the ground spawned by the others.
		// They join the level afterwards, as the snap skips only the instance's own hierarchy.
		for (int i = 0; i < schemes.Length; i++)
			schemes[i].AdjustPositionByRaycastDown(instances[i]);
		foreach (var instance in instances)
			instance.transform.SetParent(levelGO.transform, true);

		foreach (var optimizeThis in levelGO.GetComponentsInChildren<OptimizeThis>())
			new TileOptimizer(optimizeThis.transform);

		return levelGO;
	}
}
}
