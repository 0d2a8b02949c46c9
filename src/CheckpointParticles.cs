/*
 * Swaps two child objects between inactive and active checkpoint particle looks. Checkpoint calls
 * the active swap on activation and the inactive swap on reload. Either call logs an error and
 * changes nothing if an object is unassigned.
 */
using UnityEngine;

public class CheckpointParticles : MonoBehaviour
{		
	public GameObject inactive;
	public GameObject active;

	public void SetActiveParticles()
	{
		if (inactive == null || active == null) {
			Debug.LogError("Have not assigned the checkpoint particles for ." + gameObject);
			return;
		}

		inactive.SetActive(false);
		active.SetActive(true);
	}

	public void SetInactiveParticles()
	{
		if (inactive == null || active == null) {
			Debug.LogError("Have not assigned the checkpoint particles for ." + gameObject);
			return;
		}

		inactive.SetActive(true);
		active.SetActive(false);
	}
}
