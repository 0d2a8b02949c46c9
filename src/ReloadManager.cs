/*
 * Singleton that keeps the first player position and rotation reported after each scene load.
 * ReloadLevel passes that pose to the TriggerRespawn on the object named Trigger_Respawn. OnReload
 * is a public delegate that Checkpoint subscribes to so it can clear the active checkpoint.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadManager : MonoBehaviour {
	public static ReloadManager Instance;

	public delegate void TriggerReload();
	public TriggerReload OnReload;

	private Vector3 playerInitPosition;
	private Quaternion playerInitRotation;

	private bool readyForNewPlayerPosition = true;

	private void Awake()
	{
		if (Instance == null) {
			Instance = this;
		} else {
			Destroy(gameObject);
		}
	}

	private void OnEnable()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	// Callback for when scene is loaded
	private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		readyForNewPlayerPosition = true;
	}

	public void SetPlayerInitialPosition(Vector3 initPostion, Quaternion initRotation) {
		// Only the first call after a scene load is stored; later calls are ignored until
		// OnSceneLoaded re-arms the flag.
		if (!readyForNewPlayerPosition) {
            return;
        }

		playerInitPosition = initPostion;
		playerInitRotation = initRotation;
		readyForNewPlayerPosition = false;
    }

	public void ReloadLevel() {
        GameObject respawnTrigger = GameObject.Find("Trigger_Respawn");

        if (respawnTrigger != null) {
            TriggerRespawn triggerRespawn = respawnTrigger.GetComponent<TriggerRespawn>();
			triggerRespawn.RespawnAtStart(playerInitPosition, playerInitRotation);
        }
	}
}
