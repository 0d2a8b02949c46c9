/*
 * Animates the emission colour of a typed platform and holds it lit while the player touches it.
 * Each frame Update reads the type from PlatformProperties. While pulse is set and the game is not
 * paused, PulseLight moves a lerp factor between an inactive colour and a brighter one for that
 * type, on the renderer or on the rim and beam objects. Contact sets the active colour and stops
 * pulsing. Leaving while airborne turns pulsing back on after pulseSwitchTime through Invoke. A
 * platform with a joinedPlatform drives its partner.
 */
using UnityEngine;

public class PulseColor : MonoBehaviour {
	float emissionSpeed;

	/// <summary>
	/// Shared by every material pulsed in a frame; each PulseLight call advances it, so two rims
	/// and a wall beam move it three steps per frame.
	/// </summary>
	float colorLerpTime;
	bool reversePulse;
	/// <summary>
	/// Delay in seconds before RestartPulse turns pulsing back on.
	/// </summary>
	float pulseSwitchTime = 0.25f;
	/// <summary>
	/// Step multiplier for platforms with rim objects, reduced by a further 0.1 when a wall beam is
	/// present too.
	/// </summary>
	float newPlatPulseRate = 0.4f;

	[SerializeField]
	bool pulse;

	/// <summary>
	/// Refreshed only in Update, so a SetColorActive call before the first Update finds it null and
	/// changes nothing.
	/// </summary>
	string platformType;

	Color inactiveBlue;
	Color inactiveRed;
	Color inactiveYellow;

	Color activeBlue;
	Color activeRed;
	Color activeYellow;

	public GameObject unlockedRim;
	public GameObject unlockedRim2;
	public GameObject unlockedWallBeam;

	public GameObject joinedPlatform;
	public bool otherControl;

    /// <summary>
    /// The colour structs start as all zeros and are filled here; only r, g and b are set, so alpha
    /// stays 0. Flagging the partner with otherControl means only this platform reacts to player
    /// collisions for the pair.
    /// </summary>
    void Start()
    {
        StartPulse();
        SetBlueValues();
        SetRedValues();
        SetYellowValues();

		if (joinedPlatform != null)
		{
			otherControl = false;
			joinedPlatform.GetComponent<PulseColor>().otherControl = true;
		}
    }

    void SetBlueValues()
    {
        inactiveBlue.r = 0.0f;
        inactiveBlue.g = 0.13103490f;
        inactiveBlue.b = 1.0f;

        activeBlue.r = 0.00000000f;
        activeBlue.g = 0.68965530f;
        activeBlue.b = 4.0000f;
    }

    void SetRedValues()
    {
        inactiveRed.r = 1.0f;
        inactiveRed.g = 0.0f;
        inactiveRed.b = 0.0f;

        activeRed.r = 4.0f;
        activeRed.g = 0.0f;
        activeRed.b = 0.0f;
    }

    void SetYellowValues()
    {
        inactiveYellow.r = 0.7f;
        inactiveYellow.g = 0.7f;
        inactiveYellow.b = 0.0f;

        activeYellow.r = 2f;
        activeYellow.g = 2f;
        activeYellow.b = 0.0f;
    }
	
	void Update()
	{
		platformType = GetComponent<PlatformProperties>().PlatformType();
		
		// Clear platforms, typed "none", are never pulsed.
		if (platformType == "speedy" || platformType == "bouncy" || platformType == "sticky")
        {
			// The step is per frame and not scaled by time, so this check is what freezes the
			// pulse while paused.
			if (pulse == true && Time.timeScale != 0)
			{
				if (unlockedRim == null)
				{
					// Without rim objects the platform's own material is pulsed; Renderer.material
					// returns an instance owned by this object.
					PulseLight(GetComponent<Renderer>().material);
				}
				else
				{
					PulseLight(unlockedRim.GetComponent<MeshRenderer>().material);
					PulseLight(unlockedRim2.GetComponent<MeshRenderer>().material);

					if (unlockedWallBeam != null)
					{
						PulseLight(unlockedWallBeam.GetComponent<MeshRenderer>().material);
					}
				}
			}
		}
	}

	/// <summary>
	/// CancelInvoke drops a pending restart from RestartPulse, so a quick exit and re-contact
	/// leaves the light steady.
	/// </summary>
	public void SetPulseActive()
	{
		pulse = false;
		SetColorActive();
		CancelInvoke("StartPulse");
	}

	/// <summary>
	/// Pulsing resumes only if the player leaves while airborne; walking off while grounded keeps
	/// the platform lit. The colliding object must carry a PlayerMovement.
	/// </summary>
	public void SetPulseInactive(Collision other)
	{
		if (other.gameObject.GetComponent<PlayerMovement>().grounded == false)
		{
			RestartPulse();
		}
	}
	
	void OnCollisionStay(Collision other)
	{
		//The first time the object collides with the player, the object stays lit
		if (other.gameObject.tag == "Player" && otherControl == false)
		{
			SetPulseActive();

			if (joinedPlatform != null)
			{
				joinedPlatform.GetComponent<PulseColor>().SetPulseActive();
			}
		}
	}
	
	void OnCollisionExit(Collision other)
	{
		//after collide exits the object, the object pulses again
		if (other.gameObject.tag == "Player" && otherControl == false)
		{
			SetPulseInactive(other);

			if (joinedPlatform != null)
			{
				joinedPlatform.GetComponent<PulseColor>().SetPulseInactive(other);
			}
		}
	}

    /// <summary>
    /// Called on a type change so the new colour starts pulsing at once instead of staying at the
    /// active colour.
    /// </summary>
    public void CancelSetActiveColour()
	{
        StartPulse();
    }

    /// <summary>
    /// Writes the fixed active colour for the current type, either to both rims and the optional
    /// beam or to this renderer.
    /// </summary>
    public void SetColorActive()
	{
		if (platformType == "speedy")
		{
			if (unlockedRim != null)
			{
				unlockedRim.GetComponent<MeshRenderer>().material.SetColor ("_EmissionColor", activeBlue);
				unlockedRim2.GetComponent<MeshRenderer>().material.SetColor ("_EmissionColor", activeBlue);
				
				if (unlockedWallBeam != null)
				{
					unlockedWallBeam.GetComponent<MeshRenderer>().material.SetColor ("_EmissionColor", activeBlue);
				}
			}
			else
			{
				Material mat = GetComponent<Renderer>().material;
				mat.SetColor("_EmissionColor", activeBlue);
			}
		}
		else if (platformType == "bouncy")
		{
			if (unlockedRim != null)
			{
				unlockedRim.GetComponent<MeshRenderer>().material.SetColor ("_EmissionColor", activeRed);
				unlockedRim2.GetComponent<MeshRenderer>().material.SetColor ("_EmissionColor", activeRed);
				
				if (unlockedWallBeam != null)
				{
					unlockedWallBeam.GetComponent<MeshRenderer>().material.SetColor ("_EmissionColor", activeRed);
				}
			}
			else
			{
				Material mat = GetComponent<Renderer>().material;
				mat.SetColor("_EmissionColor", activeRed);
			}
		}
		else if (platformType == "sticky")
		{
			if (unlockedRim != null)
			{
				unlockedRim.GetComponent<MeshRenderer>().material.SetColor ("_EmissionColor", activeYellow);
				unlockedRim2.GetComponent<MeshRenderer>().material.SetColor ("_EmissionColor", activeYellow);
				
				if (unlockedWallBeam != null)
				{
					unlockedWallBeam.GetComponent<MeshRenderer>().material.SetColor ("_EmissionColor", activeYellow);
				}
			}
			else
			{
				Material mat = GetComponent<Renderer>().material;
				mat.SetColor("_EmissionColor", activeYellow);
			}
		}

    }
		
	void StartPulse()
	{
		pulse = true;
	}
	
	public void RestartPulse()
	{
		// SetPulseActive cancels this if contact resumes within the delay.
		Invoke("StartPulse", pulseSwitchTime);
	}

	public void StopPulse()
	{
		pulse = false;
	}
	
	/// <summary>
	/// Example for speedy without rims: a step of 0.05 takes 20 calls from inactiveBlue to the end
	/// colour and 20 back; with rims and no beam the step is 0.05 * 0.4 = 0.02, or 50 calls each
	/// way.
	/// </summary>
	void PulseLight (Material currentMat)
	{
		Color emissionColorStart = Color.white;
		Color emissionColorEnd = Color.white;

		if (platformType == "speedy")
		{
			emissionColorStart = inactiveBlue;
			emissionColorEnd = Color.blue;
			emissionColorEnd.r = 0;
			emissionColorEnd.g = 0.01439348f;
			emissionColorEnd.b = 2.087f;
			emissionSpeed = 0.05f;
		}
		else if (platformType == "sticky")
		{
			emissionColorStart = inactiveYellow;
			emissionColorEnd = Color.yellow;
			emissionColorEnd.r = 1.7f;
			emissionColorEnd.g = 1.7f;
			emissionColorEnd.b = 0;
			emissionSpeed = 0.025f;
		}
		else if (platformType == "bouncy")
		{
			emissionColorStart = inactiveRed;
			emissionColorEnd = Color.red;
			emissionColorEnd.r = 2f;
				emissionColorEnd.g = 0;
				emissionColorEnd.b = 0;
			emissionSpeed = 0.025f;
		}

		Color emissionColor = Color.Lerp(emissionColorStart, emissionColorEnd, colorLerpTime);

		currentMat.SetColor ("_EmissionColor", emissionColor);
		
		if (reversePulse == false)
		{
            if (unlockedRim != null)// If there is unlocked glow on other parts of the platform cube, adjust the pulse rate
            {
				if (unlockedWallBeam != null)
				{
					colorLerpTime += emissionSpeed * (newPlatPulseRate - 0.1f);
				}
				else
				{
					colorLerpTime += emissionSpeed * newPlatPulseRate;
				}
            }
            else
            {
                colorLerpTime += emissionSpeed;
            }
		}
		else
		{
            if (unlockedRim != null)// If there is unlocked glow on other parts of the platform cube, adjust the pulse rate
            {
				if (unlockedWallBeam != null)
				{
					colorLerpTime -= emissionSpeed * (newPlatPulseRate - 0.1f);
				}
				else
				{
					colorLerpTime -= emissionSpeed * newPlatPulseRate;
				}
            }
            else
            {
                colorLerpTime -= emissionSpeed;
            }
		}


		// The factor can pass 1 or 0 by up to one step; Color.Lerp clamps t, so the colour holds
		// at the end value for that call.
		if (colorLerpTime >= 1)
		{
			reversePulse = true;
		}
		
		if (colorLerpTime <= 0)
		{
			reversePulse = false;
		}
	}
}
