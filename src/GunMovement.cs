/*
 * This keeps the gun at a side and height offset from the camera, turned with the smoothed yaw,
 * and lags its rotation behind MouseLook's angles through SmoothDamp. The position uses the yaw
 * from the previous frame, since it is set before the angles are updated.
 */
using UnityEngine;

public class GunMovement : MonoBehaviour
{
    public Camera   cameraObject;

    private float   targetXRotation;
    private float   targetYRotation;
    private float   targetXRotationVelocity;
    private float   targetYRotationVelocity;

    public float    rotateSpeed = 0.3f;
    public float    holdHeight = -0.5f;
    public float    holdSide = 0.5f;

    void Update()
    {
        // Gun position
        transform.position = cameraObject.transform.position + Quaternion.Euler(0f, targetYRotation, 0f) * new Vector3(holdSide, holdHeight, 0f);

        // rotateSpeed acts as the SmoothDamp smoothing time in seconds, and the velocity fields
        // carry the damping state between frames.
        targetXRotation = Mathf.SmoothDamp(
            targetXRotation,
            cameraObject.GetComponent<MouseLook>().xRotation,
            ref targetXRotationVelocity,
            rotateSpeed
        );

        targetYRotation = Mathf.SmoothDamp(
            targetYRotation,
            cameraObject.GetComponent<MouseLook>().yRotation,
            ref targetYRotationVelocity,
            rotateSpeed
        );

        // Set rotation based on target rotation
        transform.rotation = Quaternion.Euler(targetXRotation, targetYRotation, 0f);
        
    }
}
