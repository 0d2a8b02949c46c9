using UnityEngine;

/// <summary>
/// Makes particles directional based on movement.
/// </summary>
public class SpeedParticleGimbal : MonoBehaviour
{
    //Player's rigidbody
    [SerializeField] private GameObject PlayerCapsule;
    private Rigidbody PlayerBody;

    //Transform of the particle gimbal
    private Transform GimbalTransform;   

	// Use this for initialization
	void Start ()
	{
        // Searches from the assigned capsule upward, so the Rigidbody may be on the capsule or any
        // parent.
        PlayerBody = PlayerCapsule.GetComponentInParent<Rigidbody>();
        GimbalTransform = GetComponent<Transform>();
	}
	
	// Called once per physics step
	void FixedUpdate ()
	{
		//Cheap version of RotateTowards, it rotates the game object towards the movement direction
		GimbalTransform.rotation = Quaternion.FromToRotation(Vector3.forward, PlayerBody.velocity.normalized);
	}
}
