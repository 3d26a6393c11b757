/*
 * Turns pointer drags on a UI element into a rotation angle clamped to ±480 degrees, which eases
 * back to zero at 300 degrees per second once released. Pointer events update the angle, Update
 * applies it to the transform, and GetSteeringWheel exposes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SteeringWheel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	private RectTransform steeringWheel;
	private Vector2 wheelInitPos;
	private float wheelAngle = 0f;
	private float wheelOldAngle = 0f;
	private float steeringWheelAngleMax = 480.0f;
	private float wheelReturnSpeed = 300.0f;
	private bool wheelDragging;

	void Start()
	{
		steeringWheel = GetComponent<RectTransform>();

		Vector3[] corners = new Vector3[4];
		steeringWheel.GetWorldCorners(corners);
		for (var i = 0; i < corners.Length; i++)
		{
			corners[i] = RectTransformUtility.WorldToScreenPoint(null, corners[i]);
		}
		var min = corners[0];
		var max = corners[2];
		var w = max.x - min.x;
		var h = max.y - min.y;
		var rect = new Rect(min.x, max.y, w, h);
		// Screen-space centre of the wheel: corners 0 and 2 are bottom-left and top-right, and
		// rect.y holds the top, so subtracting half the height gives the middle.
		wheelInitPos = new Vector2(rect.x + rect.width * 0.5f, rect.y - rect.height * 0.5f);

		wheelAngle = 0f;
		wheelOldAngle = 0f;
	}


	void Update()
	{
		if (!wheelDragging && !Mathf.Approximately(0f, wheelAngle))
		{
			float deltaAngle = wheelReturnSpeed * Time.deltaTime;
			// Snaps to zero when one step would overshoot.
			if (Mathf.Abs(deltaAngle) > Mathf.Abs(wheelAngle))
				wheelAngle = 0f;
			else if (wheelAngle > 0f)
				wheelAngle -= deltaAngle;
			else
				wheelAngle += deltaAngle;
		}

		steeringWheel.localEulerAngles = Vector3.back * wheelAngle;


	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Vector2 touchPos = eventData.position;

		wheelDragging = true;
		wheelOldAngle = Vector2.Angle(Vector2.up, touchPos - wheelInitPos);
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector2 touchPos = eventData.position;
		// Vector2.Angle is unsigned, from 0 to 180 off straight up, so the side of the touch sets
		// the sign. Touches within 20 pixels of the centre add nothing.
		float angle = Vector2.Angle(Vector2.up, touchPos - wheelInitPos);
		if (Vector2.Distance(touchPos, wheelInitPos) > 20f)
		{
			if (touchPos.x > wheelInitPos.x)
			{
				wheelAngle += angle - wheelOldAngle;
			}
			else
			{
				wheelAngle -= angle - wheelOldAngle;
			}
		}
		wheelAngle = Mathf.Clamp(wheelAngle, -steeringWheelAngleMax, steeringWheelAngleMax);
		wheelOldAngle = angle;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		OnDrag(eventData);
		wheelDragging = false;
	}

	public float GetSteeringWheel()
	{
		return wheelAngle;
	}
}
