/*
 * This spins a platform about one axis as a kinematic rigidbody. Update picks the boosted or
 * normal speed from PlatformProperties.speedy and writes it into the angular velocity for the axis
 * chosen. FixedUpdate turns the body by that amount, and StopRotation and StartRotation gate it.
 */
using UnityEngine;

public class RotatePlatform : MonoBehaviour
{
    public bool   xAxis;
    public bool   yAxis;
    public bool   zAxis;
    public float  normalRotSpeed;
    public float  boostedRotSpeed;

    private float   currentRotSpeed;
    private Vector3 eulerAngleVelocity;
    private bool    allowRotation = true;

    void Start()
    {
        Rigidbody rb = GetComponent<Rigidbody>();

        // The body is made kinematic without gravity so MoveRotation drives it and physics forces
        // do not.
        if (rb == null)
        {
            gameObject.AddComponent<Rigidbody>();
            rb = GetComponent<Rigidbody>();
        }

        rb.useGravity   = false;
        rb.isKinematic  = true;
    }

    void FixedUpdate()
    {                
        if (allowRotation)
            Rotate();
    }
    
    void Update ()
    {
        if (GetComponent<PlatformProperties>().speedy)
        {
            currentRotSpeed = boostedRotSpeed;
        }
        else
        {
            currentRotSpeed = normalRotSpeed;
        }

        // Only one axis spins: x wins over y, and y over z. With none set, the velocity stays at
        // its initial zero and the platform does not turn.
        if (xAxis)
        {
            RotateXAxis();
        }
        else if (yAxis)
        {
            RotateYAxis();
        }
        else if (zAxis)
        {
            RotateZAxis();
        }
    }

    private void Rotate()
    {
        // The speed is in degrees per second. For example, 90 at a fixed step of 0.02 turns 1.8
        // degrees per step.
        Quaternion deltaRotation = Quaternion.Euler(eulerAngleVelocity * Time.deltaTime);
        // Multiplying on the right applies the step about the platform's own local axes.
        GetComponent<Rigidbody>().MoveRotation(GetComponent<Rigidbody>().rotation * deltaRotation);
    }

    public void StopRotation()
    {
        if (allowRotation)
            allowRotation = false;
    }

    public void StartRotation()
    {
        if (!allowRotation)
            allowRotation = true;
    }

    void RotateXAxis()
    {
        eulerAngleVelocity.x    = currentRotSpeed;
        eulerAngleVelocity.y    = 0f;
        eulerAngleVelocity.z    = 0f;
    }

    void RotateYAxis()
    {
        eulerAngleVelocity.x     = 0f;
        eulerAngleVelocity.y     = currentRotSpeed;
        eulerAngleVelocity.z     = 0f;
    }

    void RotateZAxis()
    {
        eulerAngleVelocity.x    = 0f;
        eulerAngleVelocity.y    = 0f;
        eulerAngleVelocity.z    = currentRotSpeed;
    }
}
