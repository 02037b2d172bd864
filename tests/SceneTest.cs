using Common.Managers;
using Example;
using Maps;
using States;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts the game afresh on the example's main scene, with no saved progress.
    /// </summary>
    public abstract class SceneTest
    {
        protected SceneTest()
        {
            PlayerPrefs.DeleteAll();
            MainScene.Load();
            Host.Frame();
        }

        /// <summary>
        /// Loads a level as LoadGarageState does, over the one loaded before it.
        /// </summary>
        protected static Transform Load(int levelNo)
        {
            Manager.Get<LevelsManager>().currentChoosedLevelNo = levelNo;
            Manager.Get<StateMachineManager>().SetState<LoadGarageState>();
            return Singleton<RuntimeLevelLoader>.get.loadedLevel.transform;
        }

        /// <summary>
        /// The player's input lines, as the start command reads them.
        /// </summary>
        protected static void Play(params string[] lines)
        {
            foreach (var line in lines)
            {
                Program.Run(line);
            }
        }
    }
}
