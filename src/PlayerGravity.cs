/*
 * Sets global physics gravity along this object's up axis, pulling toward its down side.
 */
using UnityEngine;

public class PlayerGravity : MonoBehaviour 
{
	private static float normalGravity = -20f;
	private static float increasedGravity = -40f;

	private float currentGravityValue;
	
	[HideInInspector]
	public int zRotation;
	
	void Awake ()
	{
		ResetGravity();
	}
	
	private void ResetGravity ()
	{
		currentGravityValue = normalGravity;
		SetNewGravity();
	}
	
	public void SetNewGravity ()
	{
		// IncreaseGravityValue and ResetGravityValue only change the stored strength (-20 or -40),
		// which takes effect when this method runs again.
		Physics.gravity = transform.up * currentGravityValue;
	}
	
	public void IncreaseGravityValue ()
	{
		currentGravityValue = increasedGravity;
	}
	
	public void ResetGravityValue ()
	{
		currentGravityValue = normalGravity;
	}
}
