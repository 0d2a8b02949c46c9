/*
 * Pulses the emission of the portal circle and arm materials between the two brightness limits.
 * Start disables the component when either renderer is missing, so Update never writes to a null
 * material.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EndPortalLighting : MonoBehaviour 
{
	public float maxBrightness;
	public float minBrightness;
	public GameObject portalCircle;
	public GameObject portalArms;
	public float emissionSpeed;

	bool increasing;
	Material circleMat;
	Material armMat;

	void Start()
	{
		if (portalCircle != null) 
		{
			circleMat = portalCircle.GetComponent<Renderer>().material;
		}
		if (portalArms != null) 
		{
			armMat = portalArms.GetComponent<Renderer>().material;
		}

		if (circleMat == null || armMat == null)
		{
			enabled = false;
		}
	}

	void Update() 
	{
		ChangeLight();
	}

	/// <summary>
	/// Example: min 1, max 3, emissionSpeed 1 at time 3 gives PingPong(3, 2) = 1, so emission is 2.
	/// </summary>
	void ChangeLight()
	{
		// Ranges from min to max, e.g. max 3, min 1 gives 1..3.
		float emission = minBrightness + Mathf.PingPong(Time.time * emissionSpeed, maxBrightness - minBrightness);
		// The linear value is converted to gamma space before scaling white, and both parts get
		// the same colour.
		Color finalCol = Color.white * Mathf.LinearToGammaSpace(emission);
		circleMat.SetColor("_EmissionColor", finalCol);
		armMat.SetColor("_EmissionColor", finalCol);
	}
}
