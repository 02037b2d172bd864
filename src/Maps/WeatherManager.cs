/*
 * Holds weather presets set in the inspector, keyed by type, and applies one to the scene.
 * Applying sets the camera and RenderSettings skybox, the directional light's colour and
 * intensity, a flat ambient colour, and linear fog. Init builds the lookup, and SetWeather builds
 * it itself if called before Init. SetRandomWeather picks only NIGHT or DAY; rainy types apply
 * only when passed to SetWeather directly. currentWeatherInfo holds the last applied preset, which
 * level loading reads for halo visibility.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Managers;
using Common.Utils;

namespace Maps {
public class WeatherManager : Manager
{
	public enum WeatherType
	{
		DAY,
		DAY_RAINY,
		NIGHT,
		NIGHT_RAINY
	}

	[System.Serializable]
	public class WeatherInfo
	{
		public WeatherType type;
		public Material skyboxMaterial;
		public bool hasRain;
		public bool hasNightVignette;
		public bool hasHalosAndLights;

		public Color directionalLightColor = Color.white;
		[Range(0, 8f)]
		public float directionalLightIntensity = 1f;

		public Color ambientColor = Color.gray;
		[Range(0, 8f)]
		public float ambienIntensity = 1f;

		public Color fogColor = Color.gray;
	}

	public Light globalDirectionalLight;
	const float NIGHT_PROBABILITY = 0.4f;
	public List<WeatherInfo> weatherInfos = new List<WeatherInfo>();
	Dictionary<WeatherType, WeatherInfo> weathersDictionary;
	public WeatherInfo currentWeatherInfo { get; private set; }
	WeatherType currentWeather;

	public override void Init()
	{
		PrepareWeathersDictionary();
	}

	private void OnValidate()
	{
		if (Application.isPlaying)
		{
		}
	}

	void PrepareWeathersDictionary()
	{
		weathersDictionary = new Dictionary<WeatherType, WeatherInfo>();
		foreach (var weatherInfo in weatherInfos)
		{
			// The first preset of a type wins; later ones are logged and ignored.
			if (weathersDictionary.ContainsKey(weatherInfo.type))
			{
				Debug.LogWarning("Duplicated weather type config! " + weatherInfo.type);
				continue;
			}
			weathersDictionary[weatherInfo.type] = weatherInfo;
		}
	}

	public void SetRandomWeather()
	{
		// Random.value lies in 0..1, so NIGHT comes with chance 0.4 and DAY with 0.6.
		if (Random.value < NIGHT_PROBABILITY)
		{
			SetWeather(WeatherType.NIGHT);
		}
		else
		{
			SetWeather(WeatherType.DAY);
		}
	}

	public void SetWeather(WeatherType type)
	{
		currentWeather = type;
		
		if (weathersDictionary == null)
		{
			PrepareWeathersDictionary();
		}

		WeatherInfo weatherInfo = null;
		// With no preset for the type, currentWeather is already updated, but the scene and
		// currentWeatherInfo keep their previous values.
		if ( ! weathersDictionary.TryGetValue(type, out weatherInfo))
		{
			Debug.LogWarning("There's no weather defined for type " + type);
			return;
		}
		
		MonoBehaviourSingleton<CameraController>.get.skyboxMaterial = weatherInfo.skyboxMaterial;

		RenderSettings.skybox = weatherInfo.skyboxMaterial;
		
		// globalDirectionalLight must be assigned in the inspector before any weather is applied.
		globalDirectionalLight.color = weatherInfo.directionalLightColor;
		globalDirectionalLight.intensity = weatherInfo.directionalLightIntensity;
		
		RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
		RenderSettings.ambientSkyColor = weatherInfo.ambientColor;
		RenderSettings.ambientIntensity = weatherInfo.ambienIntensity;
		
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogColor = weatherInfo.fogColor;
		// Fog distances are fixed at 65 to 80 for every preset; only the fog colour varies.
		RenderSettings.fogStartDistance = 65;
		RenderSettings.fogEndDistance = 80;

		currentWeatherInfo = weatherInfo;
	}
}
}
