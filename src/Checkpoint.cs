/*
 * Marks respawn points the player activates by entering their trigger. A static field shared by
 * every instance holds the single active checkpoint. Entering a new checkpoint dims the previous
 * one and lights this one, plays a clip and flashes the player's bloom. It then fires
 * ObjectStateManager's save callback, locks current powers in and stores the player's rotation.
 * Static getters turn the active checkpoint into a respawn pose, falling back to StartLocation,
 * and each reload clears it.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	/// <summary>
	/// Null means no checkpoint has been reached since load or the last reload, which sends
	/// GetActivePos and GetActiveRotation to the StartLocation fallback.
	/// </summary>
	private static Checkpoint active;
	public GameObject platform;
	public GameObject RespawnPosition;
	public bool drewCheckpoint;
	private Color originalColor;
	public float rotationOffset;
	private ObjectStateManager objectStateManager;
	public bool activateBloom = true;

	public Wigglar wigglar;

	public void Awake()
	{
		// Cached early; it can still be null here, so StoreGameData fetches it again before use.
		objectStateManager = ObjectStateManager.Instance;
	}

	// Use this for initialization
	void Start ()
	{
		if (drewCheckpoint) {
			// Gives this renderer its own material copy before the emission colour is edited
			// below.
			gameObject.GetComponent<Renderer> ().material = new Material (gameObject.GetComponent<Renderer> ().material);
			// The lit colour is kept so ActivateDrewPlatform can restore it, and the checkpoint
			// then starts dark.
			originalColor = gameObject.GetComponent<Renderer> ().material.GetColor ("_EmissionColor");
			GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color (0, 0, 0, 0));
		}

		// Every checkpoint subscribes, so one reload clears the shared active field and returns
		// each checkpoint to its inactive look; OnDestroy removes the handler.
		ReloadManager.Instance.OnReload += ResetActiveCheckpoint;

	}

	private void ResetActiveCheckpoint() {
		if (active != null) {
			active = null;
		}
		DeactivateDrewPlatform();
		GetComponent<CheckpointParticles>().SetInactiveParticles();
	}

	private void ActivateWigglar() {
		if (wigglar != null) {
			wigglar.Activate();
		} else {
			Debug.LogWarning("Wigglar not attached to checkpoint. Check if this is intended");
		}
	}

	void OnTriggerEnter(Collider col)
	{
		// Re-entering the checkpoint that is already active does nothing, so saving, audio and
		// bloom happen once per activation.
		if (active != this && col.tag == "Player") {
			if (activateBloom) {
				FilterController filterController = col.GetComponentInChildren<FilterController>();
				// FilterController.Update sees this flag and fades a green bloom starting from
				// checkpointIntensity.
				filterController.onCheckPoint = true;
                filterController.bloom.bloomIntensity = filterController.checkpointIntensity;
            }
			ActivatePlatform(col.gameObject);
			ActivateWigglar();

			if (GameAudioManager.Instance != null) {
				GameAudioManager.Instance.PlayCheckpointClip();
			}

			StoreGameData(col);
		}
	}

	/* 
	 * 	
	 * STORE GAME DATA
	 * 
	 */

	void StoreGameData(Collider col) {
		if (objectStateManager == null) {
			objectStateManager = ObjectStateManager.Instance;
		}

		// Subscribers record their state at this moment; the null check skips the call when nobody
		// has subscribed.
		if (objectStateManager.OnUpdateState != null) {
			objectStateManager.OnUpdateState();
		}
		SetPowersPermanent();
		StoreRotation(col.gameObject);

	}

	void StoreRotation(GameObject player) {
		if (RotationHelper.Instance != null) {
			RotationHelper.Instance.StoreCurrentRotation(player);
		}
	}

	void ActivatePlatform(GameObject target)
	{
		if (target.tag == "Player") {
			// Keeps one lit checkpoint at a time by dimming the previous active one before
			// replacing it.
			if (active != null) {
				active.DeactivateDrewPlatform ();
			}
			active = this;
			if (active.gameObject.GetComponent<CheckpointParticles> ()) {
				active.gameObject.GetComponent<CheckpointParticles> ().SetActiveParticles ();
			}
			ActivateDrewPlatform ();
		}
	}

	void DeactivateDrewPlatform() {
		// Only checkpoints flagged drewCheckpoint change emission and particles; others just
		// switch CheckpointParticles.
		if (!drewCheckpoint)
			return;
		GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color (0, 0, 0, 0));
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particles.Length; i++) {
			particles[i].Stop();
			var emission = particles[i].emission;
			emission.enabled = false;
		}
	}

	void ActivateDrewPlatform() {
		if (!drewCheckpoint)
			return;
		GetComponent<Renderer>().material.SetColor("_EmissionColor", originalColor);
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particles.Length; i++) {
			// Clear drops leftover particles so the effect restarts fresh.
			particles[i].Clear();
			var emission = particles[i].emission;
			emission.enabled = true;
			particles[i].Play();
		}

	}

	private void OnDestroy() {
		// Prevents the static getters from reading a destroyed checkpoint.
		if (this == active) {
			active = null;
		}
		ReloadManager.Instance.OnReload -= ResetActiveCheckpoint;
	}

	/// <summary>
	/// Example: a checkpoint at y 2 with collider height 0.5 and no RespawnPosition yields y 3.5;
	/// with a RespawnPosition at y 5 it yields y 6.
	/// </summary>
	public static Vector3 GetActivePos()
	{
		if (active != null)
		{

			Vector3 temp;
			if (active.RespawnPosition != null) {
				temp = active.RespawnPosition.GetComponent<Transform>().position;
			} else {
				temp = active.GetComponent<Transform>().position;
				temp.y += (active.GetComponent<Collider>().bounds.size.y);
			}


			temp.y += 1;
			return temp;
		}
		else
		{
			return FindObjectOfType<StartLocation>().startPosition;
		}
	}

	public static Transform GetActiveTransform()
	{
		if (active != null)
		{
			return active.GetComponentInParent<Transform>();
		}
		else
		{
			throw new System.Exception("No active checkpoint! Place a checkpoint closer to player spawn!");
		}
	}

	public static Quaternion GetActiveRotation() {
		if (active != null) {
			Quaternion q = active.gameObject.GetComponent<Transform> ().rotation;
			// Adds rotationOffset degrees of yaw in the checkpoint's local frame, e.g. facing 90
			// with offset 180 gives 270.
			q *= Quaternion.Euler (0f, active.rotationOffset, 0f); 

			return q;
		} else {
            return FindObjectOfType<StartLocation>().startRotation;
        }
	}

	/// <summary>
	/// Powers held at activation become permanent; this method only sets the perm flags and never
	/// clears them. It looks up the tagged player rather than using the collider.
	/// </summary>
	public void SetPowersPermanent() {
		GameObject character = GameObject.FindGameObjectWithTag("Player");
		PlayerShooting shoot = character.GetComponent<PlayerShooting>();

		if (shoot.hasSpeedy && !shoot.permSpeedy) {
			shoot.permSpeedy = true;
		}
		if (shoot.hasBouncy && !shoot.permBouncy) {
			shoot.permBouncy = true;
		}
		if (shoot.hasSticky && !shoot.permSticky) {
			shoot.permSticky = true;
		}
	}
}
