using UnityEngine;

/// <summary>
/// The one instance of a component that the scene holds, found on first use.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;

	public static T get {
		get {
			// A destroyed instance compares equal to null, so a new scene's instance is found again.
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
