/*
 * Tests the path from the level chooser through control settings and the rules screen into the
 * garage. Input goes in through Play, and results are read from the current state and from
 * Program.Describe text. Restart simulates a relaunch that keeps saved prefs, unlike SceneTest's
 * constructor, which clears them.
 */
using System;
using System.IO;
using Common.Managers;
using Example;
using Gameplay;
using States;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RulesAndSettingsTests : SceneTest
    {
        private static bool IsCurrent<T>() where T : Common.Managers.States.State => Manager.Get<StateMachineManager>().IsCurrentStateA<T>();

        /// <summary>
        /// Overwrites levelsFinished, reloads prefs and the main scene, then runs one frame. Other
        /// saved flags survive the restart.
        /// </summary>
        private static void Restart(int levelsFinished = 0)
        {
            PlayerPrefs.SetInt("levelsFinished", levelsFinished);
            PlayerPrefs.Reload();
            MainScene.Load();
            Host.Frame();
        }

        [Fact]
        public void FirstRulesScreenEverPushesControlSettingsOnce()
        {
            Play("tap Play", "tap LevelButton:1");
            // The first rules visit ever pushes ControlSettingsState on top.
            Assert.True(IsCurrent<ControlSettingsState>());

            Play("tap Return");
            Assert.True(IsCurrent<DisplayRulesState>());
            var screen = Program.Describe();
            Assert.Contains("Level \"1\"  JustPark \"Just park the car\"  NoRules \"No special rules\"  [Start]", screen);
            // Level 1 shows no Rankings button.
            Assert.DoesNotContain("Rankings", screen);

            Restart();
            Play("tap Play", "tap LevelButton:1");
            // After a relaunch, control settings is not pushed again because that choice was
            // saved.
            Assert.True(IsCurrent<DisplayRulesState>());
        }

        [Fact]
        public void RulesScreenShowsEachRuleOfTheLevelAndPlayPopsIt()
        {
            // controlsSetted skips control settings, and 9 finished levels make level 4
            // selectable.
            PlayerPrefs.SetInt("controlsSetted", 1);
            Restart(9);
            Play("tap Play", "tap LevelButton:4");

            Assert.Contains("Level \"4\"  ParkOnTime \"Park on time\"  DontScratch \"Don't scratch the car\"  ParkInAreas \"Park in every area\"  [Start]", Program.Describe());
            // Loading level 1 over level 4 must replace the listed rules.
            Load(1);
            Assert.Contains("Level \"1\"  JustPark \"Just park the car\"  NoRules \"No special rules\"  [Start]", Program.Describe());

            Play("tap Start");
            Assert.True(IsCurrent<LoadGarageState>());
        }

        [Fact]
        public void RankedLevelsRulesScreenShowsItsLeaderboard()
        {
            PlayerPrefs.SetInt("controlsSetted", 1);
            Restart(9);
            Play("tap Play", "tap LevelButton:1");
            Load(5);
            var console = Console.Out;
            var log = new StringWriter();
            // The leaderboard request for level 5 is checked through the console log.
            Console.SetOut(log);

            Play("tap Rankings");

            Console.SetOut(console);
            Assert.Contains("Leaderboard ranking-level-5: best 0", log.ToString());
        }

        [Fact]
        public void ControlSettingsSavesTheChosenModeAndKeepsItOnLaterVisits()
        {
            PlayerData.steeringMode = PlayerData.SteeringMode.GYRO;
            Play("tap Play", "tap LevelButton:1");
            // Even with GYRO set, the first settings screen shows Wheel as on.
            Assert.Contains("[Wheel on]", Program.Describe());

            Play("tap Buttons");
            // Toggle state is read from the sprite names.
            Assert.Equal("toggleOn2", Program.Find("Buttons").GetComponent<Image>().sprite.name);
            Assert.Equal("toggleOff1", Program.Find("Wheel").GetComponent<Image>().sprite.name);
            Play("tap Return");
            Assert.True(IsCurrent<DisplayRulesState>());

            Restart();
            // The Buttons choice must persist across the relaunch.
            Assert.Equal(PlayerData.SteeringMode.BUTTONS, PlayerData.steeringMode);
            Play("tap Play", "tap Settings");
            Assert.Contains("[Wheel]  [Buttons on]  [Gyro]", Program.Describe());
            Play("tap Gyro", "tap Back");
            // Back returns to the level chooser.
            Assert.True(IsCurrent<ChooseLevelState>());
            Assert.Equal(PlayerData.SteeringMode.GYRO, PlayerData.steeringMode);
        }
    }
}
