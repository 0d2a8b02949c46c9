/*
 * Answers geometry queries about a wall: which end the player is heading toward, whether it is
 * tilted, and whether its up axis is vertical.
 */
using UnityEngine;

public class ModifiableWall : MonoBehaviour 
{
	private GameObject player; 
	public GameObject startpoint; 
	public GameObject endpoint; 
	public GameObject targetPoint; 
	public GameObject nonTargetPoint; 

	public void SetTargetPoint(GameObject player)
	{
		// The dot of the player's facing with the unit vector to the endpoint is positive when
		// facing it. Facing it directly gives 1; facing exactly sideways gives 0, which picks the
		// startpoint.
		float direction = Vector3.Dot (player.transform.forward, (endpoint.transform.position - player.transform.position).normalized);
	
		if (direction > 0)
		{
			targetPoint = endpoint; 
			nonTargetPoint = startpoint; 
		}
		else
		{
			targetPoint = startpoint; 
			nonTargetPoint = endpoint; 
		}
	}

	public bool GetIsSloped()
	{
		// Any nonzero local X Euler angle counts as sloped, however small.
		return !(transform.localEulerAngles.x == 0);
	}

	public bool VerticalYAxis()
	{
		var up = transform.up;
		// Unity's Vector3 equality allows tiny float differences, so a near-vertical up still
		// matches.
		return up == Vector3.down || up == Vector3.up;
	}
}
