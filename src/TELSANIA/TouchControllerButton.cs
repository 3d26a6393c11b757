/*
 * Passes presses and releases of an on-screen control to TouchController.instance.OnChangeButton
 * as a numeric code plus a pressed flag.
 */
namespace TELSANIA
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class TouchControllerButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private int type;

        private void Start()
        {
            // The GameObject name picks the code: Acceleration 1, Brake 2, Gear 3, TiltLeft 4,
            // TiltRight 5. Any other name leaves it at 0.
            switch (gameObject.name)
            {
                case "Acceleration":
                    type = 1;
                    break;

                case "Brake":
                    type = 2;
                    break;

                case "Gear":
                    type = 3;
                    break;

                case "TiltLeft":
                    type = 4;
                    break;

                case "TiltRight":
                    type = 5;
                    break;

                default:
                    break;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Pointer down sends true and pointer up sends false, both with the same code.
            TouchController.instance.OnChangeButton(type, true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            TouchController.instance.OnChangeButton(type, false);
        }
    }
}
