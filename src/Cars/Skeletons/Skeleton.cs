/*
 * Builds a car from a skeleton prefab and a separately instantiated visualisation mesh. Prepare
 * stores the strategies, adding default physical upgrades when none are given, removes any earlier
 * visualisation and instantiates the new one. PrepareCar then zeroes the car's rotation, measures
 * the skeleton's renderer bounds, hides the skeleton renderers and parents the mesh under the car.
 * Next it grows the mesh until its X and Z extents cover the skeleton's, binds wheels, main
 * renderer and light flares by child names, and switches off gameplay components. Finally it runs
 * the strategies in order and restores the rotation. visualisationPrefab must be set, or Prepare
 * returns after only storing the strategies.
 */
using System.Collections.Generic;
using UnityEngine;
using Common.Utils;

namespace Cars.Skeletons {

	public class Skeleton : MonoBehaviour {

		/// <summary>
		/// Used both as the uniform scale increment per fitting pass and as the size of the
		/// starting box in ScanBounds.
		/// </summary>
		private const float BOUNDS_FIT_STEP = 0.01f;
		/// <summary>
		/// How far outside the body a flare raycast starts before casting back toward the light
		/// marker.
		/// </summary>
		private const float OUT_OF_COLLIDER_TEST_DISTANCE = 5.0f;

		public string skeletonConfigObjectName;
		public GameObject visualisationPrefab;

		private List<PrepareStrategy> strategies;
		private Transform meshRoot;
		private Bounds targetBounds;
		private Car targetCar;
		private LayerMask carLayerMask;

		public void Prepare(params PrepareStrategy[] givenStrategies) {
			PrepareStrategies (givenStrategies);

			if (visualisationPrefab == null) {
				Debug.LogWarning ("There's no visualisation assigned to " + gameObject.name +
					" skeleton. Car couldn't be created!");
				return;
			}

			// Runs when the skeleton is prepared again. Destroy takes effect only at the end of
			// the frame while the old mesh is still a child of the car, so it is deactivated
			// first. GetComponentsInChildren skips inactive objects, so the old mesh stays out of
			// the bounds scan and the renderer passes.
			if (meshRoot != null) {
				meshRoot.gameObject.SetActive(false);
				foreach(var r in meshRoot.gameObject.GetComponentsInChildren<Renderer>()) {
					r.enabled = false;
				}
				Destroy (meshRoot.gameObject);
			}

			// Activated first because GetComponentInChildren skips inactive objects by default.
			gameObject.SetActive (true);
			targetCar = gameObject.GetComponentInChildren<Car> ();
			targetCar.skeletonConfigScriptableObjectName = skeletonConfigObjectName;

			{
				GameObject meshInstance = Instantiate (visualisationPrefab);
				// Placed at the skeleton's pose; MoveVisualisationUnderSkeleton later moves the
				// car to it and parents the mesh.
				meshInstance.transform.position = transform.position;
				meshInstance.transform.rotation = transform.rotation;
				meshRoot = meshInstance.transform;

				PrepareCar ();
			}
		}

		private void PrepareStrategies(PrepareStrategy[] givenStrategies) {
			// Strategies run in the order given; the default physics step, when added, runs last.
			strategies = new List<PrepareStrategy> (givenStrategies);

			// apply loading physical upgrades by default if user didn't define his own strategy
			bool foundPhysicalUpgradesStrategyAssigned = false;
			foreach (var strategy in strategies) {
				if (strategy is PreparePhysicalUpgrades) {
					foundPhysicalUpgradesStrategyAssigned = true;
					break;
				}
			}

			// The default is appended only when no PreparePhysicalUpgrades was passed, so the list
			// always ends up with a physics step.
			if (!foundPhysicalUpgradesStrategyAssigned) {
				Upgrades.UpgradesConfig upgradesConfig = new Upgrades.UpgradesConfig ();
				upgradesConfig.durability = 1;
				upgradesConfig.speed = 1;
				upgradesConfig.controlability = 7;
				upgradesConfig.brakes = 7;

				strategies.Add(new PreparePhysicalUpgrades(upgradesConfig));
			}
		}

		private void PrepareCar () {
			// Must be set before FindVisualisationWheelsAndFlares, whose raycasts use it.
			carLayerMask = LayerMask.GetMask ("Car");

			// do all operations with no rotation,
			// so will be able to translate the body to a centered bounds after.
			Quaternion rotation = targetCar.transform.rotation;
			// With identity rotation, the world-aligned renderer bounds line up with the car's own
			// axes; a rotated car would give enlarged boxes.
			targetCar.transform.rotation = Quaternion.identity;

			// ScanBounds skips disabled renderers, so the skeleton's renderers are turned on only
			// long enough to be measured and then turned off, leaving just the visualisation
			// visible.
			EnableSkeletonRenderers ();

			RemoveMeshAnimators ();

			ScanSkeletonBounds ();

			DisableSkeletonRenderers ();

			MoveVisualisationUnderSkeleton ();

			// Keeps the skeleton's size but recentres it on the mesh, so the fit test compares the
			// two in the same place.
			targetBounds.center = meshRoot.position;

			ScaleVisualisationToFitTargetBoundsXZ ();

			FindVisualizationMesh ();
			FindVisualisationWheelsAndFlares ();

			// Turns every gameplay component off so that only the strategies decide what runs.
			// playerInput, simpleAIInput and carCamera may be absent, while slipEffects and
			// upgrades are expected to exist.
			targetCar.slipEffects.enabled = false;
			if (targetCar.playerInput != null)
				targetCar.playerInput.enabled = false;
			if (targetCar.simpleAIInput != null)
				targetCar.simpleAIInput.enabled = false;
			targetCar.upgrades.enabled = false;
			if (targetCar.carCamera != null)
				targetCar.carCamera.enabled = false;

			foreach (var strategy in strategies) {
				strategy.Prepare (targetCar);
			}

			// Restored only after the strategies, so they also see the car unrotated.
			targetCar.transform.rotation = rotation;
		}

		private void RemoveMeshAnimators() {
			Animator[] animators = meshRoot.gameObject.GetComponentsInChildren<Animator> ();
			foreach (var anim in animators) {
				Misc.ContextIndependendDestroy (anim);
			}
		}

		// assumes that car position is in the middle of the bounds - we want it to root on the ground
		private void ScanSkeletonBounds() {
			// Because the scan starts from the car's position, the bounds always contain that
			// point.
			targetBounds = ScanBounds (targetCar.transform.position, targetCar.gameObject.GetComponentsInChildren<MeshRenderer>());
		}

		private void EnableSkeletonRenderers() {
			foreach (var r in targetCar.gameObject.GetComponentsInChildren<Renderer>()) {
				r.enabled = true;
			}
		}

		private void DisableSkeletonRenderers() {
			foreach (var r in targetCar.gameObject.GetComponentsInChildren<Renderer>()) {
				r.enabled = false;
			}
		}

		// for easier visualization and hierarchy handling
		private void MoveVisualisationUnderSkeleton() {
			targetCar.transform.position = meshRoot.position;
			// Parenting makes the mesh follow the car, and the zeroed local pose puts the mesh's
			// origin exactly on the car's.
			meshRoot.parent = targetCar.transform;
			meshRoot.localPosition = Vector3.zero;
			meshRoot.localRotation = Quaternion.identity;
		}

		// assumes object is in the middle of the bounds
		private void ScaleVisualisationToFitTargetBoundsXZ() {
			const int MAX_TRIES = 10000;

			Bounds b;
			int iteration = 0;
			// Each pass rescans the mesh and adds 0.01 to every scale axis until the skeleton's X
			// and Z extents lie inside the mesh's; Y is not tested. The mesh only grows: one that
			// already covers the skeleton stops on the first pass with its scale unchanged.
			// Example: a mesh 3.8 long around a 4.0 skeleton needs about six passes to reach 1.06.
			// The 10000-pass cap ends the loop when scaling never helps, such as when there are no
			// enabled renderers.
			while (true) {
				b = ScanBounds (meshRoot.position, meshRoot.gameObject.GetComponentsInChildren<Renderer> ());

				if (targetBounds.min.z >= b.min.z && 
					targetBounds.max.z <= b.max.z &&
					targetBounds.min.x >= b.min.x &&
					targetBounds.max.x <= b.max.x) {
					break;
				}
				
				meshRoot.localScale += Vector3.one * BOUNDS_FIT_STEP;

				iteration++;
				if (iteration > MAX_TRIES)
					break;
			}
		}

		private Bounds ScanBounds(Vector3 position, Renderer[] renderers) {
			// Starts with a 0.01 box at the given position and widens it per axis to take in each
			// enabled renderer's bounds.
			Bounds finalBounds = new Bounds (position, Vector3.one * BOUNDS_FIT_STEP);

			foreach (var renderer in renderers) {
				if (!renderer.enabled)
					continue;

				Bounds b = renderer.bounds;

				if (b.min.x < finalBounds.min.x)
					finalBounds.min = new Vector3 (b.min.x, finalBounds.min.y, finalBounds.min.z);

				if (b.max.x > finalBounds.max.x)
					finalBounds.max = new Vector3 (b.max.x, finalBounds.max.y, finalBounds.max.z);

				if (b.min.y < finalBounds.min.y)
					finalBounds.min = new Vector3 (finalBounds.min.x, b.min.y, finalBounds.min.z);

				if (b.max.y > finalBounds.max.y)
					finalBounds.max = new Vector3 (finalBounds.max.x, b.max.y, finalBounds.max.z);

				if (b.min.z < finalBounds.min.z)
					finalBounds.min = new Vector3 (finalBounds.min.x, finalBounds.min.y, b.min.z);

				if (b.max.z > finalBounds.max.z)
					finalBounds.max = new Vector3 (finalBounds.max.x, finalBounds.max.y, b.max.z);
			}

			return finalBounds;
		}

		private void FindVisualizationMesh() {
			SkinnedMeshRenderer[] rs = meshRoot.gameObject.GetComponentsInChildren<SkinnedMeshRenderer> ();
			// The first enabled skinned renderer becomes the main renderer. If there is none,
			// mainRenderer is left as it was.
			foreach (var r in rs) {
				if (r.enabled) {
					targetCar.mainRenderer = r;
					break;
				}
			}
		}

		/* Naming conventions for wheels */
		/* BL -> back left wheel, BR -> back right wheel */
		/* RL -> right left wheel, RR -> right right wheel */
		private void FindVisualisationWheelsAndFlares() {
			Renderer wheel_BL = null, wheel_BR = null, wheel_RL = null, wheel_RR = null;
			Vector3 flarePosition_BL = Vector3.zero, flarePosition_BR = Vector3.zero, 
				flarePosition_RL = Vector3.zero, flarePosition_RR = Vector3.zero;

			// Matches children by exact name. Objects with an enabled renderer are checked against
			// the wheel names and the rest against the light names. Names that are not found leave
			// a null wheel or a zero flare position.
			foreach (var t in meshRoot.gameObject.GetComponentsInChildren<Transform>()) {
				var renderer = t.GetComponent<Renderer> ();
				if (renderer != null && renderer.enabled) {
					if (t.name == "BLWheel") {
						wheel_BL = renderer;
					} else if (t.name == "BRWheel") {
						wheel_BR = renderer;
					} else if (t.name == "RLWheel") {
						wheel_RL = renderer;
					} else if (t.name == "RRWheel") {
						wheel_RR = renderer;
					}
				} else {
					if (t.name == "BLLight") {
						// Rear lights are pushed out backward and front lights out forward.
						flarePosition_BL = GetPositionOutOfCollider (t.transform.position, Vector3.back);
					} else if (t.name == "BRLight") {
						flarePosition_BR = GetPositionOutOfCollider (t.transform.position, Vector3.back);
					} else if (t.name == "RLLight") {
						flarePosition_RL = GetPositionOutOfCollider (t.transform.position, Vector3.forward);
					} else if (t.name == "RRLight") {
						flarePosition_RR = GetPositionOutOfCollider (t.transform.position, Vector3.forward);
					}
				}
			}

			targetCar.wheels.InitWithVisualisationRenderers(wheel_BL, wheel_BR, wheel_RL, wheel_RR);
			targetCar.lights.AssignFlaresPositions (flarePosition_BL, flarePosition_BR, flarePosition_RL, flarePosition_RR);
		}

		// helper method to get a position out of body collider
		// we cannot use wheel positions to get such results,
		// as they are positioned around the body when turning
		private Vector3 GetPositionOutOfCollider(Vector3 pos, Vector3 outDirection) {
			RaycastHit hitInfo;
			// Casts from 5 units outside back toward the marker against the Car layer only, and
			// returns a point 0.05 outside the first surface hit. If nothing is hit within 5
			// units, the marker's own position is returned.
			if (Physics.Raycast (pos + outDirection * OUT_OF_COLLIDER_TEST_DISTANCE, 
				-outDirection, out hitInfo, OUT_OF_COLLIDER_TEST_DISTANCE, carLayerMask.value)) {
				return hitInfo.point + outDirection * 0.05f;
			}
			return pos;
		}
	}
}
