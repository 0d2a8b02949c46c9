using UnityEngine;

public class MultiPlatformPulse : MonoBehaviour {
	
	void OnCollisionStay(Collision other)
	{
		//The first time the object collides with the player, the object stays lit
		if (other.gameObject.tag == "Player")
		{
			// Requires a PulseColor component on every direct child.
			foreach(Transform child in transform)
			{
				child.gameObject.GetComponent<PulseColor>().StopPulse();
				child.gameObject.GetComponent<PulseColor>().SetColorActive();
			}
		}
	}
	
	void OnCollisionExit(Collision other)
	{
		//after collide exits the object, the object pulses again
		foreach(Transform child in transform)
		{
			child.gameObject.GetComponentInChildren<PulseColor>().RestartPulse();
		}
	}
}
