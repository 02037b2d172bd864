using UnityEngine;
using System.Collections;
using Assets.Scripts.Utils;
using Cars;
using Cars.Skeletons;

namespace Maps.Elements {
/// <summary>
/// Spawns traffic cars from its skeleton, one after each delay, up to maxSpawns.
/// </summary>
public class CarSpawner : MonoBehaviour
{
	public Skeleton skeletonToSpawn;
	public VisualisationsLoader.Size sizeToSpawn;
	public MinMax velocityMinMax = new MinMax();
	public MinMax delayMinMax = new MinMax();
	public AnimationCurve steeringCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	public float brakesPower;
	public int maxSpawns;
	public bool startStopped;
	public float startingDamages;

	void Start()
	{
		StartCoroutine(SpawnCars());
	}

	IEnumerator SpawnCars()
	{
		for (int spawned = 0; spawned < maxSpawns; spawned++)
		{
			yield return new WaitForSeconds(Random.Range(delayMinMax.min, delayMinMax.max));
			SpawnCar();
		}
	}

	void SpawnCar()
	{
		var carGO = Instantiate(skeletonToSpawn.gameObject);
		carGO.transform.position = transform.position;
		carGO.transform.rotation = transform.rotation;
		// The cars belong to the level, and go when it goes.
		carGO.transform.SetParent(transform, true);
		var skeleton = carGO.GetComponent<Skeleton>();
		// Each car looks like a random visualisation of sizeToSpawn.
		skeleton.visualisationPrefab = VisualisationsLoader.GetRandomVisualisation(sizeToSpawn);
		skeleton.Prepare(
			new PrepareTrafficNPCCar(),
			new PrepareDamagedCar(startingDamages)
		);

		var car = carGO.GetComponentInChildren<Car>();
		float velocity = startStopped ? 0f : Random.Range(velocityMinMax.min, velocityMinMax.max);
		car.body.velocity = car.transform.forward * velocity;
		car.simpleAIInput.targetVelocity = velocity;
		car.simpleAIInput.steeringCurve = steeringCurve;
		car.simpleAIInput.brakesPower = brakesPower;
	}
}
}
