using UnityEngine;

/// <summary>
/// The scene's camera: its sky and the shake played when the player's car is destroyed.
/// </summary>
public class CameraController : MonoBehaviourSingleton<CameraController> {

	[System.Serializable]
	public class ShakeRotationEffect {
		public float duration = 0.5f;
		public float maxAngle = 3f;
		public float shakeEndTime { get; private set; }

		public void StartShake() {
			shakeEndTime = Time.time + duration;
		}
	}

	public Material skyboxMaterial;
	public ShakeRotationEffect deathShakeRotationEffect = new ShakeRotationEffect();

	void LateUpdate() {
		if (Time.time < deathShakeRotationEffect.shakeEndTime) {
			float angle = deathShakeRotationEffect.maxAngle;
			transform.rotation *= Quaternion.Euler(Random.Range(-angle, angle), Random.Range(-angle, angle), 0f);
		}
	}
}
