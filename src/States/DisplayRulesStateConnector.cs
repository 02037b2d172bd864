using Common.Managers;
using Common.Managers.States.UI;
using Gameplay;
using Maps;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    /// <summary>
    /// Shows the chosen level's number and the rules in force for it.
    /// </summary>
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

            // All rules start hidden so Fill only needs to switch on the ones that apply.
            ruleOnEmptyRules.SetActive(false);
            ruleOnEmptyRules2.SetActive(false);
            ruleParkOnTime.SetActive(false);
            ruleDontScratch.SetActive(false);
            ruleParkInAreas.SetActive(false);
        }

        public void Fill(bool hasMoreThanOneParkingPlace)
        {
            levelText.text = Manager.Get<LevelsManager>().currentChoosedLevelNo.ToString();

            FillWithRules(Manager.Get<LevelsManager>().currentChoosedLevel, hasMoreThanOneParkingPlace);
        }

        private void FillWithRules(LevelConfig config, bool hasMoreThanOneParkingPlace)
        {
            bool oneOrMoreActiveRules = false;

            if (config.hasLimitedTime)
            {
                ruleParkOnTime.SetActive(true);

                oneOrMoreActiveRules = true;
            }

            if (config.scratchToDie)
            {
                ruleDontScratch.SetActive(true);

                oneOrMoreActiveRules = true;
            }

            if (hasMoreThanOneParkingPlace)
            {
                ruleParkInAreas.SetActive(true);

                oneOrMoreActiveRules = true;
            }

            // With no timed, scratch or multi-area rule, both fallback texts are shown.
            if(!oneOrMoreActiveRules)
            {
                ruleOnEmptyRules.SetActive(true);
                ruleOnEmptyRules2.SetActive(true);
            }

            if(!RankingsIdentifiers.RankingsEnabledForLevelNo(config.levelNo))
            {
                // Hides the parent container so the button's frame disappears with it.
                rankingsButton.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
