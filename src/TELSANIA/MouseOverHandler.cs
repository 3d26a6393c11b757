/*
 * While the pointer is over this UI element, swaps in VB_Controller's hand cursor, and restores
 * the default cursor on exit. This happens only on non-mobile platforms; on mobile the component
 * disables itself in Start.
 */
namespace TELSANIA
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class MouseOverHandler : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private bool useHand;

        private void Start()
        {
            if (!VB_Controller.isMobile())
            {
                useHand = true;
            }
            else
            {
                enabled = false;
                useHand = false;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (useHand && VB_Controller.instance.cursorHand != null)
            {
                // The hotspot is at the top centre of the cursor texture: x is half its width and
                // y is 0.
                Cursor.SetCursor(VB_Controller.instance.cursorHand, new Vector2(VB_Controller.instance.cursorHand.width / 2, 0.0f), CursorMode.Auto);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (useHand)
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
        }
    }
}
