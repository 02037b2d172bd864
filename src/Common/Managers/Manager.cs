using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// A manager of the scene. Get hands out the scene's manager of a type, after running its Init
    /// once.
    /// </summary>
    public class Manager : MonoBehaviour
    {
        private static Dictionary<Type, Manager> foundManagers = new Dictionary<Type, Manager>();

        private bool initialized;

        public virtual void Init()
        {
        }

        public static T Get<T>() where T : Manager
        {
            Manager manager;
            // A destroyed manager compares equal to null, so a new scene's manager is found again.
            if (!foundManagers.TryGetValue(typeof(T), out manager) || manager == null)
            {
                manager = FindObjectOfType<T>();
                foundManagers[typeof(T)] = manager;
            }
            if (!manager.initialized)
            {
                manager.initialized = true;
                manager.Init();
            }
            return (T)manager;
        }
    }
}
