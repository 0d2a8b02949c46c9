/*
 * Logs activation and deactivation, for checking how switches are wired.
 */
using UnityEngine;

public class TestSwitchable : SwitchableObject
{
	public override void Activate()
	{
		Debug.Log("I have been activated");
	}

	public override void Deactivate()
	{
		Debug.Log("I have been deactivated");
	}
}
