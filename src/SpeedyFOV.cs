/*
 * Widens this camera's field of view while the player's rigidbody moves at or above changeFOVSpeed
 * with the speedy or bounce state set, and eases it back otherwise. Start caches the base FOV and
 * the gun's depth. Update picks a direction each frame, restarts the blend from the current FOV
 * whenever the direction flips, and can slide the gun back or forward.
 */
using UnityEngine;

public class SpeedyFOV : MonoBehaviour
{

    private float origFOV;
    private float maxFOV;
    private float changeFOV;
    public float FOVDifference = 5f; //how much to zoom out the fov by
    public bool affectGun;
    public float changeFOVSpeed = 18.0f;

    public float transitionTimeSeconds = 1.0f; //how long to shift the fov
    private float increaseT, decreaseT;

    private Camera thisCamera;


    public GameObject gunCamera;
    public GameObject gun;

    public GameObject playerCapsule;
    Rigidbody playerBody;

    bool lastVal;

    private float gunOrigPosition;
    private float gunBackPosition;

    void Start()
    {
        thisCamera = this.gameObject.GetComponent<Camera>();

        if (playerCapsule != null)
        {
            playerBody = playerCapsule.GetComponent<Rigidbody>();
        }
      

        origFOV = thisCamera.fieldOfView;
        changeFOV = thisCamera.fieldOfView;

        // With an origFOV of 60 and an FOVDifference of 5, the target is 65.
        maxFOV = origFOV + FOVDifference;
        gunOrigPosition = gun.transform.localPosition.z;
        // The gun may sit at most 0.02 units behind its starting depth.
        gunBackPosition = gun.transform.localPosition.z - 0.02f;

    }

   

    // Update is called once per frame
    void Update()
    {
        Vector3 velocity = playerBody.velocity;

        // Both timers grow by the fraction of transitionTimeSeconds that has passed. The active
        // branch resets the other timer, and Mathf.Lerp clamps values past 1.
        increaseT += Time.deltaTime / transitionTimeSeconds;
        decreaseT += Time.deltaTime / transitionTimeSeconds;

        bool widenFOV = velocity.magnitude >= changeFOVSpeed && (playerCapsule.GetComponent<PlayerMovement>().onSpeedy || playerCapsule.GetComponent<AlterSpeed>().bounceSpeed);

        if (HasChanged(widenFOV))
        {
            // Starting the blend from the current FOV avoids a jump when the state flips
            // mid-transition. For example, half a second into widening from 60 with a one-second
            // transition gives 62.5.
            changeFOV = thisCamera.fieldOfView;
        }

        if (widenFOV)
        {
            decreaseT = 0;
            var newFov = Mathf.Lerp(changeFOV, maxFOV, increaseT);

            thisCamera.fieldOfView = newFov;
            if (affectGun)
            {

                if (gun.transform.localPosition.z > gunBackPosition)
                {
                    ShiftGun();
                }

            }

        }
        else
        {
            increaseT = 0;
            var newFov = Mathf.Lerp(changeFOV, origFOV, decreaseT);

            thisCamera.fieldOfView = newFov;

            if (affectGun)
            {
                if (gun.transform.localPosition.z < gunOrigPosition)
                {
                    ShiftGunBack();
                }
            }
        }
    }

    /// <summary>
    /// lastVal starts false, which matches the initial not-widened state, so this reports true only
    /// on a flip.
    /// </summary>
    bool HasChanged(bool b)
    {
        if (b != lastVal)
        {
            lastVal = b;
            return true;
        }
       
        return false;
    }

    void ShiftGun()
    {

        // A Lerp with t of 1 returns its end value, so this moves the gun 0.0025 back each frame,
        // not scaled by time.
        float newZ = Mathf.Lerp(gun.transform.localPosition.z, gun.transform.localPosition.z - 0.0025f, 1);
        var newPos = new Vector3(gun.transform.localPosition.x, gun.transform.localPosition.y, newZ);
        gun.transform.localPosition = newPos;

    }

    void ShiftGunBack()
    {

        // The gun moves forward 0.00075 per frame, so returning takes about three times as many
        // frames as pulling back.
        float newZ = Mathf.Lerp(gun.transform.localPosition.z, gun.transform.localPosition.z + 0.00075f, 1);
        var newPos = new Vector3(gun.transform.localPosition.x, gun.transform.localPosition.y, newZ);
        gun.transform.localPosition = newPos;

    }
}
