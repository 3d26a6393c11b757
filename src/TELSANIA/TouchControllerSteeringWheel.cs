/*
 * Turns a UI steering wheel when the pointer drags around its centre, and springs it back to zero
 * after release. Pointer events add up wheelAngle in degrees, clamped to ±480. Every frame, Update
 * rotates the graphic and sends wheelAngle / 480, a value in -1..1, to TouchController.instance.
 */
namespace TELSANIA
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class TouchControllerSteeringWheel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        private RectTransform steeringWheel;
        private Vector2 wheelInitPos;
        private float wheelAngle;
        private float wheelOldAngle;
        private bool wheelDragging;
        private float steeringWheelAngleMax = 480;
        private float wheelReturnSpeed = 300;

        private void Start()
        {
            steeringWheel = GetComponent<RectTransform>();

            // The centre is computed once, in screen pixels, from the world corners using a null
            // camera. The Rect is built from the top edge, so the centre y is the top minus half
            // the height.
            Vector3[] corners = new Vector3[4];
            steeringWheel.GetWorldCorners(corners);
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = RectTransformUtility.WorldToScreenPoint(null, corners[i]);
            }
            Vector3 bottomLeft = corners[0];
            Vector3 topRight = corners[2];
            float sizeX = topRight.x - bottomLeft.x;
            float sizeY = topRight.y - bottomLeft.y;
            Rect myRect = new Rect(bottomLeft.x, topRight.y, sizeX, sizeY);

            wheelInitPos = new Vector2(myRect.x + (myRect.width * 0.5f), myRect.y - (myRect.height * 0.5f));
            wheelAngle = 0;
            wheelOldAngle = 0;
        }

        private void Update()
        {
            if (!wheelDragging)
            {
                // A released wheel moves back toward zero at 300 degrees per second. With an angle
                // of 10 and a 0.05 s frame the step is 15, which is more than 10, so the angle
                // snaps to 0 instead of overshooting.
                if (!Mathf.Approximately(0, wheelAngle))
                {
                    float deltaAngle = wheelReturnSpeed * Time.deltaTime;
                    if (Mathf.Abs(deltaAngle) > Mathf.Abs(wheelAngle))
                    {
                        wheelAngle = 0;
                    }
                    else if (wheelAngle > 0)
                    {
                        wheelAngle -= deltaAngle;
                    }
                    else
                    {
                        wheelAngle += deltaAngle;
                    }
                }
                else
                {
                    wheelAngle = 0;
                }
            }
            steeringWheel.localEulerAngles = Vector3.back * wheelAngle;

            TouchController.instance.SetSteeringWheelAngle(wheelAngle / steeringWheelAngleMax);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Vector2 inputPos = eventData.position;

            wheelDragging = true;
            wheelOldAngle = Vector2.Angle(Vector2.up, inputPos - wheelInitPos);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 inputPos = eventData.position;

            float wheelNewAngle = Vector2.Angle(Vector2.up, inputPos - wheelInitPos);
            // Within 20 pixels of the centre no rotation is added, but wheelOldAngle is still
            // updated below.
            if (Vector2.Distance(inputPos, wheelInitPos) > 20)
            {
                // Vector2.Angle is unsigned, from 0 straight up to 180 straight down, so the
                // change is negated on the left half. That makes clockwise motion add on both
                // sides: top to right adds 90, and bottom to top on the left adds 180.
                if (inputPos.x > wheelInitPos.x)
                {
                    wheelAngle += wheelNewAngle - wheelOldAngle;
                }
                else
                {
                    wheelAngle -= wheelNewAngle - wheelOldAngle;
                }
            }
            wheelAngle = Mathf.Clamp(wheelAngle, -steeringWheelAngleMax, steeringWheelAngleMax);
            wheelOldAngle = wheelNewAngle;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Applies the last pointer position before releasing, so the return in Update starts
            // from the final dragged angle.
            OnDrag(eventData);
            wheelDragging = false;
        }
    }
}
