/*
 * A scheme is a marker placed in a level. At runtime it spawns its prefab at the marker's
 * position, adds the marker's rotation to the prefab's own, and multiplies the prefab's scale by
 * the marker's world scale. Subclasses then configure the instance through
 * PrepareGameModeInstance. The editor fields describe how the marker is drawn and snapped.
 * AdjustPositionByRaycastDown is separate: callers run it on an instance to drop it onto what lies
 * below.
 */
using UnityEngine;

namespace Maps.Schemes {
public class Scheme : MonoBehaviour {

    public const string PREFABS_DIRECTORY_NAME = "Schemes";

    [Header("Editor's visualisation config")]
    public string schemeName;
    public bool snapToGrid;
    public SpriteRenderer editorSpriteRenderer;
    public float forceY;
	public int levelEditorSortOrder;
    public string editorSpritePath
    {
    	get {
    		return "Assets/Schemes/EditorSprites/" + schemeName + ".png";
    	}
    }
    public bool dontRaycastToGround;

	[Header("Game Mode configuration")]
	public GameObject prefab;
	[Range(0.1f, 26f)]
	public float width = 25;

	[Range(0.1f, 26f)]
	public float height = 25;

	public LayerMask raycastPositionLayerMask = int.MaxValue;

	public GameObject PrepareGameModeGO()
	{
		GameObject instance = SpawnPrefabAndConfigureTransform();

		PrepareGameModeInstance(instance);
		return instance;
	}

	GameObject SpawnPrefabAndConfigureTransform()
	{
		GameObject instance = GameObject.Instantiate(prefab);
		instance.transform.position = transform.position;
		instance.transform.eulerAngles += transform.eulerAngles;
		// Example: prefab local scale (1, 2, 1) under a marker with world scale (2, 2, 2) becomes
		// (2, 4, 2).
		instance.transform.localScale = new Vector3(
			instance.transform.localScale.x * transform.lossyScale.x,
			instance.transform.localScale.y * transform.lossyScale.y,
			instance.transform.localScale.z * transform.lossyScale.z
		);

		return instance;
	}

	public void AdjustPositionByRaycastDown(GameObject instanceGO)
	{
		if (dontRaycastToGround || instanceGO == null)
			return;

		var instanceTransform = instanceGO.transform;
		// The ray starts 100 above and is 100 long, so only surfaces between the original height
		// and 100 above it are found. Hits are sorted nearest first, which means highest first. If
		// only the instance itself is hit, y is set to forceY.
		instanceTransform.position += Vector3.up * 100;
		var hits = Physics.RaycastAll(
			instanceTransform.position,
			Vector3.down,
			100f,
			raycastPositionLayerMask.value,
			QueryTriggerInteraction.Ignore
		);
		System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

		foreach (var hit in hits)
		{
			// Hits on the instance's own hierarchy are skipped. The nearest other hit sets the
			// instance 0.01 above that point.
			if (hit.transform.root != instanceTransform)
			{
				instanceTransform.position = hit.point + Vector3.up * 0.01f;
				return;
			}
		}

		instanceTransform.position = new Vector3(
			instanceTransform.position.x,
			forceY,
			instanceTransform.position.z
		);
	}

	protected virtual void PrepareGameModeInstance(GameObject instance)
	{
	}
}
}
