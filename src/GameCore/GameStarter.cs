using System.Collections.Generic;
using Common.Managers;
using Gameplay;
using Maps;
using States;
using UnityEngine;

namespace GameCore
{
    /// <summary>
    /// The one component that the main scene holds to set the game going, once every manager of the
    /// scene has woken up.
    /// </summary>
    public class GameStarter : MonoBehaviour
    {
        private void Start()
        {
            // The model's ad levels go in once, after LevelsManager.Init has built the levels.
            Manager.Get<LevelsManager>().InjectAdLevels(new List<int>(Manager.Get<ModelManager>().adLevelsNumbers));

            Manager.Get<StateMachineManager>().SetState<TitleState>();
        }
    }
}
