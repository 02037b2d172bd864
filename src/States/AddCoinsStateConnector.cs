/*
 * Binds the add-coins popup's widgets. Awake forwards each button click to a delegate that the
 * state assigns at runtime, and the setters write the reward and title text. Awake also always
 * moves the first two descriptions down and hides the third description and the install button.
 */
using Common.Managers.States.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class AddCoinsStateConnector : UIConnector
    {
        public delegate void OnClick();

        public GameObject waitingOverlayGameObject;

        public Button watchButton;

        public Button installButton;

        public Text watchPriceText;

        public Text installPriceText;

        /// <summary>
        /// Not serialized, so only code sets it; a click before it is set does nothing.
        /// </summary>
        [NonSerialized]
        public OnClick onWatchButtonClicked;

        [NonSerialized]
        public OnClick onInstallButtonClicked;

        public Text titleText;
        
        public Text descriptionText1;

        public Text descriptionText2;

        public Text descriptionText3;
        
        private void Awake()
        {
            watchButton.onClick.AddListener(delegate
            {
                if (onWatchButtonClicked != null)
                {
                    onWatchButtonClicked();
                }
            });

            installButton.onClick.AddListener(delegate
            {
                if (onInstallButtonClicked != null)
                {
                    onInstallButtonClicked();
                }
            });

            // Runs on every Awake, so the install button is always hidden and its delegate cannot
            // be reached through the UI.
            PrepareiOSUIMode();
        }
        
        public void SetWatchReward(int amount)
        {
            // Prefixes a plus sign, so 25 shows as "+25".
            watchPriceText.text = "+" + amount.ToString();
        }

        public void SetInstallReward(int amount)
        {
            installPriceText.text = "+" + amount.ToString();
        }

        public void SetTitleText(bool noCoins)
        {
            // True gives the "no coins" heading, false the "get coins" one.
            if (noCoins)
            {
                titleText.text = "NO COINS!";
            }
            else
            {
                titleText.text = "GET COINS!";
            }
        }
        
        private void PrepareiOSUIMode()
        {
            descriptionText1.rectTransform.anchoredPosition += Vector2.down * 35f;
            descriptionText2.rectTransform.anchoredPosition += Vector2.down * 35f;
            descriptionText3.gameObject.SetActive(false);
            installButton.gameObject.SetActive(false);
        }
    }
}
