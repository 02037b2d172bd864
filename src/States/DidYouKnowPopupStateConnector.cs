/*
 * Exposes the popup's waiting overlay and forwards get-coins button clicks to a delegate that the
 * state sets at runtime.
 */
using Common.Managers.States.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class DidYouKnowPopupStateConnector : UIConnector
    {
        public delegate void OnClick();

        public GameObject waitingOverlayGameObject;
        public Button getCoinsButton;

        [NonSerialized]
        public OnClick onGetCoinsButtonClicked;

        private void Awake()
        {
            getCoinsButton.onClick.AddListener(delegate
            {
                // Clicks made before the state sets the delegate are ignored.
                if (onGetCoinsButtonClicked != null)
                {
                    onGetCoinsButtonClicked();
                }
            });
        }
    }
}
