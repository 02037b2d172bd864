/*
 * Fills the rules screen for the chosen level. Awake wires the play and rankings buttons to state
 * delegates and hides every rule. Fill writes the level number and turns on the rules that the
 * level has. When none of the three rules applies, the two empty-rules objects are shown instead.
 */
using Common.Managers;
using Common.Managers.States.UI;
using Gameplay;
using Maps;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class DisplayRulesStateConnector : UIConnector
    {
        public delegate void OnButtonClicked();

        public Text levelText;

        public GameObject ruleOnEmptyRules;
        public GameObject ruleOnEmptyRules2;

        public GameObject ruleParkOnTime;

        public GameObject ruleDontScratch;

        public GameObject ruleParkInAreas;

        public Button startButton;
        public Button rankingsButton;

        [NonSerialized]
        public OnButtonClicked onPlayButtonClicked;
        [NonSerialized]
        public OnButtonClicked onRankingsButtonClicked;

        private void Awake()
        {
            startButton.onClick.AddListener(delegate
            {
                if (onPlayButtonClicked != null)
                {
                    // Clicks made before the state assigns a handler do nothing.
                    onPlayButtonClicked();
                }
            });

            rankingsButton.onClick.AddListener(delegate
            {
                if(onRankingsButtonClicked != null)
                {
                    onRankingsButtonClicked();
                }
            });

            // All rules start hidden until Fill sets the ones of a level.
            ruleOnEmptyRules.SetActive(false);
            ruleOnEmptyRules2.SetActive(false);
            ruleParkOnTime.SetActive(false);
            ruleDontScratch.SetActive(false);
            ruleParkInAreas.SetActive(false);
        }

        public void Fill(bool hasMoreThanOneParkingPlace)
        {
            // Reads the level number from LevelsManager, not from the start parameter.
            levelText.text = Manager.Get<LevelsManager>().currentChoosedLevelNo.ToString();

            FillWithRules(Manager.Get<LevelsManager>().currentChoosedLevel, hasMoreThanOneParkingPlace);
        }

        private void FillWithRules(LevelConfig config, bool hasMoreThanOneParkingPlace)
        {
            // Becomes true when any rule is shown. For example, no time limit, fatal scratching
            // and one parking place show only the don't-scratch rule and hide both empty-rules
            // objects.
            bool oneOrMoreActiveRules = false;

            // Each rule is set both ways, as the screen may still show an earlier level's rules.
            ruleParkOnTime.SetActive(config.hasLimitedTime);
            if (config.hasLimitedTime)
            {
                oneOrMoreActiveRules = true;
            }

            ruleDontScratch.SetActive(config.scratchToDie);
            if (config.scratchToDie)
            {
                oneOrMoreActiveRules = true;
            }

            // This rule comes from the start parameter rather than from the LevelConfig.
            ruleParkInAreas.SetActive(hasMoreThanOneParkingPlace);
            if (hasMoreThanOneParkingPlace)
            {
                oneOrMoreActiveRules = true;
            }

            ruleOnEmptyRules.SetActive(!oneOrMoreActiveRules);
            ruleOnEmptyRules2.SetActive(!oneOrMoreActiveRules);

            // Shows or hides the parent container so the button's frame goes with it.
            rankingsButton.transform.parent.gameObject.SetActive(RankingsIdentifiers.RankingsEnabledForLevelNo(config.levelNo));
        }
    }
}
