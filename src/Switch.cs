/*
 * Activates its attached SwitchableObjects when the player walks in or, for colour switches, when
 * a projectile of the matching colour hits. The colour flags choose the visual, the collider mode
 * and the projection colour. A polling coroutine waits until a raycast reaches the player, then
 * colours the attached projections once. Manager events tie it to game state: OnUpdateState
 * records the current activation as permanent, Reset on respawn undoes any activation not yet
 * recorded, and reload clears that record and then resets.
 */
using UnityEngine;
using System.Collections;

public class Switch : MonoBehaviour 
{
	public SwitchableObject[] attachedObject; 
	/// <summary>
	/// Set only by InitSwitchVisuals, and true when any colour flag is on.
	/// </summary>
	private bool projectileTrigger; 
	public bool blueTrigger; 
	public bool yellowTrigger; 
	public bool redTrigger; 

	public GameObject blueSwitch;
	public GameObject redSwitch; 
	public GameObject yellowSwitch;
	GameObject currentSwitchVisual;
	SwitchPiece currentSwitchPiece;

	private BoxCollider boxCollider;

	[Header("Timed Switch")]
	public bool isTimed;
	public float deactivateTime;

	bool activated;
	/// <summary>
	/// Snapshot of activated taken at the last state update; while true, Reset leaves the switch
	/// pressed.
	/// </summary>
	bool permActivated;

	bool projectionActivated;
	bool shootable = true;


	void Awake()
	{
		// All children are hidden first so that InitSwitchVisuals can re-show only the chosen
		// colour's visual.
		DeactivateAllChildren();
		InitSwitchVisuals();

		boxCollider = GetComponent<BoxCollider>();
		// Must follow InitSwitchVisuals, which sets projectileTrigger. Colour switches need a
		// solid collider for projectile collisions; plain switches are triggers for the player.
		if (!projectileTrigger) boxCollider.isTrigger = true;
		else boxCollider.isTrigger = false;
	}

	void Start()
	{
		RespawnManager.Instance.OnRespawn += Reset;
		ReloadManager.Instance.OnReload += OnReload;
		ObjectStateManager.Instance.OnUpdateState += OnUpdateState;

		StartCoroutine(CheckPlayerInRange());
	}

	void OnDestroy()
	{
		RespawnManager.Instance.OnRespawn -= Reset;
		ReloadManager.Instance.OnReload -= OnReload;
		ObjectStateManager.Instance.OnUpdateState -= OnUpdateState;

		StopAllCoroutines();
	}

	void InitSwitchVisuals()
	{
		if (blueTrigger || yellowTrigger || redTrigger)
		{
			projectileTrigger = true;

			// With several flags set, blue wins, then red, then yellow. GetProjectionColor uses
			// the same order, but CheckSwitchHit accepts any set flag.
			if (blueTrigger)
			{
				blueSwitch.SetActive(true);
				currentSwitchVisual = blueSwitch;
			}
			else if (redTrigger)
			{ 
				redSwitch.SetActive(true);
				currentSwitchVisual = redSwitch;
			}
			else if (yellowTrigger)
			{ 
				yellowSwitch.SetActive(true);
				currentSwitchVisual = yellowSwitch;
			}

			currentSwitchPiece = currentSwitchVisual.GetComponent<SwitchPiece>();
		}
	}

	/// <summary>
	/// The first check comes after 0.25 s and then repeats every 0.25 s until a hit sets
	/// projectionActivated. Reset restarts it.
	/// </summary>
	IEnumerator CheckPlayerInRange()
	{
		float waitTime = 0.25f;

		yield return new WaitForSeconds(waitTime);

		GameObject player = PlayerSingleton.Instance.gameObject;

		while (!projectionActivated)
		{
			if (player == null)
			{
				player = PlayerSingleton.Instance.gameObject;
			}
			if (PlayerIsInRange(player))
			{
				InitSwitchableObjectsProjection();
			}

			yield return new WaitForSeconds(waitTime);
		}
	}
		
	bool PlayerIsInRange(GameObject player)
	{
		Vector3 targetPos = player.transform.position;
		// The ray is cast from the switch toward the player's position.
		Vector3 direction = transform.position.GetDirection(targetPos);
		float	range = 70.0f;
		RaycastHit hit;
		int layerMask = LayerMask.GetMask("Player");
		// Only the Player layer is tested within 70 units, so other geometry does not block the
		// ray. A hit counts on the player object or a collider directly under it.
		if (Physics.Raycast(transform.position, direction, out hit, range, layerMask))
		{
			if (hit.collider.gameObject == player || hit.collider.transform.parent.gameObject == player)
			{
				projectionActivated = true;
				return true;
			}
		}
		return false;
	}

	SwitchPlatformProjection.ProjectionColor GetProjectionColor()
	{
		// Blue is the fallback when no colour flag is set.
		SwitchPlatformProjection.ProjectionColor projectionColor = SwitchPlatformProjection.ProjectionColor.blue;
		if (blueTrigger) projectionColor = SwitchPlatformProjection.ProjectionColor.blue;
		else if (redTrigger) projectionColor = SwitchPlatformProjection.ProjectionColor.red;
		else if (yellowTrigger) projectionColor = SwitchPlatformProjection.ProjectionColor.yellow;

		return projectionColor;
	}

	void InitSwitchableObjectsProjection()
	{
		for (int i = 0; i < attachedObject.Length; ++i)
		{
			if (attachedObject[i] != null && attachedObject[i].projection != null)
			{
				 attachedObject[i].projection.SetColour(GetProjectionColor());
			}
		}
	}

	void DeactivateAllChildren()
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Presses are ignored while activated. The first array entry must be set, while later null
	/// entries are skipped. The collider turns off, so no new hit arrives until Reset.
	/// </summary>
	public void Trigger()
	{
		if (activated) return;

		if (attachedObject.Length == 0 || attachedObject[0] == null)
		{
			Debug.LogError("Switch was hit but there was nothing attached to activate");
			return;
		}

		for (int i = 0; i < attachedObject.Length; ++i)
		{
			if (attachedObject[i] != null)
			{
				attachedObject[i].Activate();
			}
		}

		// Timed deactivation switches off only the attached objects; activated and the collider
		// stay as they are until Reset.
		if (isTimed) StartCoroutine(TimedDeactivation());

		if (currentSwitchPiece != null) currentSwitchPiece.Activate();
		activated = true;
		boxCollider.enabled = false;
		GameAudioManager.Instance.PlaySwitchAudio();
	}

	void DeactivateAllAttachedObjects()
	{
		for (int i = 0; i < attachedObject.Length; ++i)
		{
			if (attachedObject[i] != null)
			{
				attachedObject[i].Deactivate();
			}
		}
	}

	IEnumerator TimedDeactivation()
	{
		yield return new WaitForSeconds(deactivateTime);
		DeactivateAllAttachedObjects();
	}

	/// <summary>
	/// A switch pressed before this call survives later respawns.
	/// </summary>
	void OnUpdateState()
	{
		permActivated = activated;
	}

	void OnReload()
	{
		permActivated = false;
		Reset();
	}

	/// <summary>
	/// The switch is restored only if it was not made permanent; the range polling restarts.
	/// </summary>
	void Reset()
	{
		if (!permActivated)
		{
			activated = false;
			projectionActivated = false;
			boxCollider.enabled = true;
			// This also cancels a pending TimedDeactivation, so the attached objects are not
			// deactivated after the reset.
			StopAllCoroutines();
			StartCoroutine(CheckPlayerInRange());
			if (currentSwitchPiece != null) currentSwitchPiece.Reset();
		}
	}

	/// <summary>
	/// Speedy projectiles match blue, Sticky yellow and Bouncy red.
	/// </summary>
	bool CheckSwitchHit(PlayerProjectile.ProjectileType projType)
	{
		return (projType == PlayerProjectile.ProjectileType.Speedy && blueTrigger)
	      		|| (projType == PlayerProjectile.ProjectileType.Sticky && yellowTrigger)
	      		|| (projType == PlayerProjectile.ProjectileType.Bouncy && redTrigger);
	}
		

	void OnCollisionEnter(Collision collision)
	{
		// Projectiles are matched by clone name, then by type.
		if (projectileTrigger && shootable && collision.gameObject.name == "Projectile(Clone)")
		{
			PlayerProjectile.ProjectileType projType = collision.gameObject.GetComponent<PlayerProjectile>().type;	// Check the projectiles type
			if (CheckSwitchHit(projType))
			{
				Trigger();
			}
		}
	}

	/// <summary>
	/// For plain switches the collider is a trigger, so walking in presses it.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			Trigger();
		}
	}
}
