using UnityEngine;

/// <summary>
/// Calculates the slope underneath the player's feet when they are collided with a terrain object,
/// and dynamically increases the speed that the player is affected by gravity based on this.
/// This allows the player to travel faster downhill, and slower uphill, than they otherwise would.
/// </summary>
public class SlopeAdjustment : MonoBehaviour
{

    //The player's rigidbody
    private Rigidbody rigidBody;
    //Whether to enable slope adjustment
    private bool adjustmentEnabled;
    //The force to apply downwards to increase the player's fall speed .
    float forceValue = -30f;
    //The playermovement object
    private PlayerMovement playerMovement;
    //The last y position of the player.
    private float previousYPosition;

    private void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        playerMovement = GetComponent<PlayerMovement>();
        //Initialise the previous y position to the start position.
        previousYPosition = transform.localPosition.y;
    }

    /// <summary>
    /// Set each frame from PlayerMovement; FixedUpdate reads the last value set.
    /// </summary>
    void Update()
    {
        //If the player is grounded and not jumping, enable slope adjustment.
        if (playerMovement.grounded && !playerMovement.jumping)
        {
            EnableSlopeAdjustment(true);
        }
        else
        {
            EnableSlopeAdjustment(false);
        }
    }

    /// <summary>
    /// Adds an alternative force to the player dependent on their local downhill normal, allowing increased
    /// movement speed and acceleration downhill.
    /// </summary>
    void FixedUpdate()
    {
        //Calculate the difference between the current and last y position. 
        float currdifference = transform.localPosition.y - previousYPosition;
        //Reset the previous y position.
        previousYPosition = transform.localPosition.y;

        //Now, when the movement is moving downwards, we calculate a slope downwards force so the player falls faster.
        if (adjustmentEnabled && currdifference < 0)
        {
            //Set a downward force, independent of hill normal direction, in order to speed up descent.
            float verticalSlopeValue = forceValue;

            //Calculate the force vector based on the fall speed and direction.
            Vector3 forceVector = GetForceDirection(verticalSlopeValue);
            //Apply the relative force.
            rigidBody.AddRelativeForce(forceVector);

        }
    }

    /// <summary>
    /// Calcualtes the direction of the force.
    /// </summary>
    /// <param name="groundclamp"></param>
    /// <returns></returns>
    Vector3 GetForceDirection(float groundclamp)
    {
         return new Vector3(0, groundclamp, 0);
    }

    /// <summary>
    /// Enables or disables the slope adjustment calculations.
    /// </summary>
    /// <param name="enable">whether to enable the adjustment</param>
    public void EnableSlopeAdjustment(bool enable)
    {
        adjustmentEnabled = enable;
    }

    /// <summary>
    /// Calculates the slope of the hill in discrete steps in order to affect the player's rigidbody's fall speed.
    /// </summary>
    /// <param name="collision"></param>
    /// <returns>angle of slope in radians (as a float)</returns>
    float CalculateSlope(Collision collision)
    {
        // Only exact zRotation values of 0, -180, 90 and -90 are handled; any other value leaves
        // the normal at 0, giving an angle of pi/2.
        var rotation = GetComponent<PlayerGravity>().zRotation;

        float hillangle = 0;
        float normalvector = 0;

        switch (rotation)
        {
            case -180:
            case 0:
                // Uses only the first contact's normal.
                normalvector = collision.contacts[0].normal.y;
                break;
            case -90:
            case 90:
                normalvector = collision.contacts[0].normal.x;
                break;
        }

        // Clamped because a normal component just outside -1 to 1 from rounding would make Acos
        // return NaN.
        hillangle = Mathf.Acos(Mathf.Clamp(normalvector, -1, 1));

        if (rotation == -180 || rotation == 90)
        {
            // For upside-down or 90-degree gravity the angle is measured from the opposite axis;
            // e.g. normal y of -0.9 gives acos 2.69, minus pi gives -0.45, absolute 0.45.
            hillangle = hillangle - Mathf.PI;
        }

        // Result is 0 to pi; 0.45 radians falls in the -60 band.
        return Mathf.Abs(hillangle);

    }

    /// <summary>
    /// Calculates the flat down force to ensure the player is affected by discrete speeds when travelling down particular hills.
    /// </summary>
    /// <param name="angleInRadians"></param>
    /// <returns>flat value as float</returns>
    float CalculateForceValue(float angleInRadians)
    {
        //Vertical Clumps
        if (angleInRadians >= 0.6f)
        {
            //Max angle - really steep hill
            return -100f;
        }
        else if (angleInRadians >= 0.4f)
        {
            //Large hill
            return -60f;
        }
        else if (angleInRadians >= 0.3f)
        {
            //Medium hill
            return -40f;
        }
        else if (angleInRadians > 0f)
        {
            //Small hill
            return -30f;
        }
        else
        {
            //Flat
            return 0f;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        //Calculate the local normal slope, which one we should take and what force to apply.
        float slope = CalculateSlope(collision);
        forceValue = CalculateForceValue(slope);

    }

    // Every physics step of contact, so the force follows the slope as it changes under the player.
    private void OnCollisionStay(Collision collision)
    {
        OnCollisionEnter(collision);
    }
}
