// Stand-in for the Unity engine: Transform, RectTransform, RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    [NonSerialized] private Transform m_Parent;
    internal readonly List<Transform> children = new();

    public Vector3 position
    {
        get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
        set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
        set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
    }

    public Vector3 eulerAngles
    {
        get => rotation.eulerAngles;
        set => rotation = Quaternion.Euler(value);
    }

    public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 right => rotation * Vector3.right;

    public Vector3 up => rotation * Vector3.up;

    public Matrix4x4 localToWorldMatrix
    {
        get
        {
            var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
            return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
        }
    }

    public Vector3 TransformPoint(Vector3 point) => localToWorldMatrix.MultiplyPoint3x4(point);

    public Vector3 InverseTransformPoint(Vector3 point)
    {
        var p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
        p = Quaternion.Inverse(localRotation) * (p - localPosition);
        return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
    }

    public Transform parent
    {
        get => m_Parent;
        set => SetParent(value, true);
    }

    public Transform root => m_Parent == null ? this : m_Parent.root;

    public void SetParent(Transform p) => SetParent(p, true);

    public void SetParent(Transform p, bool worldPositionStays)
    {
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        SetParentRaw(p);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
            localScale = p == null ? scale : Vector3.Scale(scale, new Vector3(1f / p.lossyScale.x, 1f / p.lossyScale.y, 1f / p.lossyScale.z));
        }
        Host.AwakeTree(gameObject);
    }

    internal void SetParentRaw(Transform p)
    {
        m_Parent?.children.Remove(this);
        m_Parent = p;
        p?.children.Add(this);
    }

    public bool IsChildOf(Transform p) => this == p || (m_Parent != null && m_Parent.IsChildOf(p));

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    // Direct child by name; "a/b" walks down.
    public Transform Find(string n)
    {
        Transform t = this;
        foreach (var part in n.Split('/'))
        {
            t = t.children.Find(c => c.name == part);
            if (t == null)
                return null;
        }
        return t;
    }

    public Transform FindChild(string n) => Find(n);

    // Walks the children by index, as Unity's enumerator does.
    public IEnumerator GetEnumerator()
    {
        for (int i = 0; i < childCount; i++)
            yield return GetChild(i);
    }
}

public class RectTransform : Transform
{
    // The local x,y.
    public Vector2 anchoredPosition
    {
        get => localPosition;
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }
}

public static class RectTransformUtility
{
    // Screen coordinates are world x,y for UI objects.
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
    {
        // Unlike Unity's version, this stub ignores cam and the rect's rotation and scale and
        // always returns true. Unity's version projects the screen point through the camera onto
        // the rect's plane and returns false when it misses that plane.
        localPoint = screenPoint - (Vector2)rect.position;
        return true;
    }
}
