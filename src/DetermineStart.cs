/*
 * Tells the parent Direction that the player entered here, making this the start.
 */
using UnityEngine;

public class DetermineStart : MonoBehaviour 
{
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			transform.GetComponentInParent<Direction>().SetPoints(transform);
		}
	}
}
