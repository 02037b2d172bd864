using UnityEngine;

namespace Common.Managers.States.UI
{
    /// <summary>
    /// A screen's view. Its state shows it on start and hides it on end.
    /// </summary>
    public class UIConnector : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
