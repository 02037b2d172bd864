using UnityEngine;

namespace Cars.Skeletons {

	/// <summary>
	/// Loads visualisation prefabs from Resources/Cars/Visualisations/&lt;Size&gt;/.
	/// </summary>
	public static class VisualisationsLoader {

		private const string VISUALISATIONS_PATH = "Cars/Visualisations/";

		public enum Size {
			SMALL,
			MEDIUM,
			BIG
		}

		public static GameObject GetVisualisation(string name, Size size) {
			return Resources.Load<GameObject> (VISUALISATIONS_PATH + size + "/" + name);
		}

		/// <summary>
		/// Null when there is no visualisation of that size.
		/// </summary>
		public static GameObject GetRandomVisualisation(Size size) {
			GameObject[] visualisations = Resources.LoadAll<GameObject> (VISUALISATIONS_PATH + size);
			if (visualisations.Length == 0)
				return null;

			return visualisations [Random.Range (0, visualisations.Length)];
		}
	}
}
