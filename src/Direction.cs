/*
 * Tracks which end of a path the player entered from and gives the unit vector toward the opposite
 * end. SetPoints must run before GetDirection, or both points are still unset.
 */
using UnityEngine;

public class Direction : MonoBehaviour 
{
	private Transform startPoint; 
	private Transform endPoint; 

	public Vector3 GetDirection()
	{
		Vector3 direction = endPoint.position - startPoint.position; 
		return direction / direction.magnitude; 
	}

	/// <summary>
	/// The entered marker becomes the start, and the child with the other name becomes the end; any
	/// name except "Start" counts as the End side.
	/// </summary>
	public void SetPoints(Transform start)
	{
		startPoint = start; 
		if (start.name == "Start") 
		{
			endPoint = transform.Find ("End"); 
		}
		else 
		{
			endPoint = transform.Find ("Start"); 
		}
	}
}
