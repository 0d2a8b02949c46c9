/*
 * This pulls the player toward a nearby platform while airborne. Update tracks air time: leaving
 * the ground starts a 0.1 s delay before allowForce is set, and landing cancels it. OnTriggerStay
 * records the object in the trigger as previousPlatform while grounded. While airborne, it pushes
 * the parent rigidbody toward a different platform once the delay has passed and the player is on
 * no speedy, bouncy or sticky surface.
 */
using UnityEngine;
using System.Collections;

public class ForceToPlatform : MonoBehaviour
{
    PlayerMovement  playerMovement;
    Rigidbody       playerRigidBody;

    bool            allowForce;
    bool            coroutineStarted;

    GameObject      previousPlatform;

    private float   forceValue = 10;
    private float   waitTime = 0.1f;

    void Awake()
    {
        playerMovement  = GetComponentInParent<PlayerMovement>();
        playerRigidBody = GetComponentInParent<Rigidbody>();
    }
    
    void Update()
    {
        if (playerMovement.grounded)
        {
            // Landing cancels any pending delay and clears both flags, so each jump waits the full
            // 0.1 s again.
            if (allowForce || coroutineStarted)
            {
                StopAllCoroutines();
                allowForce          = false;
                coroutineStarted    = false;
            }
            
        }
        else
        {        
            // coroutineStarted keeps a new delay from starting on every airborne frame.
            if (!allowForce && !coroutineStarted)
            {
                coroutineStarted = true;
                StartCoroutine(DelayedAllowForce());
            }
        }      
    }

    IEnumerator DelayedAllowForce()
    {
        yield return new WaitForSeconds(waitTime);
        allowForce = true;
    }

    bool AllowForcePull(PlatformProperties platform)
    {
        bool isPlayerInAir  = !playerMovement.grounded && 
            !playerMovement.onSpeedy && !playerMovement.onBouncy && !playerMovement.onSticky;
        

        bool newPlatform    = platform.gameObject != previousPlatform;
        // This is true once any platform has been stood on, so no pull happens before the first
        // landing.
        bool firstPlatform  = previousPlatform != null;

        return isPlayerInAir && allowForce && newPlatform && firstPlatform;
    }

    Vector3 GetForceDirection(GameObject other)
    {        
        Vector3 difference = other.transform.position - transform.position;
        float distance = difference.magnitude;
        // Dividing by the magnitude gives a unit vector from this object toward the platform's
        // pivot.
        return difference / distance;
    }

    void OnTriggerStay(Collider other)
    {
        if (!playerMovement.grounded)
        {            
            PlatformProperties platformProperties = other.gameObject.GetComponent<PlatformProperties>();            

            if (platformProperties != null && AllowForcePull(platformProperties))
            {                
                Vector3 forceDirection = GetForceDirection(other.gameObject);
                // The force is applied on every stay callback while allowed, at 10 units along the
                // direction.
                playerRigidBody.AddForce(forceDirection * forceValue, ForceMode.Force);
            }            
        }
        else
        {
            // While grounded, the latest object in the trigger becomes previousPlatform, whether
            // or not it has PlatformProperties.
            previousPlatform = other.gameObject;
        }
    }
    
}
