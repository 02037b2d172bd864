/*
 * Checks that a fresh game starts on the title screen with a Play button, and that tapping Play
 * moves to the level chooser listing level 1.
 */
using Common.Managers;
using Example;
using States;
using Xunit;

namespace Tests
{
    public class StartTests : SceneTest
    {
        [Fact]
        public void StartsOnTheTitleAndPlayShowsTheLevelChooser()
        {
            Assert.True(Manager.Get<StateMachineManager>().IsCurrentStateA<TitleState>());
            Assert.Contains("[Play]", Program.Describe());

            Play("tap Play");

            Assert.True(Manager.Get<StateMachineManager>().IsCurrentStateA<ChooseLevelState>());
            Assert.Contains("[LevelButton 1]", Program.Describe());
        }
    }
}
