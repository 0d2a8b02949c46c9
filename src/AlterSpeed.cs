/*
 * Each frame this picks a target top speed and acceleration from the surface flags read off
 * PlayerMovement and from its own boost flags, eases its current values toward those targets, then
 * writes them back to PlayerMovement. Rises take effect at once, while drops are stepped down over
 * time by SetMaxSpeed and SetAcceleration, and more slowly on sticky surfaces. Super speed follows
 * the platform touched in OnCollisionStay, supercharged speed lasts a short pulse after
 * SetSuperchargedSpeed, and bounce speed is cleared by a coroutine after the next collision.
 */
using UnityEngine;
using System.Collections;

public class AlterSpeed : MonoBehaviour
{
    // Values are set in the inspector of the PlayerMovement script
    private float normalMaxSpeed;
    private float currentMaxSpeed;

    private float normalAcceleration;
    private float currentAcceleration;

    private float boostedMaxSpeed;
    private float boostedAcceleration;

    private bool onSpeedy;
    private bool onSticky;

    private float currentStickySpeed;
    private float currentStickyAcceleration;

    public bool bounceSpeed;
    private bool superSpeed;
    private bool superChargedSpeed;

    private PlayerMovement playerMovement;

    /// <summary>
    /// Drop rates per second: top speed falls 2 units per second, acceleration 2000 per second, and
    /// acceleration falls twice as fast while grounded.
    /// </summary>
    private float speedReduce = 2f;
    private float accelerationReduce = 2000f;
    private int groundedReduceRate = 2;

    private float   stickyMaxSpeed          = 15f;
    private float   stickyAcceleration      = 5000f;
    private bool    stickySpeedBoost        = true;

    /// <summary>
    /// Sticky drops run at a quarter rate, so top speed falls 2 * 0.25 = 0.5 units per second.
    /// </summary>
    private float   stickyReductionModifier = 0.25f;
    
    private int     superSpeedMultiplier    = 2;

    void Start()
    {
        playerMovement      = GetComponent<PlayerMovement>();

        normalMaxSpeed      = playerMovement.maxSpeed;
        boostedMaxSpeed     = playerMovement.speedyMaxSpeed;
        currentMaxSpeed     = normalMaxSpeed;

        normalAcceleration  = playerMovement.normalAcceleration;
        boostedAcceleration = playerMovement.speedyAcceleration;
        currentAcceleration = normalAcceleration;

        currentStickyAcceleration     = stickyAcceleration;
        currentStickySpeed            = stickyMaxSpeed;
    }

    void Update()
    {
        onSpeedy    = playerMovement.onSpeedy;
        onSticky    = playerMovement.onSticky;

        // Re-arms the one-time sticky boost whenever the player is off the sticky surface.
        if (!onSticky)
            stickySpeedBoost = true;

        // The branches form a priority order: bounce, then super or supercharged, then speedy,
        // then sticky, then normal, and only the first match sets the targets.
        if (bounceSpeed)
        {
            SetMaxSpeed(boostedMaxSpeed * 2);
            SetAcceleration(normalAcceleration / 2);
        }
        else if (superSpeed || superChargedSpeed)
        {
            SetMaxSpeed(boostedMaxSpeed * superSpeedMultiplier);
            SetAcceleration(boostedAcceleration * superSpeedMultiplier);
        }
        else if (onSpeedy)
        {
            if (superSpeed)
            {
                SetMaxSpeed(boostedMaxSpeed * superSpeedMultiplier);
                SetAcceleration(boostedAcceleration * superSpeedMultiplier);
            }
            else
            {
                SetMaxSpeed(boostedMaxSpeed);
                SetAcceleration(boostedAcceleration);
            }
        }
        else if (onSticky)
        {

            // The boost targets 17 and 7000 for one frame only, on the first sticky frame where
            // top speed is not above the boosted value. The next frame targets 15 and 5000, and a
            // top speed of 17 then falls at 0.5 per second, taking about 4 seconds to reach 15.
            if (stickySpeedBoost && currentMaxSpeed <= boostedMaxSpeed)
            {
                stickySpeedBoost = false;
                currentStickySpeed = 17f;
                currentStickyAcceleration = 7000f;
            }
            else
            {
                currentStickySpeed = stickyMaxSpeed;
                currentStickyAcceleration = stickyAcceleration;
            }

            SetMaxSpeed(currentStickySpeed, true);
            SetAcceleration(currentStickyAcceleration, true);
        }
        else
        {
            SetMaxSpeed(normalMaxSpeed);
            SetAcceleration(normalAcceleration);
        }
        
        // Pushed every frame, so PlayerMovement always moves with this component's eased values.
        playerMovement.currentMaxSpeed = currentMaxSpeed;
        playerMovement.currentAcceleration = currentAcceleration;
    }

    private void SetMaxSpeed(float maxSpeed,bool stickyRate = false)
    {
        // A lower target is approached by rate * deltaTime and clamped so it never undershoots.
        // For example, 20 toward 10 at a deltaTime of 0.02 gives 19.96. A higher or equal target
        // is taken at once.
        if (currentMaxSpeed > maxSpeed)
        {
            var reduceAmt = stickyRate ? speedReduce * stickyReductionModifier : speedReduce;
            currentMaxSpeed -= reduceAmt * Time.deltaTime;
            
            if (currentMaxSpeed < maxSpeed)
                currentMaxSpeed = maxSpeed;
        }
        else
        {
            currentMaxSpeed = maxSpeed;
        }
    }

    private void SetAcceleration(float acceleration, bool stickyReduceRate = false)
    {
        if (currentAcceleration > acceleration)
        {
            var reduceAmt = stickyReduceRate ? accelerationReduce * stickyReductionModifier : accelerationReduce;
            // Wanted a couple of things to happen here:
            // Acceleration comes down at the same speed, but the speed reduces slower if speedy platform is used in the air
            if (playerMovement.grounded)
            {
                // On the ground the step doubles: 2000 * 2 = 4000 per second, or 500 * 2 = 1000
                // per second at the sticky rate.
                currentAcceleration -= (reduceAmt * groundedReduceRate) * Time.deltaTime;
            }
            else
            {
                currentAcceleration -= reduceAmt * Time.deltaTime;
            }
            

            if (currentAcceleration < acceleration)
                currentAcceleration = acceleration;
        }
        else
        {
            currentAcceleration = acceleration;
        }
    }

    public void SetSuperchargedSpeed()
    {
        superChargedSpeed = true;
        // Stopping the named coroutine before restarting it makes repeated calls extend the 0.05 s
        // window, so an earlier timer cannot end it early. StopCoroutine by string only matches
        // coroutines started by the same string.
        StopCoroutine("DelayedTurnOffSuperchargedSpeed");
        StartCoroutine("DelayedTurnOffSuperchargedSpeed");
    }

    IEnumerator DelayedTurnOffSuperchargedSpeed()
    {
        yield return new WaitForSeconds(.05f);
        superChargedSpeed = false;
    }

    /// <summary>
    /// superSpeed reflects the collider reported in the latest stay callback: true only for a
    /// PlatformProperties marked superCharged, false for anything else.
    /// </summary>
    void OnCollisionStay(Collision other)
    {        
        if (other.gameObject.GetComponent<PlatformProperties>() != null)
        {
            if (other.gameObject.GetComponent<PlatformProperties>().superCharged)
            {
                superSpeed = true;
            }
            else
            {
                superSpeed = false;
            }
        }
        else
        {
            superSpeed = false;
        }

    }

    private IEnumerator StopBounceSpeed(float delay)
    {
        yield return new WaitForSeconds(delay);
        bounceSpeed = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only collisions that happen while bounce speed is on schedule its end.
        if (!bounceSpeed)
            return;

        float delay = 0;

        PlatformProperties platformProps = collision.gameObject.GetComponent<PlatformProperties>();
        if (platformProps != null)
        {
            // A bouncy platform keeps bounce speed for 2 seconds, and anything else ends it after
            // a zero-second wait.
            delay = platformProps.bouncy ? 2f : 0f;
        }
        else
        {
            delay = 0;
        }

        // Earlier StopBounceSpeed coroutines are not stopped, so whichever pending delay finishes
        // first clears the flag.
        StartCoroutine(StopBounceSpeed(delay));
    }
}
