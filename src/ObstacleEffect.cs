/*
 * Forwards player contact to the player's FilterController. Enter and stay both start the effect
 * with the parent obstacle, and exit stops it.
 */
using UnityEngine;

public class ObstacleEffect : MonoBehaviour {

	void StartObstacleEffect(GameObject player)
	{
		GameObject obstacle = transform.parent.gameObject; // Obstacle(Clone)
		player.GetComponentInChildren<FilterController>().StartObstacleEffect(obstacle);
	}

	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.tag == "Player")
		{
			StartObstacleEffect(col.gameObject);
		}
	}

	/// <summary>
	/// Stay fires on each physics step while touching, so StartObstacleEffect is called repeatedly.
	/// </summary>
	void OnCollisionStay(Collision col)
	{
		if (col.gameObject.tag == "Player")
		{
			StartObstacleEffect(col.gameObject);
		}
	}

	void OnCollisionExit(Collision col)
	{
		if (col.gameObject.tag == "Player")
		{
			col.gameObject.GetComponentInChildren<FilterController>().StopObstacleEffect();
		}
	}
}
