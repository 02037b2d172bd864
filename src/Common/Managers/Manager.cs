using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// A manager of the scene. Get hands out the scene's manager of a type, after running its Init
    /// once.
    /// </summary>
    public class Manager : MonoBehaviour
    {
        private bool initialized;

        public virtual void Init()
        {
        }

        public static T Get<T>() where T : Manager
        {
            T manager = MonoBehaviourSingleton<T>.get;
            if (!manager.initialized)
            {
                manager.initialized = true;
                manager.Init();
            }
            return manager;
        }
    }
}
