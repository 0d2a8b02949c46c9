/*
 * Base for objects a switch turns on and off, with an optional projection.
 */
using UnityEngine;

public abstract class SwitchableObject : MonoBehaviour
{
	public bool activated;

	public SwitchPlatformProjection projection;

	public abstract void Activate();
	public abstract void Deactivate();
}
