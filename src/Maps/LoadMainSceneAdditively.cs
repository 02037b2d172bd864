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
		// Once loading completes, onLoaded is invoked once and then let go.
		if (loadOperation.isDone && onLoaded != null)
		{
			onLoaded();
			onLoaded = null;
		}
	}
}
}
