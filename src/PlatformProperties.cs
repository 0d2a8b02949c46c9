using UnityEngine;

public class PlatformProperties : MonoBehaviour
{
    /** Boolean for speed platform.
     * 
     * @type {bool} */
    public bool speedy;

    /** Boolean for bounce platform.
     * 
     * @type {bool} */
    public bool bouncy;

    /** Boolean for sticky platform.
     * 
     * @type {bool} */
    public bool sticky;

	/** Boolean for calculating ramp bounce.
	 * 
	 * @type {bool} */
    [TooltipAttribute ("Bounce directly upward instead of to the normal.")]
    public bool ramp;

    /** Boolean to stop platform bouncing on collision enter, only work in stay
     * 
     * @type {bool} */
    [TooltipAttribute ("Don't Bounce from OnCollisionEnter, only bounce from OnCollisionStay")]
    public bool DontBounceOnEnter;

	/** Boolean for locking the platform type.
	 * 
	 * @type {bool} */
	public bool Locked;

	//Needed as Locked will be changed by the level setup
	bool _locked;

	/** The speed material.
	 * 
	 * @type {Material} */
	[SpaceAttribute]
    public Material speedyMaterial;

	/** The bounce material.
	 * 
	 * @type {Material} */
	public Material bouncyMaterial;

	/** The sticky material.
     * 
     * @type {Material} */
    public Material stickyMaterial;

    /** The clear material.
     * 
     * @type {Material} */
    public Material clearMaterial;

    public Material transparentMaterial;

    /** Renderer for platform object.
     * 
     * @type {Renderer} */
    Renderer rend;

    /** BoxCollider for platform object.
     * 
     * @type {BoxCollider} */
    BoxCollider boxCollider;

    public bool slope;

    public bool superCharged;

    Transform player;
    Transform portalDestination;

    public GameObject joinedPlatform;
    public bool otherControl;

	/// <summary>
	/// Set to false once a shot platform is saved by SaveState. Respawn then keeps the saved type;
	/// a full reload restores the reset.
	/// </summary>
	bool reset = true;
    bool shot = false;
    bool initSpeedy, initBouncy, initSticky;
    PhysicMaterial noBounceMaterial;
	
	void Start()
	{
		InitPlatform();

        // Each subscription is removed in OnDestroy so the managers never call into a destroyed
        // platform.
        RespawnManager.Instance.OnRespawn += Reset;
        ObjectStateManager.Instance.OnUpdateState += SaveState;
        ReloadManager.Instance.OnReload += ResetPlatformToInit;
    }

    /// <summary>
    /// On respawn, only unsaved changes are cleared. Permanently activated moving platforms keep
    /// their position.
    /// </summary>
    public void Reset()
    {
		if (_locked == false && reset == true)
		{
			SetClear();
            shot = false;
		}

        ResetPlatformPulse();

        MovingPlatform moving = GetComponentInParent<MovingPlatform>();

        if (moving != null && moving.permActivated == false)
        {
            ResetMovingPlatform();
        }
    }

    /// <summary>
    /// A full reload ignores the saved state, gives the platform back its initial type and always
    /// resets the moving parent.
    /// </summary>
    void ResetPlatformToInit()
    {
        if (_locked == false)
        {
            shot = false;
            reset = true;
            speedy = initSpeedy;
            bouncy = initBouncy;
            sticky = initSticky;
            SetInitialProperties();
        }

        ResetPlatformPulse();
        ResetMovingPlatform();
    }

	void SaveState()
	{
        if (shot == true)
        {
            reset = false;
        }
    }

	void InitPlatform()
	{
		rend = GetComponent<Renderer>();

        // Loaded by name from a Resources folder. If that asset is missing, this holds null.
        noBounceMaterial = Resources.Load("noBounce") as PhysicMaterial;

        if (GetComponent<BoxCollider>() != null)
        {
            boxCollider = GetComponent<BoxCollider> ();
        }
        else
        {
            // Cube platforms keep their collider on the parent. If neither object has one, this is
            // null and the material assignment later fails.
            boxCollider = GetComponentInParent<BoxCollider>();//cube platforms
		}

		initSpeedy = speedy;
		initBouncy = bouncy;
		initSticky = sticky;
		// Runs before _locked is copied, so the initial type is applied even on platforms marked
		// Locked.
		SetInitialProperties();
		_locked = Locked;

        // The platform that references the other is the controller. The referenced one is marked
        // otherControl so its own collision handling stays passive.
        if(joinedPlatform != null)
        {
			otherControl = false;
			joinedPlatform.GetComponent<PlatformProperties>().otherControl = true;
        }

		// Starts every platform but a bouncy one with no bounce; SetBouncy has cleared the material.
		if (bouncy == false)
		{
			boxCollider.material = noBounceMaterial;
		}
	}

	void OnDestroy()
	{
        RespawnManager.Instance.OnRespawn -= Reset;
		ObjectStateManager.Instance.OnUpdateState -= SaveState;
        ReloadManager.Instance.OnReload -= ResetPlatformToInit;
    }
	
	void ResetMovingPlatform()
	{
		MovingPlatform movingScript = GetComponentInParent<MovingPlatform>();
		
		if (movingScript != null)
		{
			movingScript.Reset();
		}
	}

	void ResetPlatformPulse()
	{
		PulseColor pulsingScript = GetComponent<PulseColor>();

		if (pulsingScript != null)
        {
            pulsingScript.RestartPulse();
        }
	}

    /** Function responsible for ratrurning the current platform type.
     */
    public string PlatformType()
    {
        if (speedy == true)
        {
            return "speedy";
        }
        else if (bouncy == true)
        {
            return "bouncy";
        }
        else if (sticky == true)
        {
            return "sticky";
        }
        else
        {
            return "none";
        }
    }

    /** Function responsible for setting the initial platform properties.
     */
    protected void SetInitialProperties()
    {
        if (speedy == true)
        {
            SetSpeedy();
        }
        else if (bouncy == true)
        {
            SetBouncy();
        }
        else if (sticky == true)
        {
            SetSticky();
        }
        else
        {
            SetClear();
        }
    }

    /** Function responsible for changing the speed platform properties.
     */
    public void SetSpeedyValues()
    {
        speedy = true;
        bouncy = false;
        sticky = false;
        SetDefaultLayer();
    }

    /** Function responsible for changing the current platform's to 
     * speedy platform.
	 * 
     */
    public void SetSpeedy()
    {
		if (_locked == false)
		{
            if (GetComponentInChildren<NewPlatformMaterial>() != null)
            {
				GetComponentInChildren<NewPlatformMaterial>().SetPlatformMaterial(speedyMaterial);

				// A PulseColor component is required whenever a NewPlatformMaterial child exists.
				// CancelSetActiveColour restarts the pulse for the new colour.
				GetComponent<PulseColor> ().CancelSetActiveColour ();
				if (joinedPlatform != null) {
					joinedPlatform.GetComponentInChildren<NewPlatformMaterial> ().SetPlatformMaterial (speedyMaterial);
					joinedPlatform.GetComponent <PulseColor> ().CancelSetActiveColour ();
				}
            }
            else
            {
                rend.material = speedyMaterial;
            }

			SetSpeedyValues();

			if (joinedPlatform != null)
			{
				joinedPlatform.GetComponent<PlatformProperties>().SetSpeedyValues();
			}

			// A shot marks the change so SaveState can keep it past a respawn.
			boxCollider.material = noBounceMaterial;

			shot = true;
		}
    }

    /** Function responsible for changing the bounce platform properties.
     */
    public void SetBouncyValues()
    {
        speedy = false;
        bouncy = true;
        sticky = false;
        SetDefaultLayer(); 
    }

    /** Function responsible for changing the current platform's to 
     * bouncy platform.
	 * 
     */
    public void SetBouncy()
    {
		if (_locked == false)
		{
            if (GetComponentInChildren<NewPlatformMaterial>() != null)
            {
                GetComponentInChildren<NewPlatformMaterial>().SetPlatformMaterial(bouncyMaterial);

                GetComponent<PulseColor>().CancelSetActiveColour();
                if (joinedPlatform != null)
                {
                    joinedPlatform.GetComponentInChildren<NewPlatformMaterial>().SetPlatformMaterial(bouncyMaterial);
                    joinedPlatform.GetComponent<PulseColor>().CancelSetActiveColour();
                }
            }
            else
            {
                rend.material = bouncyMaterial;
            }

            SetBouncyValues();

			if (joinedPlatform != null)
			{
				joinedPlatform.GetComponent<PlatformProperties>().SetBouncyValues();
			}

			// With the material removed, the collider falls back to the default physics material.
			// Only bouncy platforms do this.
			boxCollider.material = null;
			shot = true;
		}
    }

    /** Function responsible for changing the sticky platform properties.
     */
    public void SetStickyValues()
    {
        speedy = false;
        bouncy = false;
        sticky = true;
        SetDefaultLayer();
    }

    /** Function responsible for changing the current platform's to 
    * sticky platform.
	 * 
    */
    public void SetSticky()
    {
		if (_locked == false)
		{
            if (GetComponentInChildren<NewPlatformMaterial>() != null)
            {
                GetComponentInChildren<NewPlatformMaterial>().SetPlatformMaterial(stickyMaterial);

                GetComponent<PulseColor>().CancelSetActiveColour();
                if (joinedPlatform != null)
                {
                    joinedPlatform.GetComponentInChildren<NewPlatformMaterial>().SetPlatformMaterial(stickyMaterial);
                    joinedPlatform.GetComponent<PulseColor>().CancelSetActiveColour();
                }
            }
            else
            {
                rend.material = stickyMaterial;
            }

            SetStickyValues();

			if (joinedPlatform != null)
			{
				joinedPlatform.GetComponent<PlatformProperties>().SetStickyValues();
			}

			boxCollider.material = noBounceMaterial;
			shot = true;
		}
    }

    /** Function responsible for changing the clear platform properties.
     */
    public void SetClearValues()
    {
        speedy = false;
        bouncy = false;
        sticky = false;
        SetDefaultLayer();
    }

    /** Function responsible for changing the current platform's to 
    * default platform.
	* 
    */
    public void SetClear()
    {
		// The joined partner's flags are cleared, but its material and rims are not.
		if (_locked == false)
		{
            if (GetComponentInChildren<NewPlatformMaterial>() != null)
            {
                GetComponentInChildren<NewPlatformMaterial>().ClearPlatform(clearMaterial);

                GetComponent<PulseColor>().CancelSetActiveColour();
            }
            else
            {
                rend.material = clearMaterial;
            }

            SetClearValues();

			if (joinedPlatform != null)
			{
				joinedPlatform.GetComponent<PlatformProperties>().SetClearValues();
			}
		}
    }

	void SetDefaultLayer()
    {
		//Needs to be in Default Layer for the gun mechanism to work
        gameObject.layer = LayerMask.NameToLayer("Default");
    }

    public bool IsSlope()
    {
        return slope;
    }

    /** Event responsible for attaching the player to a moving platform on contact.
     */
    void OnCollisionEnter(Collision collision)
    {
        // Only platforms under a MovingPlatform carry the player.
        MovingPlatform movingScript = GetComponentInParent<MovingPlatform>();
        
		if (movingScript == null)
		{
			return;
		}

        if (collision.gameObject.tag == "Player")
        {
            movingScript.AttachPlayer(collision.gameObject);
        }
    }

    void OnCollisionExit(Collision collision)
    {
        MovingPlatform movingScript = GetComponentInParent<MovingPlatform>();

        if (movingScript == null)
        {
            return;
        }

        if (collision.gameObject.tag == "Player")
        {
            movingScript.DetachPlayer(collision.gameObject);
        }
    }
}
