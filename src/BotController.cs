/*
 * Drives a bot car built from four wheel rigidbodies. Update turns the car's state into an engine
 * value each frame. FixedUpdate then steers the front wheels, pushes them and strips sideways
 * velocity from every wheel. Collisions and the public sensor methods clear or restore canMove;
 * Update maps a cleared canMove to the value 999, which FixedUpdate reads as braking.
 * StartMovement re-enables movement two seconds later. Static cars never move and only flash an
 * alarm when the object named Player hits them, and edge triggers move the car to an opposite edge
 * marker.
 */
using UnityEngine;
using System.Collections;

public class BotController : MonoBehaviour {

	[SerializeField]
	private Rigidbody2D wFL_Rigidbody2D;
	[SerializeField]
	private Rigidbody2D wFR_Rigidbody2D;
	[SerializeField]
	private Rigidbody2D wBL_Rigidbody2D;
	[SerializeField]
	private Rigidbody2D wBR_Rigidbody2D;
	[SerializeField]
	private Transform skins;

	[SerializeField]
	private Transform headLights;
	[SerializeField]
	private Transform brakeLights;
	[SerializeField]
	private Transform alarmLights;

	[SerializeField]
	private AudioClip claxonSound;
	[SerializeField]
	private AudioClip engineSound;
	[SerializeField]
	private AudioClip impact1Sound;
	[SerializeField]
	private AudioClip impact2Sound;
	[SerializeField]
	private AudioClip alarmSound;

	[SerializeField]
	public bool isStatic;
	[SerializeField]
	public bool hasSenzor;
	[SerializeField]
	public bool followsWaypoints;


	private float engineSpeed;
	private Transform edgeTriggers;
	/// <summary>
	/// Wheel offsets are local to the car, while botCar_initialPosition is in world space and is
	/// rewritten on every edge wrap.
	/// </summary>
	private Vector3 wFL_initialPosition,
		wFR_initialPosition,
		wBL_initialPosition,
		wBR_initialPosition,
		botCar_initialPosition;
	private bool canMove,
		canUseHorn,
		canUseTailLights,
		activeAlarm;
	private AudioSource audioSource;

	public Transform waypoint;

	[SerializeField]
	private float alarmDuration = 5f;
	[SerializeField]
	public float engineSpeedMax = 10f;
	[SerializeField]
	public float steeringAngleMax = 45f;

	// Use this for initialization
	void Start () 
	{
		edgeTriggers = GameObject.Find ("EdgeTriggers").transform;
		wFL_initialPosition = wFL_Rigidbody2D.transform.localPosition;
		wFR_initialPosition = wFR_Rigidbody2D.transform.localPosition;
		wBL_initialPosition = wBL_Rigidbody2D.transform.localPosition;
		wBR_initialPosition = wBR_Rigidbody2D.transform.localPosition;
		botCar_initialPosition = gameObject.transform.position;

		audioSource = GetComponent<AudioSource> ();

		if (!isStatic) 
		{
			canMove = true;
			canUseHorn = true;
			canUseTailLights = true;
		} 
		else 
		{
			// Static cars turn off only the first direct child named Senzor, so it never reports
			// to SenzorCollisionEnter or SenzorCollisionExit.
			foreach (Transform child in this.transform) 
			{
				if(child.name == "Senzor")
				{
					child.gameObject.SetActive (false);
					break;
				}
			}
		}

		foreach (Transform child in headLights)
		{          
			child.gameObject.SetActive(false);
		}

		foreach (Transform child in brakeLights)
		{          
			child.gameObject.SetActive(false);
		}

		foreach (Transform child in alarmLights)
		{          
			child.gameObject.SetActive(false);
		}

		foreach (Transform child in skins)
		{          
			child.gameObject.SetActive(false);
		}

		// The upper bound of the int overload is exclusive, so the pick is 0 to childCount-1; with
		// no skin children, GetChild(0) throws.
		int randomSkin = Random.Range (0, skins.childCount);

		skins.GetChild (randomSkin).gameObject.SetActive (true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!GameController.instance.isGameRunning ()) 
		{
			return;
		}

		if (!isStatic) 
		{
			if (canMove) 
			{
				engineSpeed = engineSpeedMax;
			} 
			else 
			{
				// 999 is a marker rather than a force: FixedUpdate checks for it and zeroes the
				// front wheels' forward velocity instead of pushing.
				engineSpeed = 999;
			}
		} 
		else 
		{
			engineSpeed = 0f;
		}

		// Runs every frame so each wheel is pinned back to the local offset recorded in Start,
		// whatever the physics step did to it.
		ResetWheelPosition ();
	}

	void FixedUpdate()
	{
		// While the game is paused or over, the front wheels lose forward speed and every wheel
		// loses sideways speed, so the car stops in place.
		if (!GameController.instance.isGameRunning ()) 
		{
			KillVelocity (wFL_Rigidbody2D);
			KillVelocity (wFR_Rigidbody2D);
			KillLateral (wFL_Rigidbody2D);
			KillLateral (wFR_Rigidbody2D);
			KillLateral (wBL_Rigidbody2D);
			KillLateral (wBR_Rigidbody2D);
			return;
		}

		if (!isStatic) 
		{
			if (!followsWaypoints) 
			{
				// A 0.2 dead band around the recorded height; with that y at 3, a car at 3.25
				// steers to +steeringAngleMax, at 2.7 to -steeringAngleMax, and at 3.1 straight.
				if (botCar_initialPosition.y + 0.2 < this.transform.position.y) 
				{             
					wFL_Rigidbody2D.transform.localEulerAngles = new Vector3 (0f, 0f, steeringAngleMax);
					wFR_Rigidbody2D.transform.localEulerAngles = new Vector3 (0f, 0f, steeringAngleMax);
				} 
				else if (botCar_initialPosition.y - 0.2 > this.transform.position.y) 
				{
					wFL_Rigidbody2D.transform.localEulerAngles = new Vector3 (0f, 0f, -steeringAngleMax);
					wFR_Rigidbody2D.transform.localEulerAngles = new Vector3 (0f, 0f, -steeringAngleMax);
				} 
				else
				{
					wFL_Rigidbody2D.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
					wFR_Rigidbody2D.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
				}
			} 
			else 
			{
				// Atan2 of wheel minus waypoint gives the world angle of the line from the
				// waypoint to the wheel, in degrees from -180 to 180, which is then clamped and
				// applied as a local angle.
				float angle_1 = Mathf.Atan2 (wFL_Rigidbody2D.transform.position.y - waypoint.position.y,
					                 wFL_Rigidbody2D.transform.position.x - waypoint.position.x) * Mathf.Rad2Deg;

				float angle_2 = Mathf.Atan2 (wFR_Rigidbody2D.transform.position.y - waypoint.position.y,
					wFR_Rigidbody2D.transform.position.x - waypoint.position.x) * Mathf.Rad2Deg;

				// Clamps to the steering range, e.g. with max 45 an angle of 120 becomes 45 and
				// -60 becomes -45.
				if (angle_1 > steeringAngleMax) 
				{
					angle_1 = steeringAngleMax;
				} 
				else if (angle_1 < -steeringAngleMax) 
				{
					angle_1 = -steeringAngleMax;
				}

				if (angle_2 > steeringAngleMax) 
				{
					angle_2 = steeringAngleMax;
				} 
				else if (angle_2 < -steeringAngleMax) 
				{
					angle_2 = -steeringAngleMax;
				}

				wFL_Rigidbody2D.transform.localEulerAngles = new Vector3 (0f, 0f, angle_1);
				wFR_Rigidbody2D.transform.localEulerAngles = new Vector3 (0f, 0f, angle_2);
			}
		}

		// Every wheel keeps only velocity along its own up axis; because the front wheels are
		// rotated, their forward axis follows the steering angle.
		KillLateral (wFL_Rigidbody2D);
		KillLateral (wFR_Rigidbody2D);
		KillLateral (wBL_Rigidbody2D);
		KillLateral (wBR_Rigidbody2D);

		if (engineSpeed == 999) 
		{
			KillVelocity (wFL_Rigidbody2D);
			KillVelocity (wFR_Rigidbody2D);
		} 
		else if (engineSpeed != 0 && !isStatic) 
		{
			// Only the front wheels are pushed, along their steered up direction; the rear wheels
			// are dragged along by the body.
			wFL_Rigidbody2D.AddForce (wFL_Rigidbody2D.transform.up * engineSpeed);
			wFR_Rigidbody2D.AddForce (wFR_Rigidbody2D.transform.up * engineSpeed);
		}
	}

	void ResetWheelPosition()
	{
		wFL_Rigidbody2D.transform.localPosition = wFL_initialPosition;
		wFR_Rigidbody2D.transform.localPosition = wFR_initialPosition;
		wBL_Rigidbody2D.transform.localPosition = wBL_initialPosition;
		wBR_Rigidbody2D.transform.localPosition = wBR_initialPosition;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// Each side trigger maps to a fixed child index of EdgeTriggers. The recorded height is
		// reset so that height-based steering works from the new position.
		if (other.gameObject.name == "CarBotTriggerLeft") 
		{
			gameObject.transform.position = edgeTriggers.GetChild (1).position;
			botCar_initialPosition = gameObject.transform.position;
		}

		if (other.gameObject.name == "CarBotTriggerRight") 
		{
			gameObject.transform.position = edgeTriggers.GetChild (0).position;
			botCar_initialPosition = gameObject.transform.position;
		}

		if (other.gameObject.name == "CarBotTriggerTop") 
		{
			gameObject.transform.position = edgeTriggers.GetChild (3).position;
			botCar_initialPosition = gameObject.transform.position;
		}

		if (other.gameObject.name == "CarBotTriggerBottom") 
		{
			gameObject.transform.position = edgeTriggers.GetChild (2).position;
			botCar_initialPosition = gameObject.transform.position;
		}
	}
		
	void OnCollisionEnter2D(Collision2D other)
	{	
		audioSource.PlayOneShot (impact1Sound);

		// activeAlarm stays set until CrashAlarm ends, so repeated hits during an alarm start no
		// second coroutine.
		if (isStatic && other.gameObject.name == "Player" && !activeAlarm) 
		{
			activeAlarm = true;
			StartCoroutine (CrashAlarm ());
		}

		if (!isStatic) 
		{
			// Any collision stops a moving car; only OnCollisionExit2D or the sensor methods can
			// start StartMovement to restore it.
			canMove = false;	
		}
	}

	void OnCollisionExit2D(Collision2D other)
	{
		if (!isStatic) 
		{
			if (!hasSenzor && other.gameObject.name == "Player") 
			{
				// Started by name so that SenzorCollisionEnter can cancel a pending restart with
				// StopCoroutine("StartMovement").
				StartCoroutine ("StartMovement");
			}

			if (hasSenzor && other.gameObject.name == "Player") 
			{
				canMove = false;
			}
		}
	}

	public void SenzorCollisionEnter()
	{
		if (hasSenzor) 
		{
			// The horn sounds once per stop; StartMovement re-arms canUseHorn.
			if (canUseHorn) 
			{
				audioSource.PlayOneShot (claxonSound);
				canUseHorn = false;
			}

			TurnOnTailLights ();
			StopCoroutine ("StartMovement");
			canMove = false;
		}
	}

	public void SenzorCollisionExit()
	{
		if (hasSenzor) 
		{
			TurnOnTailLights ();
			StartCoroutine ("StartMovement");
		}
	}

	/// <summary>
	/// Acts as a toggle: with canUseTailLights set, it lights every brake light and clears the
	/// flag, and any later call turns them off. So a sensor enter lights them and the following
	/// exit darkens them. With no brake-light children the flag is never cleared.
	/// </summary>
	public void TurnOnTailLights()
	{
		if (canUseTailLights) 
		{
			foreach (Transform child in brakeLights) 
			{          
				child.gameObject.SetActive (true);
				canUseTailLights = false;
			}
		} 
		else if (!canUseTailLights) 
		{
			foreach (Transform child in brakeLights) 
			{          
				child.gameObject.SetActive (false);
			}
		}
	}
		
	IEnumerator StartMovement ()
	{
		// The car stays halted for two seconds before canMove, horn and tail lights are re-armed.
		yield return new WaitForSeconds (2f);
		canUseHorn = true;
		canMove = true;
		canUseTailLights = true;
	}

	IEnumerator CrashAlarm()
	{
		audioSource.PlayOneShot (alarmSound);

		bool state = true;
		// With alarmDuration 5, the lights flip at roughly 0, 0.6 … 4.8 s, about nine times. The
		// loop then forces them off whatever the last state was.
		float endTime = Time.time + alarmDuration;

		while (Time.time < endTime) 
		{          
			foreach (Transform child in alarmLights) 
			{          
				child.gameObject.SetActive (state);
			}
			state = !state;
			yield return new WaitForSeconds (0.6f);
		}

		foreach (Transform child in alarmLights) 
		{
			child.gameObject.SetActive (false);
		}

		activeAlarm = false;
	}
		
	/// <summary>
	/// Cancels sliding across the wheel so it behaves like a tyre rolling only along its current up
	/// axis.
	/// </summary>
	void KillLateral(Rigidbody2D m_Rigidbody2D)
	{
		// velocity of the wheel in its local space
		var localVel = m_Rigidbody2D.transform.InverseTransformDirection(m_Rigidbody2D.velocity);
		// remove sideways sliding
		localVel.x = 0;
		// back to world space for the rigidbody
		m_Rigidbody2D.velocity = m_Rigidbody2D.transform.TransformDirection(localVel);
	}

	/// <summary>
	/// The reverse of KillLateral: it zeroes forward and backward speed but keeps any sideways
	/// part, which is the braking step used for the 999 marker.
	/// </summary>
	void KillVelocity(Rigidbody2D m_Rigidbody2D)
	{
		// velocity of the wheel in its local space
		var localVel = m_Rigidbody2D.transform.InverseTransformDirection(m_Rigidbody2D.velocity);
		// no forward and backward movement
		localVel.y = 0;
		// back to world space for the rigidbody
		m_Rigidbody2D.velocity = m_Rigidbody2D.transform.TransformDirection(localVel);
	}
}
