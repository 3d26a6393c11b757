/*
 * Passes on-screen control input to GameController. Awake stores the last instance to wake in the
 * static field. Button events set GameController's press flags by a numeric button type. The
 * steering wheel value is only stored here, for other code to read.
 */
namespace TELSANIA
{
    using UnityEngine;

    public class TouchController : MonoBehaviour
    {
        public static TouchController instance;

        private float steeringWheelAngle;

        private void Awake()
        {
            instance = this;
        }

        public void OnChangeButton(int type, bool pressed)
        {
            // Types 1 to 5 map to up, space, down, left and right; any other type is ignored.
            switch (type)
            {
                case 1:
                    GameController.instance.isUpPress = pressed;
                    break;

                case 2:
                    GameController.instance.isSpacePress = pressed;
                    break;

                case 3:
                    GameController.instance.isDownPress = pressed;
                    break;

                case 4:
                    GameController.instance.isLeftPress = pressed;
                    break;

                case 5:
                    GameController.instance.isRightPress = pressed;
                    break;

                default:
                    break;
            }
        }

        ///<summary> the wheel's share of its full turn, -1..1 </summary>
        public void SetSteeringWheelAngle(float angle)
        {
            steeringWheelAngle = angle;
        }

        public float GetSteeringWheelAngle()
        {
            return steeringWheelAngle;
        }
    }
}
