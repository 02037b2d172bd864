/*
 * Binds three toggles in one ToggleGroup to steering modes 0, 1 and 2. Each toggle swaps its Image
 * sprite when it turns on or off, and when it turns on it reports its index through
 * onSettingsModeChanged. The currentMode setter turns on the toggle for a mode and notifies the
 * group so the others turn off. The getter returns only the last value set through code.
 */
using Common.Managers.States.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class ControlSettingsStateConnector : UIConnector
    {
        public delegate void OnClick();

        public delegate void OnToggleChanged(int mode);

        public ToggleGroup toggleGroup;

        public Toggle scheme1Toggle;
        public Toggle scheme2Toggle;
        public Toggle scheme3Toggle;

        public Button returnButton;

        [NonSerialized]
        public OnClick onReturnButtonClicked;

        [NonSerialized]
        public OnToggleChanged onSettingsModeChanged;

        [SerializeField]
        private Sprite toggleOnBackground1;

        [SerializeField]
        private Sprite toggleOffBackground1;

        [SerializeField]
        private Sprite toggleOnBackground2;

        [SerializeField]
        private Sprite toggleOffBackground2;

        /// <summary>
        /// Changes only through the currentMode setter; clicks on the toggles do not update it.
        /// </summary>
        private int lastShownMode = 0;

        public int currentMode
        {
            get
            {
                return lastShownMode;
            }

            set
            {
                lastShownMode = value;
                // Values other than 0, 1 or 2 are stored but change no toggle.
                if (lastShownMode == 0)
                {
                    scheme1Toggle.isOn = true;
                    // Tells the group this toggle is on, so the group turns the others off and
                    // their change events restore the off sprites.
                    toggleGroup.NotifyToggleOn(scheme1Toggle);
                }
                else if(lastShownMode == 1)
                {
                    scheme2Toggle.isOn = true;
                    toggleGroup.NotifyToggleOn(scheme2Toggle);
                }
                else if (lastShownMode == 2)
                {
                    scheme3Toggle.isOn = true;
                    toggleGroup.NotifyToggleOn(scheme3Toggle);
                }
            }
        }

        private void Awake()
        {
            scheme1Toggle.onValueChanged.AddListener(delegate(bool on)
            {
                if (on)
                {
                    // Toggles one and three share the first sprite pair; toggle two uses the
                    // second.
                    scheme1Toggle.GetComponent<Image>().sprite = toggleOnBackground1;

                    // With a null delegate only the report is skipped; the sprite is still
                    // swapped.
                    if (onSettingsModeChanged != null)
                    {
                        onSettingsModeChanged(0);
                    }
                }
                else
                {
                    scheme1Toggle.GetComponent<Image>().sprite = toggleOffBackground1;
                }
            });

            scheme2Toggle.onValueChanged.AddListener(delegate(bool on)
            {
                if (on)
                {
                    scheme2Toggle.GetComponent<Image>().sprite = toggleOnBackground2;

                    if (onSettingsModeChanged != null)
                    {
                        onSettingsModeChanged(1);
                    }
                }
                else
                {
                    scheme2Toggle.GetComponent<Image>().sprite = toggleOffBackground2;
                }
            });

            scheme3Toggle.onValueChanged.AddListener(delegate (bool on)
            {
                if (on)
                {
                    scheme3Toggle.GetComponent<Image>().sprite = toggleOnBackground1;

                    if (onSettingsModeChanged != null)
                    {
                        onSettingsModeChanged(2);
                    }
                }
                else
                {
                    scheme3Toggle.GetComponent<Image>().sprite = toggleOffBackground1;
                }
            });

            returnButton.onClick.AddListener(delegate
            {
                // Return clicks are forwarded only once the state has assigned a handler.
                if(onReturnButtonClicked != null)
                {
                    onReturnButtonClicked();
                }
            });
        }
    }
}
