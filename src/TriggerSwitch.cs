/*
 * Activates every attached object each time the player enters, with no once-only guard or null
 * check.
 */
using UnityEngine;

public class TriggerSwitch : MonoBehaviour 
{
	public SwitchableObject[] attachedObjects;

	void ActivateTrigger()
	{
		for (int i = 0; i < attachedObjects.Length; ++i)
		{
			attachedObjects[i].Activate();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			ActivateTrigger();
		}
	}
}
