// Stand-in for the Unity engine: the frame loop, messages, coroutines and Instantiate's serialization copy.
// Host is the host program's API, not Unity's: Unity has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

#pragma warning disable SYSLIB0050 // the NotSerialized and Serializable flags are what Unity's rules read

namespace UnityEngine;

public static class Host
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Component> components = new();
    internal static readonly List<(Object obj, float time)> destroyQueue = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly Dictionary<string, Object> resources = new();
    internal static readonly Dictionary<string, Action> scenes = new();
    internal static readonly List<(string name, AsyncOperation op)> sceneQueue = new();
    internal static int building, prefabDepth;
    private static readonly Dictionary<(Type, string), MethodInfo> messages = new();

    // Destroys the scene at once; clears resources, scenes, input, coroutines, time and the random seed.
    public static void Reset()
    {
        foreach (var go in objects.ToArray())
            go.DestroyNow();
        objects.Clear();
        components.Clear();
        destroyQueue.Clear();
        coroutines.Clear();
        resources.Clear();
        scenes.Clear();
        sceneQueue.Clear();
        Input.axes.Clear();
        Input.touchList.Clear();
        Input.acceleration = Vector3.zero;
        Time.frameCount = 0;
        Random.InitState(Random.DefaultSeed);
        building = prefabDepth = 0;
    }

    // What build makes gets no messages while it runs; then Awake runs on the active ones, in creation order.
    public static void Load(Action build)
    {
        int first = components.Count;
        building++;
        build();
        if (--building > 0)
            return;
        foreach (var c in components.GetRange(first, components.Count - first))
        {
            if (c.gameObject.activeInHierarchy)
                Awaken(c);
        }
    }

    // Everything build makes is a prefab asset: not in the scene, no messages; Instantiate makes scene copies.
    public static GameObject Prefab(Func<GameObject> build)
    {
        prefabDepth++;
        building++;
        var root = build();
        prefabDepth--;
        building--;
        return root;
    }

    public static void Frame(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            var pending = sceneQueue.ToArray();
            sceneQueue.Clear();
            foreach (var (name, op) in pending)
            {
                Load(scenes[name]);
                op.isDone = true;
            }
            Send("Start");
            Send("FixedUpdate");
            Physics.Step(Time.fixedDeltaTime);
            Send("Start");
            Send("Update");
            ResumeCoroutines();
            Send("LateUpdate");
            var due = destroyQueue.FindAll(d => d.time <= Time.time);
            destroyQueue.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due)
                d.obj.DestroyNow();
            objects.RemoveAll(go => go.destroyed);
            components.RemoveAll(c => c.destroyed);
            for (int t = 0; t < Input.touchList.Count; t++)
                Input.touchList[t] = Input.touchList[t] with { phase = TouchPhase.Stationary };
            Time.frameCount++;
        }
    }

    public static void SetAxis(string name, float value) => Input.axes[name] = value;

    public static void SetAcceleration(Vector3 value) => Input.acceleration = value;

    // Adds a touch (Began, then Stationary) and calls OnPointerDown on the target's handlers.
    public static void PointerDown(GameObject target, int pointerId, Vector2 position)
    {
        Input.touchList.Add(new Touch { fingerId = pointerId, position = position, phase = TouchPhase.Began });
        foreach (var h in Handlers<IPointerDownHandler>(target))
            h.OnPointerDown(new PointerEventData(null) { pointerId = pointerId, position = position });
    }

    public static void PointerMove(int pointerId, Vector2 position)
    {
        int i = Input.touchList.FindIndex(t => t.fingerId == pointerId);
        if (i >= 0)
            Input.touchList[i] = new Touch { fingerId = pointerId, position = position, phase = TouchPhase.Moved };
    }

    // Calls OnPointerUp on the target's handlers and removes the touch.
    public static void PointerUp(GameObject target, int pointerId)
    {
        var touch = Input.touchList.Find(t => t.fingerId == pointerId);
        foreach (var h in Handlers<IPointerUpHandler>(target))
            h.OnPointerUp(new PointerEventData(null) { pointerId = pointerId, position = touch.position });
        Input.touchList.RemoveAll(t => t.fingerId == pointerId);
    }

    public static void Click(GameObject target)
    {
        foreach (var h in Handlers<IPointerClickHandler>(target))
            h.OnPointerClick(new PointerEventData(null));
    }

    // For Resources.Load/LoadAll.
    public static void RegisterResource(string path, Object asset) => resources[path] = asset;

    // For SceneManager.LoadSceneAsync.
    public static void RegisterScene(string name, Action build) => scenes[name] = build;

    // The root GameObjects of the scene, in creation order.
    public static GameObject[] SceneObjects() => objects.FindAll(go => !go.destroyed && go.transform.parent == null).ToArray();

    // The enabled handlers of an object active in the scene.
    private static T[] Handlers<T>(GameObject target) => target == null || !target.activeInHierarchy
        ? new T[0] : Array.FindAll(target.GetComponents<T>(), h => !(h is Behaviour b) || b.enabled);

    internal static void Awaken(Component c)
    {
        if (c.awoken || c.destroyed)
            return;
        c.awoken = true;
        c.OnAwake();
        Call(c, Message(c.GetType(), "Awake"));
    }

    // Awake on the components of an object now active in the scene, and of its children, that have not had it.
    internal static void AwakeTree(GameObject go)
    {
        if (building > 0 || go.isAsset || !go.activeInHierarchy)
            return;
        foreach (var c in go.components.ToArray())
            Awaken(c);
        foreach (var child in go.transform.children.ToArray())
            AwakeTree(child.gameObject);
    }

    // Start once on each live behaviour that has not started; any other message only on started ones.
    private static void Send(string name)
    {
        foreach (var c in components.ToArray())
        {
            if (c is MonoBehaviour b && !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy && b.started != (name == "Start"))
            {
                b.started = true;
                Call(b, Message(b.GetType(), name));
            }
        }
    }

    // A message by name, private ones and base classes' too (the most derived wins), found once per type.
    private static MethodInfo Message(Type type, string name)
    {
        if (messages.TryGetValue((type, name), out var found))
            return found;
        for (var t = type; t.Assembly != typeof(Object).Assembly && found == null; t = t.BaseType)
            found = t.GetMethod(name, Serializer.Declared, Type.EmptyTypes);
        return messages[(type, name)] = found;
    }

    // As in Unity, an exception in a message is logged and the frame goes on.
    private static void Call(Component c, MethodInfo m)
    {
        try
        {
            if (m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator routine)
                StartCoroutine((MonoBehaviour)c, routine);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        var co = new Coroutine { owner = owner, routine = routine };
        if (Step(co))
            coroutines.Add(co);
        return co;
    }

    // Runs the routine to its next yield; false when it has ended.
    private static bool Step(Coroutine co)
    {
        try
        {
            if (!co.routine.MoveNext())
                return false;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return false;
        }
        co.frame = Time.frameCount;
        co.until = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        return true;
    }

    // Each yield waits at least to the next frame; WaitForSeconds by game time. Stops with its object.
    private static void ResumeCoroutines()
    {
        foreach (var co in coroutines.ToArray())
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                co.done = true;
            else if (co.frame < Time.frameCount && Time.time >= co.until)
                co.done = !Step(co);
        }
        coroutines.RemoveAll(co => co.done);
    }
}

// Unity's serialization rules, for Instantiate and JsonUtility.
internal static class Serializer
{
    internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();

    // Game types: public or [SerializeField] fields; engine types: all their state. Never [NonSerialized],
    // static, readonly, delegate, or of a type Unity doesn't serialize.
    internal static FieldInfo[] Fields(Type type)
    {
        if (fieldCache.TryGetValue(type, out var cached))
            return cached;
        var list = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
        {
            bool engine = t.Assembly == typeof(Object).Assembly;
            foreach (var f in t.GetFields(Declared))
            {
                if (!f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType)
                    && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    list.Add(f);
            }
        }
        return fieldCache[type] = list.ToArray();
    }

    private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

    private static bool Serializable(Type t)
    {
        if (t.IsArray || IsList(t))
            return (!t.IsArray || t.GetArrayRank() == 1) && Serializable(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]);
        return !typeof(Delegate).IsAssignableFrom(t) && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly));
    }

    internal static object New(Type t) => t.IsValueType || t.GetConstructor(Declared, Type.EmptyTypes) != null
        ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

    // Objects in the clone map become their clones; plain classes, arrays and lists are deep-copied. As
    // Unity's serializer does, null strings, arrays, lists and plain classes come back empty or
    // default-made (plain classes nest at most 10 deep).
    private static object Copy(object v, Type declared, Dictionary<Object, Object> map, int depth)
    {
        if (v == null)
        {
            if (declared == typeof(string))
                return "";
            if (declared.IsArray)
                return Array.CreateInstance(declared.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(declared) || declared.IsAbstract || depth >= 10)
                return null;
            v = New(declared);
        }
        var type = v.GetType();
        if (v is Object o)
            return map.TryGetValue(o, out var clone) ? clone : o;
        if (type.IsValueType || v is string)
            return v;
        if (v is Array a)
        {
            var et = type.GetElementType();
            var arr = (Array)a.Clone();
            for (int i = 0; i < a.Length && !et.IsValueType; i++)
                arr.SetValue(Copy(a.GetValue(i), et, map, depth), i);
            return arr;
        }
        var copy = New(type);
        if (IsList(type))
        {
            foreach (var item in (IList)v)
                ((IList)copy).Add(Copy(item, type.GetGenericArguments()[0], map, depth));
            return copy;
        }
        CopyFields(v, copy, map, depth + 1);
        return copy;
    }

    private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
    {
        foreach (var f in Fields(src.GetType()))
            f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, depth));
    }

    // Clones the hierarchy: objects, active flags, layers, isStatic, every component's serialized fields.
    internal static Object Instantiate(Object original)
    {
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
        if (srcRoot == null)
        {
            var copy = (Object)New(original.GetType());
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }
        var root = CloneTree(srcRoot, null, map);
        foreach (var pair in map)
        {
            if (pair.Key is Component)
                CopyFields(pair.Key, pair.Value, map);
        }
        root.name += "(Clone)";
        Host.AwakeTree(root);
        return map[original];
    }

    private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
    {
        var go = new GameObject(src.name, src.transform is RectTransform) { active = src.active, layer = src.layer, isStatic = src.isStatic };
        go.transform.SetParentRaw(parent);
        map[src] = go;
        map[src.transform] = go.transform;
        foreach (var c in src.components)
        {
            if (!(c is Transform))
                map[c] = go.Attach((Component)New(c.GetType()));
        }
        foreach (var child in src.transform.children)
            CloneTree(child.gameObject, go.transform, map);
        return go;
    }
}
