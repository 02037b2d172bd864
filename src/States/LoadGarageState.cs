using Cars;
using Cars.PlayerInput;
using Common.Managers;
using Common.Managers.States;
using GameUI;
using Maps;
using Maps.Elements;
using Maps.Schemes;
using UnityEngine;

namespace States
{
    /// <summary>
    /// Loads the chosen level with the chosen player car, hands the car the driving controls and
    /// shows the level's rules.
    /// </summary>
    public class LoadGarageState : ParkingsonUIState<LoadGarageStateConnector>
    {
        private CarPlayerInput playerInput;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            Manager.Get<LevelsManager>().StartedChoosenLevel();

            var levelLoader = Singleton<RuntimeLevelLoader>.get;
            levelLoader.DestroyPreviouslyLoadedLevel();
            bool levelLoaded = levelLoader.LoadCurrentLevel();
            if (!levelLoaded)
            {
                Debug.LogWarning("Level " + Manager.Get<LevelsManager>().currentChoosedLevelNo + " has no prefab!");
            }

            var carGO = Manager.Get<PlayerCarsManager>().SpawnPlayerCar(0f);
            var place = levelLoaded ? levelLoader.loadedLevel.GetComponentInChildren<PlayerCarScheme>() : null;
            if (place != null)
            {
                carGO.transform.position = place.transform.position;
                carGO.transform.rotation = place.transform.rotation;
                // The car belongs to the level, and goes when the next level replaces it.
                carGO.transform.SetParent(levelLoader.loadedLevel.transform, true);
            }

            playerInput = carGO.GetComponentInChildren<Car>().playerInput;
            playerInput.goButton = connector.goButton;
            playerInput.brakeButton = connector.brakeButton;
            playerInput.steeringWheel.steeringWheelImage = connector.steeringWheelImage;
            playerInput.steeringWheel.steeringWheelArea = connector.steeringWheelArea;
            playerInput.steeringButtons.steeringButtonLeft = connector.steeringButtonLeft;
            playerInput.steeringButtons.steeringButtonRight = connector.steeringButtonRight;
            // The previous car's mechanism may still be on screen.
            playerInput.steeringWheel.Hide();
            playerInput.steeringButtons.Hide();
            playerInput.PrepareSteeringMechanism();

            Manager.Get<StateMachineManager>().PushState<DisplayRulesState>(new DisplayRulesStateStartParameter
            {
                hasMoreThanOneParkingPlace = Object.FindObjectsOfType<TargetPlaceController>().Length > 1
            });
        }

        public override void ResumeState()
        {
            base.ResumeState();
            // The steering mode may have changed in the control settings opened over the rules.
            playerInput.PrepareSteeringMechanism();
        }

        protected override void ShowTopBar()
        {
            MonoBehaviourSingleton<TopBarController>.get.Hide();
        }
    }
}
