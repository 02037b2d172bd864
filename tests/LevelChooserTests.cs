/*
 * Drives the level chooser and the levels manager: what each level cell shows, what tapping a
 * level does, how finishing, failing and skipping change progress, and how ad levels are numbered.
 * Finish marks a level done with a number of stars and the seconds left that feed rankings. Shows
 * looks up a path under a level's cell in the chooser grid. Progress is checked in PlayerPrefs, in
 * the Stats lines written to the console, and after reloading the saved prefs and the scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Behaviours;
using Common.Managers;
using Example;
using Gameplay;
using Gameplay.Audio;
using Maps;
using States;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LevelChooserTests : SceneTest
    {
        private static LevelsManager Levels => Manager.Get<LevelsManager>();

        private static ChooseLevelStateConnector Chooser => Manager.Get<StateMachineManager>().GetConnector<ChooseLevelStateConnector>();

        /// <summary>
        /// Cell levelNo - 1 of the grid holds that level. activeInHierarchy is also false when any
        /// parent on the path is hidden, and a missing path throws rather than returning false.
        /// </summary>
        private static bool Shows(int levelNo, string path) => Chooser.levelsGrid.transform.GetChild(levelNo - 1).Find(path).gameObject.activeInHierarchy;

        private static void Finish(int levelNo, int stars, float secondsLeft = 0f)
        {
            Levels.currentChoosedLevelNo = levelNo;
            Levels.SetNewStarsForChoosenLevel(stars);
            // secondsLeft defaults to 0 and is only given by the test that checks ranking scores.
            Levels.FinishedChoosenLevel(new Rules { secondsLeftForSuccessStateAndRankings = secondsLeft });
        }

        [Fact]
        public void ChooserDrawsEachLevelByItsStateAndStartsTheMusic()
        {
            Finish(1, 2);
            Play("tap Play");

            // 41 cells are expected; with level 1 at two stars, star 2 shows and star 3 does not.
            Assert.Equal(41, Chooser.levelsGrid.transform.childCount);
            Assert.True(Shows(1, "1/StarsGroup/StarSlot2/Star2"));
            Assert.False(Shows(1, "1/StarsGroup/StarSlot3/Star3"));
            Assert.True(Shows(2, "2/LevelButton/Content/Number"));
            Assert.Equal("2", Chooser.levelsGrid.transform.GetChild(1).GetComponentInChildren<Text>().text);
            // Level 2 shows its button with the number 2 and no ad icon; level 3 shows a locked
            // cell with an ad icon and empty text.
            Assert.False(Shows(2, "2/LevelButton/Content/AdIcon"));
            Assert.True(Shows(3, "3/Locked/Content/AdIcon"));
            Assert.Equal("", Chooser.levelsGrid.transform.GetChild(2).GetComponentInChildren<Text>().text);
            // Level 4 has no disabled cup, level 5 has one, and the list opens scrolled to the top
            // (1).
            Assert.False(Shows(4, "CupDisabled"));
            Assert.True(Shows(5, "CupDisabled"));
            Assert.False(Shows(5, "CupEnabled"));
            Assert.Equal(1f, Chooser.scrollRect.verticalNormalizedPosition);
            Assert.True(Manager.Get<MusicManager>().IsPlaying());

            // Developer mode shows once the chooser is drawn again after Back and Play: level 5's
            // cup is then enabled and level 41 has a button.
            MonoBehaviourSingleton<DeveloperModeBehaviour>.get.isDeveloper = true;
            Play("tap Back");
            Assert.True(Manager.Get<StateMachineManager>().IsCurrentStateA<TitleState>());
            Play("tap Play");

            Assert.True(Shows(5, "1/LevelButton/Content/CupEnabled"));
            Assert.False(Shows(5, "CupDisabled"));
            Assert.True(Shows(41, "1/LevelButton"));
        }

        [Fact]
        public void TappingALevelChoosesItAndLoadsTheGarage()
        {
            Finish(1, 3);
            Play("tap Play", "tap LevelButton:2");

            Assert.Equal(2, Levels.currentChoosedLevelNo);
            Assert.Contains("DisplayRules: Level \"2\"", Program.Describe());
            Assert.Contains("Driving: (Go)", Program.Describe());
        }

        [Fact]
        public void TappingAnAdLevelWatchesTheAdGivesThreeStarsAndSkipsItWhenAdLevelsBlock()
        {
            // With ad levels blocking progress, finishing levels 1 and 2 leads to level 3. Tapping
            // it is expected to pay 50 coins, give three stars and unlock level 4 without leaving
            // the chooser.
            Manager.Get<ModelManager>().adLevelsBlocksProgress = true;
            Finish(1, 1);
            Finish(2, 1);
            Assert.Equal(2, Levels.levelsFinished);
            Play("tap Play", "tap LevelButton:3");

            Assert.True(Manager.Get<StateMachineManager>().IsCurrentStateA<ChooseLevelState>());
            Assert.Equal(50, PlayerData.coins);
            Assert.Equal(3, Levels.GetStarsForLevel(3));
            Assert.Equal(3, Levels.levelsFinished);
            Assert.True(Shows(3, "1/StarsGroup/StarSlot3/Star3"));
            Assert.True(Shows(4, "2/LevelButton"));

            Manager.Get<ModelManager>().adLevelsBlocksProgress = false;
            // With blocking off, a second tap pays another 50 coins but leaves levelsFinished at
            // 3.
            Play("tap LevelButton:3");
            Assert.Equal(100, PlayerData.coins);
            Assert.Equal(3, Levels.levelsFinished);
        }

        [Fact]
        public void ProgressAdvancesOnlyOnTheNextLevelAndSurvivesARestart()
        {
            // Standard output is swapped for a StringWriter so the Stats lines can be read, then
            // restored before the asserts.
            var stdout = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // Only the failure on level 1 is expected to count, leaving 1 failure for the current
            // level; finishing level 1 then resets the count to 0.
            Levels.FailedLevel(Levels.GetConfigWithNo(1));
            Levels.FailedLevel(Levels.GetConfigWithNo(2));
            Assert.Equal(1, PlayerPrefs.GetInt("failures-for-current-level"));
            Finish(1, 2);
            Finish(1, 1);
            Console.SetOut(stdout);

            // Each console line starting with Stats has its first 13 characters dropped, and the
            // rest are joined with |. Finishing level 1 with 1 star after 2 keeps the 2.
            Assert.Equal("completed 1|completed first time 1 with stars 2|completed 1 with stars 2|completed 1 with stars 2",
                string.Join("|", log.ToString().Split('\n').Where(l => l.StartsWith("Stats")).Select(l => l.Substring(13).Trim())));
            Assert.Equal(0, PlayerPrefs.GetInt("failures-for-current-level"));
            Assert.Equal(2, Levels.GetStarsForLevel(1));
            Assert.Equal(1, Levels.levelsFinished);

            // Finishing level 2 is expected to raise levelsFinished from 1 to 3, and the skip of
            // level 4 is counted under a key for the current day.
            Finish(2, 1);
            Assert.Equal(3, Levels.levelsFinished);
            Levels.currentChoosedLevelNo = 4;
            Levels.SkipChoosenLevel();
            Assert.Equal(1, PlayerPrefs.GetInt("skips-used-in-day- " + (DateTime.Today - new DateTime(2015, 1, 1)).Days));
            Finish(5, 3, 12.5f);
            // Finishing level 5 with 12.5 seconds left posts a best score of 12500, the seconds
            // times 1000, and saves 12.5 as a float.
            Assert.Equal(12500, Manager.Get<SocialPlatformManager>().social.GetBestScore("ranking-level-5"));
            Assert.Equal(12.5f, PlayerPrefs.GetFloat("ranking-level-5"));

            // Reloading the saved prefs and the scene must keep 5 finished levels and level 1's 2
            // stars.
            PlayerPrefs.Reload();
            MainScene.Load();
            Host.Frame();
            Assert.Equal(5, Levels.levelsFinished);
            Assert.Equal(2, Levels.GetStarsForLevel(1));
        }

        [Fact]
        public void InjectedAdLevelsShiftTheLaterLevels()
        {
            MainScene.Load();
            // The ad level numbers are set after the scene loads, before the next frame runs.
            Manager.Get<ModelManager>().adLevelsNumbers = new List<int> { 2, 5 };
            Host.Frame();

            var levels = Levels.levels;
            // Numbers 2 and 5 become ad levels at indexes 1 and 4, giving 42 levels. The other 40
            // load indexes 0 to 39, so the level at index 2 loads index 1.
            Assert.Equal(42, levels.Count);
            Assert.Equal(new[] { 1, 4 }, levels.FindAll(l => l.showAdLevel).Select(l => l.levelIndex));
            Assert.Equal(Enumerable.Range(0, 42), levels.Select(l => l.levelIndex));
            Assert.Equal(Enumerable.Range(0, 40), levels.FindAll(l => !l.showAdLevel).Select(l => l.levelIndexToLoad));
        }
    }
}
