/*
 * Drives a top-down car from GameController input flags. Update turns key and touch state into an
 * engine force and a steering angle, plays the engine or idle sound, and sets the lights, the
 * shadow and an arrow pointing at the current parking space. FixedUpdate applies these to four
 * wheel Rigidbody2D bodies: it steers and pushes only wFL and wFR, and cancels sideways slip on
 * all four. LateUpdate checks whether the car sits stopped and aligned in the active space, steps
 * through the ParkingSpaces children, and then hands over to a raycast finish check. Collisions
 * with bots or "Crash" objects cost life through GameController.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField] private Rigidbody2D wFL_Rigidbody2D;
    [SerializeField] private Rigidbody2D wFR_Rigidbody2D;
    [SerializeField] private Rigidbody2D wBL_Rigidbody2D;
    [SerializeField] private Rigidbody2D wBR_Rigidbody2D;
    [SerializeField] public Transform pointingArrow;

    [SerializeField] private Transform headLights;
    [SerializeField] private Transform brakeLights;
    [SerializeField] private Transform tailLights;
    [SerializeField] private Transform shadow;
    [SerializeField] private GameObject sparks;

    [SerializeField] private float engineSpeedMax = 10.0f;
    [SerializeField] private float steeringAngleMax = 45f;

    [SerializeField] private FadingSound engineSound;
    [SerializeField] private FadingSound idleSound;
    [SerializeField] private AudioClip impactSound;

    /// <summary>
    /// Force along each steered body's up axis in FixedUpdate; the value 999 is a marker meaning
    /// brake, not a force.
    /// </summary>
    private float engineSpeed;
    private float steeringAngle;
    /// <summary>
    /// Frames left to show brake lights; set to 40 on braking or on switching into reverse, and
    /// counted down once per Update.
    /// </summary>
    private int dirChanged;
    private bool dirBackward = false;
    private bool headLightsOn;
    private bool brakeLightsOn;
    private bool tailLightsOn;
    /// <summary>
    /// Offset length, plus an extra angle in degrees added to the car's rotation, so the shadow
    /// keeps a fixed world-side offset as the car turns.
    /// </summary>
    private float shadowDistance = 0.08f;
    private float shadowAngle = 30.0f;
    /// <summary>
    /// Local positions captured in Start that ResetWheelPosition restores every frame.
    /// </summary>
    private Vector3 wFL_initialPosition;
    private Vector3 wFR_initialPosition;
    private Vector3 wBL_initialPosition;
    private Vector3 wBR_initialPosition;
    private Transform parkingSpaces;
    private Transform currentParking;
    /// <summary>
    /// Index of the active child of ParkingSpaces; only that child is kept enabled.
    /// </summary>
    private int currentParkingNr;
    /// <summary>
    /// Once true, LateUpdate stops the parking checks and looks for the finish line instead.
    /// </summary>
    private bool finishParking;
    private LayerMask finishLineLayer;
    private AudioSource audioSource;
    /// <summary>
    /// accOn and idleOn keep the engine and idle sounds from restarting every frame; each branch
    /// that starts one sound clears the other flag.
    /// </summary>
    private bool accOn;
    private bool idleOn;

    private Vector3 dir;

    // Start is called before the first frame update
    private void Start()
    {
        audioSource = GetComponent<AudioSource>();

        // Requires an object named ParkingSpaces in the scene; its children are the parking
        // targets, in order.
        parkingSpaces = GameObject.Find("ParkingSpaces").transform;

        wFL_initialPosition = wFL_Rigidbody2D.transform.localPosition;
        wFR_initialPosition = wFR_Rigidbody2D.transform.localPosition;
        wBL_initialPosition = wBL_Rigidbody2D.transform.localPosition;
        wBR_initialPosition = wBR_Rigidbody2D.transform.localPosition;

        // Lights start off to match the false defaults of the light flags, which the Turn methods
        // compare against.
        foreach (Transform light in headLights)
        {
            light.gameObject.SetActive(false);
        }
        foreach (Transform light in tailLights)
        {
            light.gameObject.SetActive(false);
        }
        foreach (Transform light in brakeLights)
        {
            light.gameObject.SetActive(false);
        }
        finishLineLayer = LayerMask.GetMask("FinishLine");
        finishParking = false;
        currentParkingNr = 0;

        SetParkingSpaces();
    }

    // Update is called once per frame
    private void Update()
    {
        // Input is ignored until the game runs; the arrow and shadow also stay unchanged then.
        if (!GameController.instance.isGameRunning())
        {
            return;
        }
        // Space wins over the arrow keys: the 999 marker makes FixedUpdate brake instead of
        // pushing, and brake lights show for the next 40 frames.
        if (GameController.instance.isSpacePress)
        {
            engineSpeed = 999.0f; //On full stop
            dirChanged = 40; //Turn on brake lights
        }
        else if (GameController.instance.isUpPress)
        {
            engineSpeed = engineSpeedMax;
            TurnTailLights(false);
            dirBackward = false;
            if (!accOn)
            {
                accOn = true;
                idleOn = false;
                idleSound.Stop();
                engineSound.Play();
            }
        }
        else if (GameController.instance.isDownPress)
        {
            // Reverse pushes at half the forward force, e.g. -5 with the default max of 10. The
            // 40-frame brake light shows only when a reverse run starts, because dirBackward stays
            // true while Down is held.
            engineSpeed = -engineSpeedMax * 0.5f;
            // Tail lights will not light while brake lights are on, but this call repeats each
            // frame, so they come on once the 40-frame brake count runs out.
            TurnTailLights(true);
            if (!dirBackward)
            {
                dirBackward = true;
                dirChanged = 40;
            }
        }
        else
        {
            // With no key, no force is added and the idle sound replaces the engine sound, once
            // per switch.
            engineSpeed = 0;
            dirBackward = false;
            if (!idleOn)
            {
                idleOn = true;
                accOn = false;
                engineSound.Stop();
                idleSound.Play();
            }
        }

        // TurnBrakeLights(true) also switches the tail lights off, so brake lights take
        // precedence.
        if (dirChanged > 0)
        {
            dirChanged--;
            TurnBrakeLights(true);
        }
        else
        {
            TurnBrakeLights(false);
        }

        if (!GameController.instance.isLeftPress && !GameController.instance.isRightPress)
        {
            // Eases steering back toward straight: Lerp with t = deltaTime*2 closes about 3.3% of
            // the gap per frame at 60 fps. On desktop with no key the else branch below repeats
            // this, so the return is applied twice per frame.
            steeringAngle = Mathf.Lerp(steeringAngle, 0, Time.deltaTime * 2.0f);
        }

        if (TELSANIA.VB_Controller.isMobile())
        {
            // With the touch controller present, its wheel angle sets the steering directly, sign
            // flipped and scaled by steeringAngleMax. A held left or right key then overrides it
            // with full lock.
            if (TELSANIA.TouchController.instance)
            {
                steeringAngle = TELSANIA.TouchController.instance.GetSteeringWheelAngle() * (-steeringAngleMax);
            }
            else
            {
                if (!GameController.instance.isLeftPress && !GameController.instance.isRightPress)
                {
                    steeringAngle = 0;
                }
            }
            if (GameController.instance.isLeftPress)
            {
                steeringAngle = steeringAngleMax;
            }
            else if (GameController.instance.isRightPress)
            {
                steeringAngle = -steeringAngleMax;
            }
        }
        else
        {
            // Desktop steering eases toward full lock; e.g. from 0 toward 45 it reaches 1.5
            // degrees after one 60 fps frame (45 * 2/60).
            if (GameController.instance.isLeftPress)
            {
                steeringAngle = Mathf.Lerp(steeringAngle, steeringAngleMax, Time.deltaTime * 2.0f);
            }
            else if (GameController.instance.isRightPress)
            {
                steeringAngle = Mathf.Lerp(steeringAngle, -steeringAngleMax, Time.deltaTime * 2.0f);
            }
            else
            {
                steeringAngle = Mathf.Lerp(steeringAngle, 0, Time.deltaTime * 2.0f);
            }
        }

        // Pins the wheel bodies back to their Start offsets each frame, so forces on them cannot
        // move them relative to the car.
        ResetWheelPosition();
        UpdateShadow();

        //Update Pointing Arrow
        dir = currentParking.position - pointingArrow.position;
        // Atan2 gives the angle from the +x axis, and subtracting 90 turns the arrow's up axis
        // toward the target; e.g. a space straight above gives 90 - 90 = 0 rotation.
        pointingArrow.rotation = Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90, Vector3.forward);
    }

    private void FixedUpdate()
    {
        // The sound flags reset along with the sounds, so Update starts the right sound afresh if
        // play resumes.
        if (GameController.instance.isGameEnded())
        {
            idleOn = false;
            accOn = false;
            idleSound.Stop();
            engineSound.Stop();
        }
        if (!GameController.instance.isGameRunning())
        {
            // While the game is not running, forward speed of the two steered bodies is zeroed,
            // along with sideways speed of all four, so the car halts without gradual braking.
            KillVelocity(wFL_Rigidbody2D, false);
            KillVelocity(wFR_Rigidbody2D, false);
            KillLateral(wFL_Rigidbody2D);
            KillLateral(wFR_Rigidbody2D);
            KillLateral(wBL_Rigidbody2D);
            KillLateral(wBR_Rigidbody2D);
            return;
        }

        // Only wFL and wFR turn with the steering. Setting the angle before KillLateral means
        // sideways slip is measured against the new wheel direction.
        wFL_Rigidbody2D.transform.localEulerAngles = new Vector3(0, 0, steeringAngle);
        wFR_Rigidbody2D.transform.localEulerAngles = new Vector3(0, 0, steeringAngle);
        KillLateral(wFL_Rigidbody2D);
        KillLateral(wFR_Rigidbody2D);
        KillLateral(wBL_Rigidbody2D);
        KillLateral(wBR_Rigidbody2D);

        // The exact float compare works because 999 is only ever assigned, never computed.
        if (engineSpeed == 999.0f)
        {
            KillVelocity(wFL_Rigidbody2D, true);
            KillVelocity(wFR_Rigidbody2D, true);
        }
        else
        if (engineSpeed != 0)
        {
            // Force goes along each steered body's up axis, so it follows the steering angle.
            wFL_Rigidbody2D.AddForce(wFL_Rigidbody2D.transform.up * engineSpeed);
            wFR_Rigidbody2D.AddForce(wFR_Rigidbody2D.transform.up * engineSpeed);
        }

    }

    private void LateUpdate()
    {
        if (!GameController.instance.isGameRunning())
        {
            return;
        }
        // Exactly one of the two checks runs per frame, chosen by finishParking.
        if (finishParking)
        {
            CheckFinish();
        }
        else
        {
            CheckParking();
        }
    }

    private void ResetWheelPosition()
    {
        wFL_Rigidbody2D.transform.localPosition = wFL_initialPosition;
        wFR_Rigidbody2D.transform.localPosition = wFR_initialPosition;
        wBL_Rigidbody2D.transform.localPosition = wBL_initialPosition;
        wBR_Rigidbody2D.transform.localPosition = wBR_initialPosition;
    }

    /// <summary>
    /// Converts the velocity into the body's local frame, zeroes the sideways x part and converts
    /// back, leaving only motion along the body's up axis.
    /// </summary>
    private void KillLateral(Rigidbody2D m_Rigidbody2D)
    {
        Vector3 localVelocity = m_Rigidbody2D.transform.InverseTransformDirection(m_Rigidbody2D.velocity);
        localVelocity.x = 0;
        m_Rigidbody2D.velocity = m_Rigidbody2D.transform.TransformDirection(localVelocity);
    }

    /// <summary>
    /// With m_brake, the forward part shrinks by 1/1.05 each physics step (10 becomes about 9.52,
    /// and about half remains after 14 steps). Without it, the forward part is set to zero at once.
    /// Sideways speed is kept either way.
    /// </summary>
    private void KillVelocity(Rigidbody2D m_Rigidbody2D, bool m_brake)
    {
        Vector3 localVelocity = m_Rigidbody2D.transform.InverseTransformDirection(m_Rigidbody2D.velocity);
        localVelocity.y = m_brake ? localVelocity.y / 1.05f : 0;
        m_Rigidbody2D.velocity = m_Rigidbody2D.transform.TransformDirection(localVelocity);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // A collider named Senzor is expected under a BotController, which is told when the player
        // enters or leaves it.
        if (other.name == "Senzor")
        {
            other.GetComponentInParent<BotController>().SenzorCollisionEnter();
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "Senzor")
        {
            other.GetComponentInParent<BotController>().SenzorCollisionExit();
        }
    }

    public void OnCollisionEnter2D(Collision2D other)
    {
        // Sparks and damage come from objects named Crash, or tagged Bot except a bot's Senzor
        // collider.
        if (other.gameObject.name == "Crash" || (other.gameObject.tag == "Bot" && other.gameObject.name != "Senzor"))
        {
            Instantiate(sparks, other.contacts[0].point, transform.rotation);
            audioSource.PlayOneShot(impactSound);

            float impactForce = other.relativeVelocity.magnitude;
            // Impact speed is capped at 5, so one hit costs at most half of playerLifeMax.
            if (impactForce > 5.0f)
            {
                impactForce = 5.0f;
            }
            // With playerLifeMax 100 and impact 3: 100 - round(3*50/5) = 70.
            int lifeLeft = GameController.instance.playerLife - Mathf.RoundToInt(impactForce * (GameController.instance.playerLifeMax / 2) / 5.0f);
            // Life is floored at zero, and GameOver is called before the new value is stored and
            // the interface refreshed.
            if (lifeLeft <= 0)
            {
                lifeLeft = 0;
                GameController.instance.GameOver();
            }
            GameController.instance.playerLife = lifeLeft;
            GameController.instance.UpdateInterface();
        }
    }

    private void SetParkingSpaces()
    {
        // Disables every space, then enables only the one at currentParkingNr, which becomes the
        // arrow's target.
        foreach (Transform parking in parkingSpaces)
        {
            parking.gameObject.SetActive(false);
        }
        parkingSpaces.GetChild(currentParkingNr).gameObject.SetActive(true);
        currentParking = parkingSpaces.GetChild(currentParkingNr);
    }

    private void CheckParking()
    {
        // The car centre must be within 0.2 of the space, and its right axis nearly parallel to
        // the space's up axis: a dot product times 100 above 99 means an angle under about 8
        // degrees.
        if (Vector3.Distance(transform.position, currentParking.position) < 0.2 && (Vector3.Dot(transform.right, currentParking.up) * 100) > 99)
        {
            // Only the wFR body's speed decides that the car has stopped; it must be under 0.01.
            if (wFR_Rigidbody2D.velocity.magnitude < 0.01)
            {
                currentParking.gameObject.SetActive(false);
                // With four children, parking in index 2 makes the index 3, which equals
                // childCount-1. Child 3 then stays enabled as the arrow target while the finish
                // check takes over.
                currentParkingNr++;
                SetParkingSpaces();
                if (currentParkingNr >= parkingSpaces.childCount - 1)
                {
                    finishParking = true;
                }
            }
        }
    }

    private void CheckFinish()
    {
        // Casts 0.25 units ahead along the car's up axis and counts only colliders on the
        // FinishLine layer.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up, 0.25f, finishLineLayer);
        if (hit.collider != null)
        {
            GameController.instance.LevelPass();
        }
    }

    private void UpdateShadow()
    {
        // At rotation 0 the offset is x = 0.08*sin30 = 0.04 and y = 0.08*cos30 ≈ 0.069, and it
        // turns with the car.
        shadow.localPosition = new Vector2(shadowDistance * Mathf.Sin((transform.eulerAngles.z + shadowAngle) * Mathf.Deg2Rad), shadowDistance * Mathf.Cos((transform.eulerAngles.z + shadowAngle) * Mathf.Deg2Rad));
    }

    void TurnHeadLights(bool val)
    {
        // Each Turn method touches the light objects only when the stored state actually changes.
        bool turn = false;
        if (val)
        {
            if (!headLightsOn)
            {
                headLightsOn = true;
                turn = true;
            }
        }
        else
        {
            if (headLightsOn)
            {
                headLightsOn = false;
                turn = true;
            }
        }

        if (turn)
        {
            foreach (Transform light in headLights)
            {
                light.gameObject.SetActive(headLightsOn);
            }
        }
    }

    void TurnTailLights(bool val)
    {
        bool turn = false;
        if (val)
        {
            // Tail lights refuse to switch on while brake lights are on.
            if (!tailLightsOn && !brakeLightsOn)
            {
                tailLightsOn = true;
                turn = true;
            }
        }
        else
        {
            if (tailLightsOn)
            {
                tailLightsOn = false;
                turn = true;
            }
        }

        if (turn)
        {
            foreach (Transform light in tailLights)
            {
                light.gameObject.SetActive(tailLightsOn);
            }
        }
    }

    void TurnBrakeLights(bool val)
    {
        bool turn = false;
        if (val)
        {
            if (!brakeLightsOn)
            {
                brakeLightsOn = true;
                turn = true;
            }
            // Runs on every brake-on frame, not just on the change, so tail lights stay off while
            // braking.
            TurnTailLights(false);
        }
        else
        {
            if (brakeLightsOn)
            {
                brakeLightsOn = false;
                turn = true;
            }
        }

        if (turn)
        {
            foreach (Transform light in brakeLights)
            {
                light.gameObject.SetActive(brakeLightsOn);
            }
        }
    }
}
