// Stand-in for the Unity engine: renderers, meshes, materials, lights, render settings (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine;

/// <summary>
/// Renderers, meshes and materials only keep data, and nothing is drawn. Mesh bounds follow each
/// vertex assignment. Renderer.bounds maps those bounds into world space.
/// </summary>
public enum FogMode
{
    Linear = 1,
    Exponential,
    ExponentialSquared
}

public class Renderer : Component
{
    public bool enabled = true;
    private Material[] m_Materials = new Material[0];
    [NonSerialized] private bool instanced;
    public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
    public bool receiveShadows = true;

    public Material[] sharedMaterials
    {
        get => (Material[])m_Materials.Clone();
        set
        {
            m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
            instanced = false;
        }
    }

    public Material sharedMaterial
    {
        get => m_Materials.Length > 0 ? m_Materials[0] : null;
        set => sharedMaterials = new[] { value };
    }

    // The first access replaces the shared materials with copies owned by this renderer.
    public Material[] materials
    {
        get
        {
            for (int i = 0; i < m_Materials.Length && !instanced; i++)
            {
                if (m_Materials[i] != null)
                    m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            }
            instanced = true;
            return (Material[])m_Materials.Clone();
        }
    }

    internal virtual Mesh BoundsMesh => GetComponent<MeshFilter>()?.sharedMesh;

    // World AABB of the mesh bounds; zero size at the position when there is no mesh.
    public Bounds bounds => BoundsMesh is Mesh m ? m.bounds.Transformed(transform.localToWorldMatrix) : new Bounds(transform.position, Vector3.zero);
}

public class MeshRenderer : Renderer
{
}

public class SkinnedMeshRenderer : Renderer
{
    public Mesh sharedMesh;

    internal override Mesh BoundsMesh => sharedMesh;
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite;
}

public class MeshFilter : Component
{
    public Mesh sharedMesh;
}

public struct CombineInstance
{
    public Mesh mesh;
    public int subMeshIndex;
    public Matrix4x4 transform;
}

public class Mesh : Object
{
    private Vector3[] m_Vertices = new Vector3[0];
    private Bounds m_Bounds;
    private bool m_Readable = true;
    private int[][] m_SubMeshes = { new int[0] };

    public Vector3[] vertices
    {
        get => (Vector3[])m_Vertices.Clone();
        set => SetVertices((Vector3[])value.Clone());
    }

    public int vertexCount => m_Vertices.Length;

    public Bounds bounds => m_Bounds;

    public bool isReadable => m_Readable;

    public int subMeshCount
    {
        get => m_SubMeshes.Length;
        set
        {
            Array.Resize(ref m_SubMeshes, value);
            for (int i = 0; i < value; i++)
                m_SubMeshes[i] ??= new int[0];
        }
    }

    public int[] GetTriangles(int submesh) => (int[])m_SubMeshes[submesh].Clone();

    /// <summary>
    /// No range check, unlike Unity, which rejects triangle indices that point past the vertex
    /// array and logs an error.
    /// </summary>
    public void SetTriangles(int[] triangles, int submesh) => m_SubMeshes[submesh] = (int[])triangles.Clone();

    private void SetVertices(Vector3[] v)
    {
        m_Vertices = v;
        m_Bounds = v.Length == 0 ? default : new Bounds(v[0], Vector3.zero);
        foreach (var p in v)
            m_Bounds.Encapsulate(p);
    }

    /// <summary>
    /// Only clears isReadable. Vertices and triangles stay readable here, whereas Unity frees the
    /// mesh's CPU copy.
    /// </summary>
    public void UploadMeshData(bool markNoLongerReadable) => m_Readable &= !markNoLongerReadable;

    // All the vertices of each instance, moved by its matrix when useMatrices, and the triangles of its
    // sub-mesh: one sub-mesh an instance, or all in one when mergeSubMeshes.
    public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
    {
        var all = new List<Vector3>();
        var subMeshes = new List<int[]>();
        foreach (var ci in combine)
        {
            if (ci.mesh == null)
                continue;
            int offset = all.Count;
            foreach (var v in ci.mesh.m_Vertices)
                all.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
            subMeshes.Add(Array.ConvertAll(ci.mesh.m_SubMeshes[ci.subMeshIndex], i => i + offset));
        }
        SetVertices(all.ToArray());
        m_SubMeshes = mergeSubMeshes || subMeshes.Count == 0 ? new[] { subMeshes.SelectMany(t => t).ToArray() } : subMeshes.ToArray();
    }
}

public class Material : Object
{
    public Color color = Color.white;
    public Texture mainTexture;

    public Material()
    {
    }

    public Material(Material source)
    {
        name = source.name;
        color = source.color;
        mainTexture = source.mainTexture;
    }
}

public class Texture : Object
{
}

public class Sprite : Object
{
}

public class Light : Behaviour
{
    public Color color = Color.white;
    public float intensity = 1f;
}

public class Animator : Behaviour
{
}

public class Camera : Behaviour
{
}

public static class RenderSettings
{
    public static Material skybox;
    public static AmbientMode ambientMode;
    public static Color ambientSkyColor;
    public static float ambientIntensity = 1f;
    public static bool fog;
    public static FogMode fogMode = FogMode.ExponentialSquared;
    public static Color fogColor;
    public static float fogStartDistance;
    public static float fogEndDistance = 300f;
}
