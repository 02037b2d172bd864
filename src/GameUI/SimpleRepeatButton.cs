using UnityEngine;
using UnityEngine.EventSystems;

namespace GameUI
{
    /// <summary>
    /// Pressed while a pointer is held on it.
    /// </summary>
    public class SimpleRepeatButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool pressed { get; private set; }

        /// <summary>
        /// The pointer that holds the button.
        /// </summary>
        public int fingerId { get; private set; }

        public RectTransform rectTransform
        {
            get
            {
                return (RectTransform)transform;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = true;
            fingerId = eventData.pointerId;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pressed = false;
        }
    }
}
