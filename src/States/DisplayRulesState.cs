/*
 * Shows a level's rules before play. It fills the connector from the start parameter, starts play
 * by popping itself, and opens the ranking for the chosen level. On the first visit it also pushes
 * the control settings screen on top.
 */
using Common.Managers;
using Common.Managers.States;
using GameCore;
using Gameplay;
using Gameplay.Audio;
using Maps;
using UnityEngine;

namespace States
{
    public class DisplayRulesStateStartParameter : StartParameter
    {
        public bool hasMoreThanOneParkingPlace;
    }

    public class DisplayRulesState : ParkingsonUIState<DisplayRulesStateConnector>
    {
        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            connector.onPlayButtonClicked = OnPlay;
            connector.onRankingsButtonClicked = OnRankings;

            // Requires a DisplayRulesStateStartParameter; any other type leaves castParameter
            // null, and the next line fails.
            var castParameter = parameter as DisplayRulesStateStartParameter;
            connector.Fill(castParameter.hasMoreThanOneParkingPlace);

            if (!PlayerPrefs.HasKey("controlsSetted"))
            {
                Manager.Get<StateMachineManager>().PushState<ControlSettingsState>();
                // Written after the push, so the settings screen opens only while the key is
                // unset; ControlSettingsState reads the same key.
                PlayerPrefs.SetInt("controlsSetted", 1);
            }
        }

        private void OnPlay()
        {
            Manager.Get<StateMachineManager>().PopState();
        }
        
        private void OnRankings()
        {
            Manager.Get<SocialPlatformManager>().social.ShowRanking(
                RankingsIdentifiers.RankingIdForLevelNo(
                Manager.Get<LevelsManager>().currentChoosedLevelNo));
        }
    }
}
