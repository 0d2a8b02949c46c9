/*
 * Turns look input into camera pitch and yaw, and rolls the camera toward a wall while the player
 * is on a sticky surface. SetRotation and OffsetYRotation feed xRotation and yRotation; LateUpdate
 * either smooths toward them as targets or adds them as per-frame deltas and clears them,
 * depending on the LookSmoothing preference applied through UpdateMouseSmoothing. Only pitch and
 * roll are written to this object's local rotation. Nothing runs while time is paused or before
 * FilterController reports startUpComplete. Roll eases to plus or minus zTiltRotation over
 * lerpTime on a LEFT or RIGHT hit and eases back to zero off sticky, ending in OffWall.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    /// <summary>
    /// With smoothing on these are target yaw and pitch in degrees; with it off they hold the input
    /// gathered since the last LateUpdate, which adds it to the current angles and clears it.
    /// </summary>
    [HideInInspector]
    public float yRotation;
    [HideInInspector]
    public float xRotation;

    /// <summary>
    /// Angles actually reached; pitch and roll are written to this object's rotation, while
    /// currentYRotation is not applied in this class.
    /// </summary>
    [HideInInspector]
    public float currentYRotation;
    [HideInInspector]
    public float currentXRotation;
    [HideInInspector]
    public float currentZRotation;
    
    [Header("On Sticky Rotation")]
    [Tooltip("The lower the lerpTime the faster it'll lerp")]
    public float lerpTime = 0.2f;
    
    /// <summary>
    /// Smooth time in seconds given to SmoothDampAngle, roughly how long the current angle takes to
    /// catch its target.
    /// </summary>
    private float lookSmoothDamp = 0.04f;
    /// <summary>
    /// Each current angle before the latest step, used to restore it when SmoothDampAngle yields
    /// NaN.
    /// </summary>
    private float beforey;
    private float beforex;
    
    private float yRotationVelocity;
    private float xRotationVelocity;

    /// <summary>
    /// Roll in degrees reached against a wall: minus for LEFT, plus for RIGHT.
    /// </summary>
    private float zTiltRotation = 10f;

    private FilterController filterController;
   

    private float currentRightTiltLerpTimer;
    private float currentLeftTiltLerpTimer;
    private float currentUnTiltLerpTimer;

    [HideInInspector] 
    public bool hasTilted = false;
    
    private PlayerMovement playerMovement;
    
    /// <summary>
    /// Set once a left or right tilt has run to completion; while either is set, leaving sticky
    /// lets the untilt timer build up instead of being zeroed each frame.
    /// </summary>
    private bool leftTiltLerp;
    private bool rightTiltLerp;

    [HideInInspector] 
    public bool isOffWall = true;
    
    /// <summary>
    /// Starts true, so the first UpdateMouseSmoothing call in Awake zeroes the targets if the
    /// preference is off.
    /// </summary>
    private bool mouseSmoothingEnabled = true;

    private void Awake()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        playerMovement = transform.parent.gameObject.GetComponent<PlayerMovement>();
        UpdateMouseSmoothing();
        // Seeds yaw into whichever fields the active mode reads, taken from the Transform found by
        // GetComponentInParent, whose search starts at this object.
        if (mouseSmoothingEnabled)
        {
            yRotation = gameObject.GetComponentInParent<Transform>().rotation.eulerAngles.y;
            currentYRotation = yRotation;
        }
        else
        {
            currentYRotation = gameObject.GetComponentInParent<Transform>().rotation.eulerAngles.y;
        }
        currentZRotation = 0;
        
        filterController = GetComponent<FilterController>();
    }
    
    public void UpdateMouseSmoothing()
    {
        bool mouseSmoothing = Preferences.GetBool(Preferences.Preference.LookSmoothing, true);
        
        // Switching off turns the fields into deltas, so they start empty; switching on makes the
        // current angles the targets, so the view does not jump.
        if (mouseSmoothingEnabled && !mouseSmoothing)
        {
            xRotation = 0;
            yRotation = 0;
        }
        else if (!mouseSmoothingEnabled && mouseSmoothing)
        {
            xRotation = currentXRotation;
            yRotation = currentYRotation;
        }
            

        mouseSmoothingEnabled = mouseSmoothing;
    }


    /// <summary>
    /// Turns yaw by the magnitude of value, decreasing it unless flip is set: value -30 lowers yaw
    /// by 30, and with flip raises it by 30. Target and current move together, so smoothing does
    /// not animate the turn.
    /// </summary>
    public void OffsetYRotation(float value, bool flip)
    {
        Debug.Log("offsetting camera");
        float offsetAmount = Mathf.Abs(value);
        if (flip)
            offsetAmount *= -1f;

        yRotation -= offsetAmount;
        currentYRotation -= offsetAmount;
    }

    /// <summary>
    /// x feeds yaw and y feeds pitch with its sign inverted, so a positive y lowers xRotation.
    /// </summary>
    public void SetRotation(float x, float y)
    {
        yRotation += x;
        xRotation -= y;
    }

    /// <summary>
    /// Pitch is kept within ±90 degrees; with smoothing the target is clamped, otherwise the
    /// applied angle.
    /// </summary>
    private void SetClamp()
    {
        if (mouseSmoothingEnabled)
            xRotation = Mathf.Clamp(xRotation, -90, 90);
        else
            currentXRotation = Mathf.Clamp(currentXRotation, -90, 90);
    }


    private void LateUpdate()
    {
        // Skipped entirely while time is paused or before FilterController has finished starting
        // up.
        if (Time.timeScale != 0 && filterController.startUpComplete)
        {

            if (mouseSmoothingEnabled)
            {
                MouseRotationSmoothingEnabled();
            }
            else
            {
                MouseRotationSmoothingDisabled();
            }


            if (playerMovement.onSticky)
            {
                if (playerMovement.hitDirection == PlayerMovement.HitDirection.NONE)
                {
                    // With no wall hit the roll is currentZRotation, which Awake sets to 0.
                    transform.localRotation = Quaternion.Euler(currentXRotation, 0, currentZRotation);
                    isOffWall = true;
                }
                else
                {
                    isOffWall = false;
                    if (playerMovement.hitDirection == PlayerMovement.HitDirection.LEFT)
                    {
                        currentLeftTiltLerpTimer += Time.deltaTime;

                        if (currentLeftTiltLerpTimer > lerpTime)
                        {
                            currentLeftTiltLerpTimer = lerpTime;
                        }

                        // With lerpTime 0.2, 0.1 seconds on the wall gives p 0.5 and a roll of -5
                        // degrees from a currentZRotation of 0.
                        float p = currentLeftTiltLerpTimer / lerpTime;

                        Vector3 newRotation = new Vector3(currentXRotation, 0,
                            Mathf.LerpAngle(currentZRotation, currentZRotation - zTiltRotation, p));
                        transform.localRotation = Quaternion.Euler(newRotation);

                        // The tilt is complete once p reaches 1, lerpTime seconds in.
                        if (p >= 1f)
                        {
                            // Clearing the opposite timer lets a later right tilt start from zero.
                            currentRightTiltLerpTimer = 0f;
                            hasTilted = true;
                            leftTiltLerp = true;
                        }
                        else
                            leftTiltLerp = false;
                    }

                    if (playerMovement.hitDirection == PlayerMovement.HitDirection.RIGHT)
                    {
                        currentRightTiltLerpTimer += Time.deltaTime;

                        if (currentRightTiltLerpTimer > lerpTime)
                        {
                            currentRightTiltLerpTimer = lerpTime;
                        }

                        float p = currentRightTiltLerpTimer / lerpTime;

                        Vector3 newRotation = new Vector3(currentXRotation, 0,
                            Mathf.LerpAngle(currentZRotation, currentZRotation + zTiltRotation, p));
                        transform.localRotation = Quaternion.Euler(newRotation);

                        if (p >= 1f)
                        {
                            currentLeftTiltLerpTimer = 0f;
                            hasTilted = true;
                            rightTiltLerp = true;
                        }
                        else
                            rightTiltLerp = false;
                    }
                }
            }
            else
            {
                // Timers reset on every frame while neither side has finished its tilt.
                if (!leftTiltLerp && !rightTiltLerp)
                {
                    currentUnTiltLerpTimer = 0;
                    currentRightTiltLerpTimer = 0;
                    currentLeftTiltLerpTimer = 0;
                }

                // After the reset above, p equals deltaTime/lerpTime, about 0.08 at 60 fps with
                // lerpTime 0.2, so roll eases toward 0 by that share each frame; only after a
                // completed tilt does the timer build to 1 over lerpTime.
                currentUnTiltLerpTimer += Time.deltaTime;

                if (currentUnTiltLerpTimer > lerpTime)
                {
                    currentUnTiltLerpTimer = lerpTime;
                }

                float p = currentUnTiltLerpTimer / lerpTime;

                // Eases from the roll the transform has now, not from currentZRotation.
                Vector3 newRotation = new Vector3(currentXRotation, 0,
                    Mathf.LerpAngle(transform.localEulerAngles.z, 0, p));

                transform.localRotation =
                    Quaternion.Euler(newRotation);

                // Once the untilt completes, OffWall clears hasTilted and the tilt timers.
                if (p >= 1f)
                    OffWall();

                if (isOffWall)
                    transform.localRotation = Quaternion.Euler(currentXRotation, 0, transform.localEulerAngles.z);
            }
        }
    }

    private void MouseRotationSmoothingDisabled()
    {
        // Adds the input gathered since the last frame to the current angles and clears it, so
        // each delta is applied once.
        beforex = currentXRotation;
        currentXRotation += xRotation;
        xRotation = 0;
        
        beforey = currentYRotation;
        currentYRotation += yRotation;
        yRotation = 0;
        
        SetClamp();
    }

    /// <summary>
    /// Clamping the target first keeps the damped pitch within ±90.
    /// </summary>
    private void MouseRotationSmoothingEnabled()
    {

        SetClamp();

        

        beforex = currentXRotation;
        currentXRotation = Mathf.SmoothDampAngle(currentXRotation, xRotation, ref xRotationVelocity, lookSmoothDamp);

        // On NaN the previous angle is restored and also made the target, so the view holds still;
        // then one more damping step runs from there.
        if (float.IsNaN(currentXRotation))
        {
            currentXRotation = beforex;
            Debug.LogWarning(
                $"MouseLook.cs - NaN on current X rotation detected. Averting and restoring to previous value {beforex}. Target: {xRotation}");
            xRotation = beforex;
            currentXRotation = Mathf.SmoothDampAngle(currentXRotation, xRotation, ref xRotationVelocity, lookSmoothDamp);
        }

        beforey = currentYRotation;
        currentYRotation = Mathf.SmoothDampAngle(currentYRotation, yRotation, ref yRotationVelocity, lookSmoothDamp);

        if (float.IsNaN(currentYRotation))
        {
            currentYRotation = beforey;
            Debug.LogWarning(
                $"MouseLook.cs - NaN on current Y rotation detected. Averting and restoring to previous value {beforey}. Target: {yRotation}");
            yRotation = beforey;
            currentYRotation = Mathf.SmoothDampAngle(currentYRotation, yRotation, ref yRotationVelocity, lookSmoothDamp);
        }
    }

    /// <summary>
    /// Marks the camera as off the wall and zeroes all three tilt timers; leftTiltLerp and
    /// rightTiltLerp are left as they are.
    /// </summary>
    public void OffWall()
    {
        isOffWall = true;
        hasTilted = false;
        currentUnTiltLerpTimer = 0f;
        currentRightTiltLerpTimer = 0f;
        currentLeftTiltLerpTimer = 0f;
    }


}
