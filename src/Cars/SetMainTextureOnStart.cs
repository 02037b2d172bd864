/*
 * On Start, sets one texture as the main texture of every material on this object's renderers.
 */
using UnityEngine;

namespace Cars {
	public class SetMainTextureOnStart : MonoBehaviour {

		public Texture mainTexture;

		void Start () {
			foreach (var renderer in GetComponents<Renderer>()) {
				foreach (var mat in renderer.materials) {
					mat.mainTexture = mainTexture;
				}
			}
		}
	}
}
