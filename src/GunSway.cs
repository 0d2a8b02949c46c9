/*
 * Moves and tilts a held gun every frame to add walking bob, look sway, a dip on landing and a
 * pitch while airborne. Update first runs Bob once per axis on this object's local position. Sway
 * then works on the separate gunObject's local position and rotation, reading PlayerMovement's
 * grounded, onBouncy and onSticky flags. Landing is a staged sequence kept in justJumped,
 * justLanded, gunInDefaultPosition and hasGunSwayedBack: dip down, rise back, straighten, then
 * ResetGunSwayValues rearms it. The airborne pitch compares the grandparent's height with its last
 * sample and drives FilterController.swayDownShake while falling.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class GunSway : MonoBehaviour
{
    /// <summary>
    /// Last sampled local position of the grandparent transform; Sway compares its y with the
    /// current one to tell rising from falling.
    /// </summary>
    private Vector3 previousPosition;

    /// <summary>
    /// Radians per second that the bob phase advances; at 0.1 one full cycle of 2π takes about 63
    /// seconds.
    /// </summary>
    public float horizontalBobbingSpeed = 0.1f;

    public float horizontalBobbingAmount = 0.05f;
    /// <summary>
    /// Phase of the horizontal bob in radians; Bob keeps it within 0 to 2π and resets it to 0 when
    /// there is no input.
    /// </summary>
    [Header("Bob")]
    private float horizontalTimer;
    /// <summary>
    /// Midpoints are the local coordinates this object rests at on each axis; Bob adds the scaled
    /// wave offset to them.
    /// </summary>
    public float horizontalMidpoint;
    private float verticalTimer;

    public float verticalBobAmount;
    public float verticalMidpoint;

    /// <summary>
    /// Read by Bob as input magnitudes and by HorizontalSway as pitch and yaw angles in degrees;
    /// Bob zeroes both when its movement condition fails.
    /// </summary>
    public float horizontal;
    public float vertical;

    [Header("Sway")]
    public GameObject gunObject;
    [Space(10)]
    public float jumpSwayUpRotation = 3f;
    public float jumpSwayDownRotation = 3f;
    public float jumpSwayUpSpeed = 0.1f;
    public float jumpSwayDownSpeed = 0.1f;
    /// <summary>
    /// swayUpCurve is sampled once at airSwayUpLerpTime to give the rising tilt's duration, while
    /// swayDownCurve reshapes the falling tilt's lerp fraction.
    /// </summary>
    [SerializeField] private AnimationCurve swayUpCurve;
    [SerializeField] private AnimationCurve swayDownCurve;
    /// <summary>
    /// Fraction of the falling tilt after which swayDownShake is set; at 0.4 with jumpSwayDownSpeed
    /// 0.1 that is a timer of 0.08, so 0.8 seconds of falling.
    /// </summary>
    [Range(0.1f, 1f)] public float gunSwayDownShake = 0.4f;
    private float mouseX;
    private float mouseY;
    [Space(10)]
    public float yOffSetSpeed = 0.5f;
    private float defaultYPos;
    /// <summary>
    /// Depth of the landing dip below defaultYPos, copied on each grounded frame from
    /// bounceyPosOffset or normalPosOffset depending on onBouncy.
    /// </summary>
    private float yPosOffset = 0.0525f;
    public float bounceyPosOffset = 0.0525f;
    public float normalPosOffset = 0.0525f;
    public float bounceyToDefaulPosSpeed = 2f;
    public float normalToDefaulPosSpeed = 2f;
    public float resetRotationSpeed = 1f;
    /// <summary>
    /// Each timer grows by deltaTime times a speed and is turned into a 0 to 1 fraction by
    /// ClampLerpTimer; ResetGunSwayValues zeroes all five.
    /// </summary>
    private float offSetCurrentLerpTimer;
    private float resetPosCurrentLerpTimer;
    private float airSwayUpCurrentLerpTimer;
    private float airSwayDownCurrentLerpTimer;
    private float resetRotCurrentLerpTimer;
    [Space(10)]
    public float horizontalSwaySpeed = 2f;
    /// <summary>
    /// Speed of the rise back to defaultYPos, chosen together with yPosOffset on each grounded
    /// frame.
    /// </summary>
    private float toDefaultPosSpeed = 2f;

    /// <summary>
    /// Durations the timers are clamped to; dividing by them gives fractions from 0 to 1.
    /// </summary>
    private float groundSwaylerpTime = 0.2f;
    private float resetPosLerpTime = 0.2f;
    private float airSwayUpLerpTime = 0.2f;
    private float airSwayDownLerpTime = 0.2f;
    private float resetRotLerpTime = 0.2f;

    private PlayerMovement playerMovement;
    private FilterController filterController;

    //private
    private bool justJumped;
    /// <summary>
    /// justJumped is set on any airborne frame and justLanded on any grounded frame; neither clears
    /// until ResetGunSwayValues, so the landing block runs once both have been seen, in either
    /// order.
    /// </summary>
    private bool justLanded;
    /// <summary>
    /// True when no landing sequence is midway; it gates the airborne tilt, and the first time the
    /// rise back completes it is flipped false so the following frames straighten the rotation.
    /// </summary>
    private bool hasGunSwayedBack;
    /// <summary>
    /// Cleared on every grounded frame and set again only by ResetGunSwayValues; the rise back to
    /// defaultYPos runs only while it is false.
    /// </summary>
    private bool gunInDefaultPosition = true;

    private void Start()
    {
        playerMovement = GetComponentInParent<PlayerMovement>();
        filterController = GetComponentInParent<FilterController>();

        // Rest height of the gun, captured before any dip so that landing can return to it.
        defaultYPos = gunObject.transform.localPosition.y;
        // Seeds the height sample so the first airborne frame has something to compare against.
        previousPosition = transform.parent.parent.localPosition;

        // Starts in the rearmed state, with hasGunSwayedBack true so the airborne tilt is active.
        ResetGunSwayValues();
    }


    private void Update()
    {
        // Each axis has its own timer, amount and midpoint; both run at the horizontal bobbing speed.
        Bob(ref horizontalTimer, horizontalBobbingSpeed, horizontalBobbingAmount, horizontalMidpoint, true);
        Bob(ref verticalTimer, horizontalBobbingSpeed, verticalBobAmount, verticalMidpoint, false);

        Sway();
    }

    private void Sway()
    {
        // Look sway runs first, so the later rotation lerps start from the rotation it has just
        // produced.
        HorizontalSway();

        if (playerMovement.grounded)
        {
            if (playerMovement.onBouncy)
            {
                toDefaultPosSpeed = bounceyToDefaulPosSpeed;
                yPosOffset = bounceyPosOffset;
            }
            else
            {
                toDefaultPosSpeed = normalToDefaulPosSpeed;
                yPosOffset = normalPosOffset;
            }

            justLanded = true;
            gunInDefaultPosition = false;

            filterController.swayDownShake = false;
        }

        if (!playerMovement.grounded)
            justJumped = true;


        if (justLanded && justJumped)
        {
            // With yOffSetSpeed 0.5 the timer gains 0.5 per second, so t reaches 1 at a timer of
            // 0.2, 0.4 seconds in.
            offSetCurrentLerpTimer += Time.deltaTime * yOffSetSpeed;

            float t = ClampLerpTimer(offSetCurrentLerpTimer, groundSwaylerpTime);

            Vector3 endValue = new Vector3(gunObject.transform.localPosition.x,
                defaultYPos - yPosOffset, gunObject.transform.localPosition.z);

            gunObject.transform.localPosition =
                Vector3.Lerp(gunObject.transform.localPosition, endValue, t);

            // t is a 0 to 1 fraction tested against 0.2, so the rise back begins once t reaches
            // 0.2 (a timer of 0.04, 0.08 seconds at speed 0.5), while the dip lerp keeps running
            // in the same frames.
            if (t >= groundSwaylerpTime && !gunInDefaultPosition)
            {
                resetPosCurrentLerpTimer += Time.deltaTime * toDefaultPosSpeed;
                float p = ClampLerpTimer(resetPosCurrentLerpTimer, resetPosLerpTime);

                Vector3 defaultPosition = new Vector3(gunObject.transform.localPosition.x,
                    defaultYPos, gunObject.transform.localPosition.z);

                gunObject.transform.localPosition =
                    Vector3.Lerp(gunObject.transform.localPosition,
                        defaultPosition, p);

                // The first completion finds hasGunSwayedBack still true from the last reset and
                // only clears it; on the frames after that, ResetLandingSway straightens the
                // rotation until it calls ResetGunSwayValues.
                if (p >= 1f)
                {
                    if (!hasGunSwayedBack)
                    {
                        ResetLandingSway();
                    }
                    else
                    {
                        hasGunSwayedBack = false;
                    }
                }
            }
        }

        if (hasGunSwayedBack)
        {
            if (!playerMovement.grounded)
            {
                if (!playerMovement.onSticky)
                {
                    // Rising compared with the last airborne sample; the falling timer restarts so
                    // that a later descent begins its tilt from zero.
                    if (transform.parent.parent.localPosition.y > previousPosition.y)
                    {
                        airSwayDownCurrentLerpTimer = 0f;

                        airSwayUpCurrentLerpTimer += Time.deltaTime * jumpSwayUpSpeed;
                        // The rising duration is the curve's value at 0.2, so the curve sets how
                        // quickly the upward tilt completes.
                        float p = ClampLerpTimer(airSwayUpCurrentLerpTimer,
                            swayUpCurve.Evaluate(airSwayUpLerpTime));

                        Quaternion endRotation = Quaternion.Euler(-jumpSwayUpRotation, 0, 0);
                        gunObject.transform.localRotation =
                            Quaternion.Lerp(gunObject.transform.localRotation, endRotation, p);
                    }
                }

                if (!playerMovement.onSticky)
                {
                    if (transform.parent.parent.localPosition.y < previousPosition.y)
                    {
                        airSwayUpCurrentLerpTimer = 0f;

                        airSwayDownCurrentLerpTimer += Time.deltaTime * jumpSwayDownSpeed;
                        float p = ClampLerpTimer(airSwayDownCurrentLerpTimer, airSwayDownLerpTime);

                        Quaternion endRotation = Quaternion.Euler(-jumpSwayDownRotation, 0, 0);
                        // The falling fraction goes through swayDownCurve before lerping, so the
                        // curve shapes the easing of the tilt.
                        gunObject.transform.localRotation =
                            Quaternion.Lerp(gunObject.transform.localRotation, endRotation,
                                swayDownCurve.Evaluate(p));

                        // Cleared again below the threshold, so the filter's flag follows the
                        // fraction on every falling frame.
                        if (p >= gunSwayDownShake)
                            filterController.swayDownShake = true;
                        else
                            filterController.swayDownShake = false;
                    }
                }

                // Sampled only while airborne and rearmed, so the first airborne frame compares
                // against the last airborne sample or the value from Start.
                previousPosition = transform.parent.parent.localPosition;
            }
        }
    }

    /// <summary>
    /// Turns an elapsed timer into a fraction of the duration capped at 1: 0.1 of 0.2 gives 0.5,
    /// and 0.3 gives 1. The duration must be non-zero.
    /// </summary>
    private float ClampLerpTimer(float currentLerpTimer, float lerpTimeDuration)
    {
        //clamp it so it won't go past the duration
        if (currentLerpTimer > lerpTimeDuration)
        {
            currentLerpTimer = lerpTimeDuration;
        }

        //put in frame for easy linear interploation
        return currentLerpTimer / lerpTimeDuration;
    }

    /// <summary>
    /// Advances the straightening of the gun's rotation by one frame; until it completes,
    /// hasGunSwayedBack stays false so Sway calls it again next frame, and on completion everything
    /// is rearmed.
    /// </summary>
    private void ResetLandingSway()
    {
        resetRotCurrentLerpTimer += Time.deltaTime * resetRotationSpeed;
        float p = ClampLerpTimer(resetRotCurrentLerpTimer, resetRotLerpTime);

        Quaternion endRotation = Quaternion.Euler(0, 0, 0);
        gunObject.transform.localRotation =
            Quaternion.Lerp(gunObject.transform.localRotation,
                endRotation, p);

        // The falling shake is cleared while the landing sequence finishes.
        filterController.swayDownShake = false;

        if (p >= 1f)
            ResetGunSwayValues();
        else
        {
            hasGunSwayedBack = false;
        }
    }

    /// <summary>
    /// Returns to the idle state: airborne tilt enabled, landing flags cleared and all five lerp
    /// timers at zero.
    /// </summary>
    private void ResetGunSwayValues()
    {
        hasGunSwayedBack = true;
        gunInDefaultPosition = true;
        justLanded = false;
        justJumped = false;

        airSwayUpCurrentLerpTimer = 0;
        airSwayDownCurrentLerpTimer = 0;

        offSetCurrentLerpTimer = 0;
        resetPosCurrentLerpTimer = 0;
        resetRotCurrentLerpTimer = 0;
    }

    /// <summary>
    /// Eases the gun's rotation toward pitch vertical and yaw horizontal in degrees; the fraction
    /// horizontalSwaySpeed times deltaTime, about 0.033 at speed 2 and 60 fps, closes a fixed share
    /// of the gap each frame.
    /// </summary>
    private void HorizontalSway()
    {
        Quaternion endRotation = Quaternion.Euler(vertical, horizontal, 0);
        gunObject.transform.localRotation =
            Quaternion.Lerp(gunObject.transform.localRotation,
                endRotation, horizontalSwaySpeed * Time.deltaTime);
    }


    /// <summary>
    /// Moves this object's local position on one axis along a sine wave while the player moves; the
    /// timer is passed by ref so each axis keeps its own phase across frames.
    /// </summary>
    private void Bob(ref float timer, float bobbingSpeed, float bobbingAmount, float midpoint, bool horiz)
    {
        float waveSlice = 0.0f;

        Vector3 newPosition = transform.localPosition;
        Vector3 lastPosition = transform.localPosition;

        // While time is paused or the player is on bouncy ground, the position is left as it is.
        if (Time.timeScale != 0 && !playerMovement.onBouncy)
        {
            // && binds tighter than ||, so this holds when grounded off sticky, or when airborne
            // on sticky with either both inputs non-zero or a LEFT or RIGHT hit with vertical
            // input only.
            if (playerMovement.grounded && !playerMovement.onSticky ||
                ((playerMovement.hitDirection == PlayerMovement.HitDirection.LEFT ||
                  playerMovement.hitDirection == PlayerMovement.HitDirection.RIGHT) &&
                 (vertical != 0.0f && horizontal == 0.0f) || vertical != 0.0f && horizontal != 0.0f) &&
                (!playerMovement.grounded && playerMovement.onSticky))
            {
                // No input restarts the phase at 0, so the next movement begins from the midpoint.
                if (Mathf.Abs(horizontal) == 0 && Mathf.Abs(vertical) == 0)
                {
                    timer = 0.0f;
                }
                else
                {
                    // The sample uses the phase from before this frame's step, so the first moving
                    // frame gives sin(0) = 0 and lands on the midpoint.
                    waveSlice = Mathf.Sin(timer);

                    timer += bobbingSpeed * Time.deltaTime;
                    if (timer > Mathf.PI * 2)
                    {
                        timer -= (Mathf.PI * 2);
                    }
                }

                if (waveSlice != 0)
                {
                    float translateChange = waveSlice * bobbingAmount;

                    // add move damping, horizontal bobbing change amount to moving
                    float totalAxes = Mathf.Abs(horizontal) + Mathf.Abs(vertical);

                    totalAxes =
                        Mathf.Clamp(totalAxes, 0.0f,
                            1.0f); // some people move axis to 1.2 (never seems to emceed 1.0 in normal games)

                    // With waveSlice 0.5, amount 0.05 and inputs 0.3 and 0.4, the summed 0.7
                    // scales 0.025 down to 0.0175 past the midpoint.
                    translateChange = totalAxes * translateChange;

                    if (horiz)
                        newPosition.x = midpoint + translateChange;
                    else
                        newPosition.y = midpoint + translateChange;
                }
                else
                {
                    // A zero sample snaps the axis to its midpoint.
                    if (horiz)
                        newPosition.x = midpoint;
                    else
                        newPosition.y = midpoint;
                }

                transform.localPosition = newPosition;
                lastPosition = transform.localPosition;
            }
            else
            {
                // if not moving/jumping , reset the axis back to zero
                waveSlice = 0;
                // Zeroing the shared inputs also sends HorizontalSway's target rotation back to
                // level.
                horizontal = 0;
                vertical = 0;
                // lastPosition still holds the value read on entry, so the position is unchanged
                // here.
                transform.localPosition = lastPosition;
            }
        }
    }
}
