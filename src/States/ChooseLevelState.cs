/*
 * Drives the level-select screen. On start it copies LevelsManager's levels into the connector's
 * grid, routes level clicks to OnLevel and starts music if none is playing. Choosing a level
 * records its number in LevelsManager. A normal level then switches to LoadGarageState, while an
 * ad level starts the fake rewarded ad and is granted its reward right away. The ad-completion
 * callbacks are empty, so the reward does not wait for the ad to finish.
 */
using Common.Managers;
using Common.Managers.States;
using GameUI;
using Gameplay;
using Gameplay.Audio;
using Maps;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class ChooseLevelState : WatchAdsPopupState<ChooseLevelStateConnector>
    {
        private List<LevelConfig> levelConfigs;

        protected override TopBarController.TopBarMode topBarMode { get { return TopBarController.TopBarMode.BackAndSettings; } }
        protected override GameObject waitingOverlayGameObject { get { return connector.waitingOverlayGameObject; } }
        protected override OnAdWatched onRewardedAdWatched { get { return delegate { }; } }
        protected override OnAdWatched onFakeRewardedAdWatched { get { return delegate { }; } }
        /// <summary>
        /// Uses SetState rather than PopState, so the title screen replaces this state.
        /// </summary>
        protected override OnReturnClicked onReturnClicked { get { return delegate { Manager.Get<StateMachineManager>().SetState<TitleState>(); }; } }
        protected override string rewardedAdTag { get { return "Adlevel"; } }

        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);

            levelConfigs = new List<LevelConfig>(Manager.Get<LevelsManager>().levels);

            connector.FillWithLevels(levelConfigs);
            connector.onLevelClicked = OnLevel;

            if (!Manager.Get<MusicManager>().IsPlaying())
            {
                Manager.Get<MusicManager>().Play();
            }
        }

        private void OnLevel(LevelConfig levelConfig)
        {
            Manager.Get<LevelsManager>().currentChoosedLevelNo = levelConfig.levelNo;

            // currentChoosedLevel is read after its number is set on the line above.
            if(Manager.Get<LevelsManager>().currentChoosedLevel.showAdLevel)
            {
                OnWatchFakeRewardedAd();
                AdWatched();
            }
            else
            {
                Manager.Get<StateMachineManager>().SetState<LoadGarageState>();
            }
        }

        private void AdWatched()
        {
            // An ad level always gets three stars; when ModelManager says ad levels block
            // progress, the level is also skipped.
            Manager.Get<LevelsManager>().SetNewStarsForChoosenLevel(3);
            if(Manager.Get<ModelManager>().DoesAdLevelsBlocksProgress())
            {
                Manager.Get<LevelsManager>().FakeSkipCurrentLevel();
            }

            levelConfigs = new List<LevelConfig>(Manager.Get<LevelsManager>().levels);
            // Rebuilds the grid so the changed level states and stars show.
            connector.FillWithLevels(Manager.Get<LevelsManager>().levels);
        }
    }
}
