/*
 * Stores one CarCommonConfig in an asset that can be created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class CarCommonConfigScriptableObject : ScriptableObject {
	public Cars.CarCommonConfig commonConfig = new Cars.CarCommonConfig();
}
