// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine;

/// <summary>
/// Objects here follow Unity's null rules: once destroyed, the == operator, Equals and the bool
/// conversion treat them as null. State such as GameObject.active and Behaviour.enabled is a plain
/// field, so changing it runs no OnEnable or OnDisable, unlike Unity, which calls them;
/// SetActive(true) hands the object tree to Host.AwakeTree, and SetActive(false) only clears the
/// flag. Scene objects and their components are listed in Host, which FindObjectsOfType and the
/// physics read; objects built while Host.prefabDepth is above zero are kept out of those lists as
/// assets.
/// </summary>
public class Object
{
    [NonSerialized] private string objectName = "";
    [NonSerialized] internal bool destroyed;

    public string name
    {
        get => this is Component c ? c.gameObject.name : objectName;
        set
        {
            if (this is Component c)
                c.gameObject.name = value;
            else
                objectName = value;
        }
    }

    public static void Destroy(Object obj) => Destroy(obj, 0f);

    // Deferred to the end of the frame by which `t` seconds of game time have passed.
    public static void Destroy(Object obj, float t)
    {
        if (obj != null)
            Host.destroyQueue.Add((obj, Time.time + t));
    }

    public static void DestroyImmediate(Object obj)
    {
        if (obj != null)
            obj.DestroyNow();
    }

    internal virtual void DestroyNow() => destroyed = true;

    public static T Instantiate<T>(T original) where T : Object => (T)Serializer.Instantiate(original);

    // Components on active scene objects only.
    public static T[] FindObjectsOfType<T>() where T : Object =>
        Host.components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).OfType<T>().ToArray();

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    private static bool IsNull(Object o) => (object)o == null || o.destroyed;

    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static implicit operator bool(Object o) => !IsNull(o);

    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

    public override string ToString() => name + " (" + GetType().FullName + ")";
}

public sealed class GameObject : Object
{
    [NonSerialized] internal readonly List<Component> components = new();
    [NonSerialized] internal bool isAsset;
    [NonSerialized] internal bool active = true;
    public int layer;
    public bool isStatic;

    public Transform transform { get; }

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name) : this(name, false)
    {
    }

    // A RectTransform among the types becomes the transform.
    public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
    {
        foreach (var type in components)
        {
            if (!typeof(Transform).IsAssignableFrom(type))
                AddComponent(type);
        }
    }

    internal GameObject(string name, bool rect)
    {
        this.name = name;
        isAsset = Host.prefabDepth > 0;
        if (!isAsset)
            Host.objects.Add(this);
        transform = (Transform)Attach(rect ? new RectTransform() : new Transform());
    }

    public bool activeSelf => active;

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        active = value;
        if (value)
            Host.AwakeTree(this);
    }

    internal Component Attach(Component c)
    {
        c.go = this;
        components.Add(c);
        if (!isAsset)
            Host.components.Add(c);
        return c;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // Adds the [RequireComponent] ones first when missing; Awake at once on an active scene object.
    public Component AddComponent(Type type)
    {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null)
                AddComponent(r.m_Type0);
        }
        var c = Attach((Component)Activator.CreateInstance(type, true));
        if (Host.building == 0 && !isAsset && activeInHierarchy)
            Host.Awaken(c);
        return c;
    }

    public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    // The object itself first, then its parents; active objects only.
    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.parent)
        {
            if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found)
                return found;
        }
        return default;
    }

    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    // Depth first, the object itself included, active objects only.
    public T[] GetComponentsInChildren<T>()
    {
        var found = new List<T>();
        if (activeInHierarchy)
            Collect(transform, found);
        return found.ToArray();
    }

    private static void Collect<T>(Transform t, List<T> found)
    {
        found.AddRange(t.gameObject.GetComponents<T>());
        foreach (var child in t.children)
        {
            if (child.gameObject.active)
                Collect(child, found);
        }
    }

    internal override void DestroyNow()
    {
        if (destroyed)
            return;
        destroyed = true;
        foreach (var child in transform.children.ToArray())
            child.gameObject.DestroyNow();
        foreach (var c in components)
            c.destroyed = true;
        transform.SetParentRaw(null);
    }
}

public class Component : Object
{
    [NonSerialized] internal GameObject go;
    [NonSerialized] internal bool awoken, started;

    public GameObject gameObject => go;

    public Transform transform => go.transform;

    public T GetComponent<T>() => go.GetComponent<T>();

    public T[] GetComponents<T>() => go.GetComponents<T>();

    public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

    public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

    // Engine-side work when the component awakes (built-in components only).
    internal virtual void OnAwake()
    {
    }

    // As in Unity, a Transform goes only with its GameObject.
    internal override void DestroyNow()
    {
        if (destroyed || this is Transform)
            return;
        destroyed = true;
        go.components.Remove(this);
    }
}

public class Behaviour : Component
{
    public bool enabled = true;

    public bool isActiveAndEnabled => enabled && go.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
}

public class ScriptableObject : Object
{
    /// <summary>
    /// Only constructs the instance and runs no Awake or OnEnable, unlike Unity's CreateInstance,
    /// which calls both.
    /// </summary>
    public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
}

public class YieldInstruction
{
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal int frame;
    internal float until;
    internal bool done;
}

public class AsyncOperation : YieldInstruction
{
    public bool isDone { get; internal set; }
}

public sealed class SerializeField : Attribute
{
}

public sealed class HideInInspector : Attribute
{
}

public sealed class HeaderAttribute : Attribute
{
    /// <summary>
    /// The header text is dropped, unlike Unity, whose attribute keeps it in its header field.
    /// </summary>
    public HeaderAttribute(string header)
    {
    }
}

public sealed class RangeAttribute : Attribute
{
    /// <summary>
    /// The limits are dropped, unlike Unity, whose attribute keeps them in its min and max fields.
    /// </summary>
    public RangeAttribute(float min, float max)
    {
    }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute
{
    public Type m_Type0;

    /// <summary>
    /// Takes one type only, unlike Unity, which also has constructors for two and three required
    /// types.
    /// </summary>
    public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
}

public sealed class CreateAssetMenu : Attribute
{
}
