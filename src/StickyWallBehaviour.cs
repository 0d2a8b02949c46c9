/*
 * Lets a rigidbody cling to a sticky wall by zeroing global gravity and removing the velocity
 * along the object's local up axis.
 */
using UnityEngine;

public class StickyWallBehaviour : MonoBehaviour
{
    public Vector3 normal;
    public Vector3 wallPos;

    Vector3 defaultGravity;
    float defaultDrag;

    Rigidbody rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    public void SetStickyWallMovement()
    {

        // Physics.gravity is global, so this affects every rigidbody.
        Physics.gravity = Vector3.zero;
        Vector3 localVelocity = transform.InverseTransformDirection(rb.velocity);
        localVelocity = new Vector3(localVelocity.x, 0, localVelocity.z);
        rb.velocity = transform.TransformDirection(localVelocity);
    }
}
