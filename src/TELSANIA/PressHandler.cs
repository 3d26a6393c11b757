/*
 * Fires the inspector-assignable UnityEvent OnPress as soon as the pointer goes down on this
 * element, rather than on release.
 */
namespace TELSANIA
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class PressHandler : MonoBehaviour, IPointerDownHandler
    {

        [System.Serializable]
        public class ButtonPressEvent : UnityEvent { }
        public ButtonPressEvent OnPress = new ButtonPressEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            OnPress.Invoke();
        }
    }
}
