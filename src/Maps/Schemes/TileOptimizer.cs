/*
 * Merges static meshes under a root into combined meshes, all in the constructor. First it
 * collects eligible descendants: static, with a readable mesh, a renderer with materials and no
 * collider, and not named Tree or tree. Next it groups them by their first five material slots.
 * Each group with two or more members is split into chunks under a vertex limit. One combined
 * object per chunk is made under the root, and the group's originals are then removed. Groups of
 * one stay as they were.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Utils;

namespace Maps.Schemes {
/// <summary>
/// Combines static meshes under the root into one mesh per group of shared materials
/// </summary>
public class TileOptimizer {

	private const int MAX_VERTICES_PER_COMBINED_MESH = 65535; // maksymalna ilosc wierzcholkow podzielnych przez 3 (mesh --> trojkat)
	private Transform rootTransform;
	List<InterestingEntity> interestingEntities;
	private int meshSaveIndex;
	/// <summary>
	/// As a struct, it works as a dictionary key by field-wise equality. Entities whose first five
	/// slots hold the same materials in the same order fall into one group; materials beyond the
	/// fifth are ignored.
	/// </summary>
	struct SharedDataToCombine
	{
		public Material sharedMaterial0, sharedMaterial1, sharedMaterial2, sharedMaterial3, sharedMaterial4;

		public static SharedDataToCombine FromEntity(InterestingEntity entity)
		{
			// Slots past the entity's material count are filled with null, so one and two
			// materials never share a key.
			var arr = new Material[5];
			for (int i = 0; i < 5; i++)
			{
				if (entity.sharedMaterials.Length > i)
				{
					arr[i] = entity.sharedMaterials[i];
				}
				else
				{
					arr[i] = null;
				}
			}

			return new SharedDataToCombine
			{ sharedMaterial0 = arr[0], sharedMaterial1 = arr[1], sharedMaterial2 = arr[2],
				sharedMaterial3 = arr[3], sharedMaterial4 = arr[4]};
		}

		public Material[] GetSharedMaterialsArray()
		{
			// Collects slots in order up to the first null one; slots A, null, C yield only [A].
			var materialsList = new List<Material>();
			if (sharedMaterial0 != null)
			{
				materialsList.Add(sharedMaterial0);
				if (sharedMaterial1 != null)
				{
					materialsList.Add(sharedMaterial1);
					if (sharedMaterial2 != null)
					{
						materialsList.Add(sharedMaterial2);
						if (sharedMaterial3 != null)
						{
							materialsList.Add(sharedMaterial3);
							if (sharedMaterial4 != null)
							{
								materialsList.Add(sharedMaterial4);
							}
						}
					}
				}
			}
			return materialsList.ToArray();
		}
	}

	Dictionary<SharedDataToCombine, List<InterestingEntity>> sharedDataToEntities;

	public TileOptimizer (Transform transform, bool askForMeshSavePlace = false)
	{
		rootTransform = transform;
		interestingEntities = new List<InterestingEntity>();
		// Each step reads the collection filled by the one before, so this order is required.
		FindInterestingEntities();

		sharedDataToEntities = new Dictionary<SharedDataToCombine, List<InterestingEntity>>();
		SplitEntitiesIntoSharedDataDict();

		CombineSharedDataEntities(askForMeshSavePlace);
	}

	/// <summary>
	/// Snapshot taken at scan time; the matrix is the world transform at that moment.
	/// </summary>
	class InterestingEntity {
		public Mesh mesh;
		public Material[] sharedMaterials;
		public Matrix4x4 transformMatrix;
		public GameObject gameObject;
	}

	void FindInterestingEntities()
	{
		// Includes the root itself; this overload skips inactive objects.
		foreach (var transform in rootTransform.gameObject.GetComponentsInChildren<Transform>())
		{
			MeshFilter filter = transform.GetComponent<MeshFilter>();
		    var renderers = transform.GetComponents<Renderer>();
			// Extra renderers are only logged; GetComponent below picks one and the scan goes on.
			if (renderers != null && renderers.Length > 1)
			{
				Debug.LogError("There shouldn't be more than one Renderer on gameObject with MeshFilter! (for combining purposes)");
			}
			Renderer renderer = transform.GetComponent<Renderer>();

			if (transform.gameObject.name.Contains("Tree") || transform.gameObject.name.Contains("tree"))
				continue;

			if ( ! transform.gameObject.isStatic)
				continue;

			// CombineMeshes reads vertex data, so meshes that aren't CPU-readable are skipped.
			if (filter == null || filter.sharedMesh == null || ! filter.sharedMesh.isReadable)
				continue;

			if (renderer == null || renderer.sharedMaterials == null || renderer.sharedMaterials.Length == 0)
				continue;

			// Objects with a collider stay untouched, keeping their own mesh and renderer.
			if (transform.GetComponent<Collider>() != null)
				continue;

			interestingEntities.Add(new InterestingEntity {
				mesh = filter.sharedMesh,
				sharedMaterials = renderer.sharedMaterials,
				transformMatrix = transform.localToWorldMatrix,
				gameObject = transform.gameObject
			});
		}
	}

	void SplitEntitiesIntoSharedDataDict()
	{
		foreach (var entity in interestingEntities)
		{
			var sharedDataStruct = SharedDataToCombine.FromEntity(entity);
			if ( ! sharedDataToEntities.ContainsKey(sharedDataStruct))
			{
				sharedDataToEntities[sharedDataStruct] = new List<InterestingEntity>();
			}
			sharedDataToEntities[sharedDataStruct].Add(entity);
		}
	}

	void CombineSharedDataEntities(bool askForMeshSavePlace)
	{
		if (askForMeshSavePlace)
		{
		}
		foreach (var entitiesByMaterial in sharedDataToEntities)
		{
			if (entitiesByMaterial.Value.Count <= 1)
				continue; // nie ma sensu laczyc - tylko jeden obiekt

			// Copied because chunking drains this list, while the group's original list is needed
			// afterwards to remove the originals.
			var entities = new List<InterestingEntity>(entitiesByMaterial.Value);
			var sharedMaterials = entitiesByMaterial.Key.GetSharedMaterialsArray();
			var chunks = new List<List<InterestingEntity>>();
			chunks.Add(new List<InterestingEntity>());
			int verticesUsedUp = 0;
			// Greedy chunking in list order, each mesh counted once per material, as each submesh
			// copies its vertices. With one material and meshes of 40000 and 30000 vertices, the
			// total of 70000 reaches the limit, so the second mesh starts a new chunk counted at 30000.
			while (entities.Count > 0)
			{
				var entity = entities[0];
				entities.RemoveAt(0);
				verticesUsedUp += entity.mesh.vertexCount * sharedMaterials.Length;
				// A mesh that alone reaches the limit gets a chunk to itself. If the first mesh
				// does, the first chunk stays empty.
				if (verticesUsedUp >= MAX_VERTICES_PER_COMBINED_MESH)
			{
				chunks.Add(new List<InterestingEntity>());
				verticesUsedUp = entity.mesh.vertexCount * sharedMaterials.Length;
			}
				chunks[chunks.Count-1].Add(entity);
			}

			foreach (var entityChunk in chunks)
			{
				// Submesh i of every entity is merged into submesh i, drawn with material i. A material
				// past an entity's last submesh draws that last submesh again, as its renderer did.
				CombineInstance[] subMeshCombines = new CombineInstance[sharedMaterials.Length];
				for (int i = 0; i < sharedMaterials.Length; i++)
				{
					CombineInstance[] combines = new CombineInstance[entityChunk.Count];
					for (int j = 0; j < entityChunk.Count; j++)
					{
						var entity = entityChunk[j];
						combines[j] = new CombineInstance();
						combines[j].mesh = entity.mesh;
						combines[j].subMeshIndex = Mathf.Min(i, entity.mesh.subMeshCount - 1);
						combines[j].transform = entity.transformMatrix;
					}
					// mergeSubMeshes true below flattens all entities' submesh i into one submesh
					// of this temporary mesh.
					subMeshCombines[i].mesh = new Mesh();
					// Applies each entity's captured matrix.
					subMeshCombines[i].mesh.CombineMeshes(combines, true, true);
				}

				var combinedMeshGO = new GameObject("Combined Mesh");
				// The new object sits at the world origin with no rotation, and SetParent keeps
				// its world pose. The world-space vertices therefore appear where the originals
				// were.
				combinedMeshGO.transform.SetParent(rootTransform);
				var combinedMeshFilter = combinedMeshGO.AddComponent<MeshFilter>();
				var combinedMeshRenderer = combinedMeshGO.AddComponent<MeshRenderer>();
				combinedMeshRenderer.sharedMaterials = sharedMaterials;
				// Shadows are switched off on the combined renderer, whatever the originals used.
				combinedMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				combinedMeshRenderer.receiveShadows = false;

				var combinedMesh = new Mesh();
				// One submesh a material, its vertices already in place.
				combinedMesh.CombineMeshes(subMeshCombines, false, false);
				combinedMeshFilter.sharedMesh = combinedMesh;
				combinedMeshGO.isStatic = true;
			}

			// Walks the full group, so every member is removed, whichever chunk it went into.
			foreach (var entity in entitiesByMaterial.Value)
			{
				if (entity.gameObject != rootTransform.gameObject)
				{
					while (entity.gameObject.transform.childCount > 0)
					{
						// Children move to the root with their world pose kept, so they survive
						// their parent's removal.
						entity.gameObject.transform.GetChild(0).SetParent(rootTransform, true);
					}
					
					entity.gameObject.ContextIndependendDestroy();
				}
				else
				{
					// The root object itself is kept; only its mesh filter and renderer are removed.
					foreach (var comp in entity.gameObject.GetComponents<Component>())
					{
						if (comp is MeshFilter || comp is Renderer)
							comp.ContextIndependendDestroy();
					}
				}
			}
		}
	}

}
}
