using Example;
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
