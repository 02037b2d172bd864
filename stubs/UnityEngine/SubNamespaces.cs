// Stand-in for the Unity engine: the small types of its sub-namespaces (Rendering, Audio, SceneManagement, Events, EventSystems).
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox,
        Trilight,
        Flat = 3,
        Custom
    }

    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine.Audio
{
    // Unity makes these in the editor; the host makes them with `new AudioMixerGroup()`.
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        // The scene (registered by the host) is built at the start of the next frame, keeping the current one.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Host.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: the host has not registered it.");
                return null;
            }
            var op = new AsyncOperation();
            Host.sceneQueue.Add((sceneName, op));
            return op;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners are not serialized: a clone starts with none.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> calls = new();

        public void AddListener(UnityAction call) => calls.Add(call);


        public void Invoke()
        {
            foreach (var call in calls.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> calls = new();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);


        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : Behaviour
    {
    }

    public class PointerEventData
    {
        public int pointerId;
        public Vector2 position;

        // The event system may be null.
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}
