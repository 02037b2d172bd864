/*
 * Builds the chosen level in the scene. LoadCurrentLevel spawns it through its config and applies
 * random weather. It switches every descendant named "Halo" to match the weather, then adds
 * looping traffic audio. The instance is kept so DestroyPreviouslyLoadedLevel can remove it later.
 * If spawning returns null, it returns false before weather or any state is touched.
 */
using UnityEngine;
using Common.Managers;
using Gameplay.Audio;
using Maps.Elements;

namespace Maps {
public class RuntimeLevelLoader : Singleton<RuntimeLevelLoader>
{
	public bool anyLevelLoaded { get; private set; }
	GameObject loadedLevelGO;
	public GameObject loadedLevel { get { return loadedLevelGO; } }
	
	public bool LoadCurrentLevel()
	{
		var levelsManager = Manager.Get<LevelsManager>();
		var levelConfig = levelsManager.currentChoosedLevel;
		var levelGO = levelConfig.SpawnLevel();
		if (levelGO == null)
		{
			return false;
		}

		Manager.Get<WeatherManager>().SetRandomWeather();

		// Halo visibility reads the weather chosen just above, so SetRandomWeather must run first.
		var hasHalos = Manager.Get<WeatherManager>().currentWeatherInfo.hasHalosAndLights;
		var halos = levelGO.transform.FindChildrenRecursively("Halo");
		foreach (var h in halos)
		{
            h.gameObject.SetActive(hasHalos);
        }

		loadedLevelGO = levelGO;

		AddCityAmbientSound(loadedLevelGO);

		anyLevelLoaded = true;
		return true;
	}

	public void DestroyPreviouslyLoadedLevel()
	{
		if (anyLevelLoaded)
		{
			GameObject.Destroy( loadedLevelGO );

			// Switches off every TargetPlaceController in the scene, not only those under the
			// loaded level.
			foreach (var targetPlace in GameObject.FindObjectsOfType<TargetPlaceController>())
			{
				targetPlace.gameObject.SetActive(false);
			}
			// Destroy waits for the end of the frame; switched off now, the old level's colliders
			// are out of the way of the next level's schemes.
			loadedLevelGO.SetActive(false);
		}
	}

	void AddCityAmbientSound(GameObject levelGO)
	{
		var sound = levelGO.AddComponent<AudioSource>();
        sound.playOnAwake = true;
        sound.loop = true;
	    var clip = Manager.Get<ClipsManager>().GetClipFor(GameSound.CITY_TRAFFIC);
        sound.clip = clip;
	    // Playback starts at a random point between one second in and one second before the clip's
	    // end.
	    sound.time = Random.Range(1f, clip.length - 1);
	    sound.volume = 0.5f;
        sound.outputAudioMixerGroup = Manager.Get<SoundsManager>().masterMixerGroup;

        sound.Play();
	}
}
}
