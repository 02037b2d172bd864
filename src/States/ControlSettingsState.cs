/*
 * Shows the steering-mode settings. On start it pushes the stored PlayerData.steeringMode into the
 * connector's toggles, and it writes each toggle the player turns on back to PlayerData. Return
 * pops the state.
 */
using Common.Managers;
using Common.Managers.States;
using GameUI;
using Gameplay;
using UnityEngine;

namespace States
{
    public class ControlSettingsState : ParkingsonUIState<ControlSettingsStateConnector>
    {
        protected override TopBarController.TopBarMode topBarMode { get { return TopBarController.TopBarMode.Back; } }

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            connector.onReturnButtonClicked = OnReturn;

            // On the first visit, before the key is saved, the mode is reset to WHEEL before the
            // toggles are shown.
            if (!PlayerPrefs.HasKey("controlsSetted"))
            {
                PlayerData.steeringMode = PlayerData.SteeringMode.WHEEL;
            }

            connector.currentMode = (int)PlayerData.steeringMode;
            // Set after currentMode, so toggle events raised while the stored mode is shown do not
            // reach OnModeChanged as long as this delegate is still null.
            connector.onSettingsModeChanged = OnModeChanged;
        }

        private void OnReturn()
        {
            Manager.Get<StateMachineManager>().PopState();
        }

        private void OnModeChanged(int newMode)
        {
            // Casts the toggle index 0–2 straight to SteeringMode, the reverse of the cast that
            // fills currentMode.
            PlayerData.steeringMode = (PlayerData.SteeringMode)newMode;
        }
    }
}
