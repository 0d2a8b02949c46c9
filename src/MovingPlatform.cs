using UnityEngine;
using System.Collections;

/** The moving platform class is responsible for maintain the forward and backward moving motions associated 
 * with the movable platforms i.e. platforms that move between two specifc coordinates.
 * 
 * @class
 */
public class MovingPlatform : SwitchableObject
{
    /** The starting point of the movable platform.
     * 
     * @type {Vector3} */
    Vector3 startPoint;

    /** The ending point of the movable platform.
     * 
     * @type {Vector3} */
    public Vector3 endPoint;

    /** The speed of the platform.
     * 
     * @type {float} */
    public float normalSpeed;

    /** The associated platform object.
     * 
     * @type {Transform} */
    Transform platform;

    /** The direction of travel towards or away from `endPoint`.
     * 
     * @type {bool} */
    public bool reverse;

    /** Whether to stop at `endPoint` or continue movement towards `startPoint`.
     * 
     * @type {bool} */
    public bool stopAtDestination;

    /** Track if platform has reached `endPoint`.
     * 
     * @type {bool} */
    bool destinationReached;

    /** Whether the object is in movement, controlled by a touch switch if `switchActivation` 
     * is `true`.
     * 
     * @type {bool} */
    bool allowMovement;

    /// <summary>
    /// When false, FixedUpdate moves the platform every step without waiting for a switch or
    /// Activate.
    /// </summary>
    public bool switchActivation = true;
    /// <summary>
    /// When false, Reset leaves the platform where it stopped and does not reset its projection.
    /// </summary>
    public bool resetPosition = true;

    /** Whether to allow movement on respawn
     * 
     * @type {bool} */
    public bool permActivated;

    /** Initialize object properties.
     */
    void Start()
    {
        reverse = false;
        startPoint = transform.position;
        allowMovement = false;

        // Unsubscribed in OnDestroy so the state manager holds no reference to a destroyed
        // platform.
        ObjectStateManager.Instance.OnUpdateState += UpdateActivated;
    }

    void OnDestroy()
    {
        ObjectStateManager.Instance.OnUpdateState -= UpdateActivated;
    }

    /// <summary>
    /// Once the platform has been switched on at a saved state, it stays permanently activated
    /// across respawns.
    /// </summary>
    void UpdateActivated()
    {
        if (activated == true)
        {
            permActivated = true;
        }
    }

    /** Reset the object properties. To be invoked on respawn event.
     */
    public void Reset()
    {
        // Clears every movement flag so a respawn never resumes a trip halfway; permActivated is
        // cleared too.
        allowMovement = false;
        reverse = false;
        destinationReached = false;

        if (resetPosition == true)
        {
            transform.position = startPoint;

            if (projection != null)
            {
                projection.ActivateProjection(false, true);
            }
            else
            {
                Debug.LogWarning("Moving platform does not have an associated projection");
            }
        }

        activated = false;
        permActivated = false;
    }

    void FixedUpdate()
    {
        if (allowMovement == true || switchActivation == false)
        {
            // With stopAtDestination set, the first arrival at either end freezes the platform
            // until Reset clears destinationReached.
            if (stopAtDestination == true && destinationReached == true)
            {
                return;
            }

            if (reverse == false)
            {
                Move(endPoint);

                // Exact equality works only because MoveTowards lands exactly on the target once
                // the remaining distance is at most normalSpeed.
                if (transform.position == endPoint)
                {
                    allowMovement = false;
                    reverse = true;
                    destinationReached = true;
                }
            }
            else
            {
                Move(startPoint);

                if (transform.position == startPoint)
                {
                    allowMovement = false;
                    reverse = false;
                    // Arriving back at startPoint ends the activation, so a switch must activate
                    // the platform again for the next trip.
                    activated = false;
                    destinationReached = true;
                }
            }
        }
    }

    /** Change position with a Move towards method.
     * 
     * @param {Vector3} target
     */
    void Move(Vector3 target)
    {
        // normalSpeed is a distance per physics step, not per second. For example, 0.1 at 50 steps
        // per second gives 5 units per second.
        transform.position = Vector3.MoveTowards(transform.position, target, normalSpeed);
    }

    //Needed as invoke does not take function parameters
    void StartMovement()
    {
        allowMovement = true;
    }

    void StopMovement()
    {
        allowMovement = false;
    }

    /** Coroutine function for waiting at `endPoint`.
     */
    public IEnumerator Wait(float time)
    {
        // Stops at once. After the delay, movement resumes only on a platform that is not sticky.
        StopMovement();
        yield return new WaitForSeconds(time);

        // Requires a PlatformProperties component on this same object.
        if (this.GetComponent<PlatformProperties>().sticky == false)
        {
            StartMovement();
        }
    }

    /** Function responsible for activating the platform to start/continue movement.
     */
    public override void Activate()
    {
        allowMovement = true;
        activated = true;

        if (projection != null)
        {
            projection.ActivateProjection(false, false);
        }
    }

    /** Function responsible for checking whether the player has intereacted with the switch and the 
     * platform is moving towards or away from `endPoint`
     */
    public override void Deactivate()
    {
        // Keeps the platform moving after deactivation, so it carries on toward whichever end it
        // is heading for.
        allowMovement = true;
        activated = false;
    }

    /** Provide separate graphics for the shooting editor
     */
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawCube(endPoint, new Vector3(5, 5, 5));
    }

    public void AttachPlayer(GameObject player)
    {
        // If the player is already parented to a non-platform holder, that holder is reparented so
        // the player keeps its own parent.
        if (player.transform.parent != null && player.transform.parent.GetComponent<MovingPlatform>() == null)
        {
            //first parent will the the rotate/bounce empty object
            player.transform.parent.parent = transform;
        }
        else
        {
            player.transform.parent = transform;
        }
    }

    public void DetachPlayer(GameObject player)
    {
        //if player is no longer on the platform, remove it as a parent
        if (player.transform.parent != null && player.transform.parent.GetComponent<MovingPlatform>() == null)
        {
            //first parent will the the rotate/bounce empty object
            player.transform.parent.parent = null;
        }
        else
        {
            player.transform.parent = null;
        }
    }
}
