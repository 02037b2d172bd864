/*
 * Drives the shared top bar: Show stores the back callback and shows the settings button only in
 * BackAndSettings mode, and Hide clears both. The button listeners are added once in Awake and
 * read the stored callback at click time, so each Show swaps what back does without adding
 * listeners.
 */
using Common.Managers;
using States;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// The bar over every screen: back, and for some screens the control settings.
    /// </summary>
    public class TopBarController : MonoBehaviour
    {
        public enum TopBarMode { Back, BackAndSettings }

        public delegate void OnBackClicked();

        public Button backButton;
        public Button settingsButton;

        private OnBackClicked onBackClicked;

        private void Awake()
        {
            backButton.onClick.AddListener(delegate
            {
                // Null after Hide or when shown with no callback, so a click then does nothing.
                if (onBackClicked != null)
                {
                    onBackClicked();
                }
            });

            settingsButton.onClick.AddListener(delegate
            {
                Manager.Get<StateMachineManager>().PushState<ControlSettingsState>();
            });
        }

        public void Show(TopBarMode mode, OnBackClicked onBack)
        {
            onBackClicked = onBack;
            backButton.gameObject.SetActive(true);
            settingsButton.gameObject.SetActive(mode == TopBarMode.BackAndSettings);
        }

        public void Hide()
        {
            onBackClicked = null;
            backButton.gameObject.SetActive(false);
            settingsButton.gameObject.SetActive(false);
        }
    }
}
