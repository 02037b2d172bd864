using UnityEngine;
using UnityEngine.SceneManagement;

namespace Maps {
public class LoadMainSceneAdditively : MonoBehaviour {

	public delegate void OnLoaded();
	public OnLoaded onLoaded;
	AsyncOperation loadOperation;
	
	// Use this for initialization
	void Start () {
		loadOperation = SceneManager.LoadSceneAsync("MainScene", LoadSceneMode.Additive);
	}

	void Update()
	{
		// After loading completes, onLoaded is invoked on every following frame, not just once.
		if (loadOperation.isDone && onLoaded != null)
			onLoaded();
	}
}
}
