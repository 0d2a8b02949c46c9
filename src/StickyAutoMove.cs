using UnityEngine;


/// <summary>
/// Pushes the player along a sticky wall's Direction child while PlayerMovement reports onSticky.
/// </summary>
public class StickyAutoMove : MonoBehaviour
{
    private Vector3 dir;
    private bool directionTaken;

    void Update()
    {
        if (GetComponent<PlayerMovement>().onSticky)
        {
            float stickyMovementSpeed = GetComponent<PlayerMovement>().currentAcceleration;
            // The force scales with deltaTime and the player's current acceleration, so the push
            // is per second, not per frame.
            GetComponent<Rigidbody>().AddForce(dir * stickyMovementSpeed * Time.deltaTime);
        }
    }
    void OnCollisionStay(Collision other)
    {

        if (other.gameObject.GetComponent<PlatformProperties>() != null)
        {
            if (other.gameObject.GetComponent<PlatformProperties>().sticky && other.gameObject.tag == "ModifiableWall")
            {
                // The direction is taken once per contact; directionTaken stays set until the player leaves
                // the wall or touches a platform that is not sticky.
                if (directionTaken == false)
                {
                    directionTaken = true;
                    dir = other.gameObject.GetComponentInChildren<Direction>().GetDirection();
                }
            }
            else
                directionTaken = false;
        }
    }

    void OnCollisionExit(Collision other)
    {
        directionTaken = false;
    }
}
