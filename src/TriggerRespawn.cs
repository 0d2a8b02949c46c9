/*
 * Puts the player back at the active checkpoint, or at a given start point with a level reset, by
 * replacing the player object with a fresh prefab instance. Touching the trigger or calling
 * StartRespawn claims the static respawner slot and runs RespawnToCheckpoint after one physics
 * step; RespawnAtStart goes straight to Respawn(true). The static respawning flag is shared by
 * every instance and blocks overlapping runs. Respawn fades to black, rebuilds the player with its
 * permanent powers, notifies reload or respawn listeners, clears velocity, records a death and
 * fades back in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TriggerRespawn : MonoBehaviour
{
    /// <summary>
    /// Counts only level-reset respawns; each instance's Start sets it back to zero.
    /// </summary>
    public static int numRestarts { get; private set; }
    /// <summary>
    /// Last trigger to claim a respawn. If triggers A and B are both entered before one physics
    /// step, B's claim overwrites A's, so after the wait only B respawns and A logs a message.
    /// </summary>
    public static TriggerRespawn respawner;

    private PlayerShooting.firingMode previousFiringMode;
    private bool respawnResetsLevel;
    public GameObject playerPrefab;
    private RespawnManager respawnManager;
    private ReloadManager reloadManager;

    private Vector3 respawnPosition;
    private Quaternion respawnRotation;
    private Coroutine respawnCoroutine;

    /// <summary>
    /// Set true at the start of Respawn and cleared at its end or when a level load aborts it; read
    /// by every instance.
    /// </summary>
    static bool respawning = false; //Atomic variable to prevent multiple respawns.

    void Awake() 
    {
        // Statics outlive scene loads, so each instance's Awake clears them and drops any claim
        // left from the previous scene.
        respawner = null;
        respawning = false;
    }

    // Use this for initialization
    void Start()
    {
        GetReferences();
        numRestarts = 0;
    }

    void GetReferences()
    {
        reloadManager = ReloadManager.Instance;
        respawnManager = RespawnManager.Instance;

        if (respawnManager == null){
            Debug.LogError("Respawn manager could not be found");
        }
        if (reloadManager == null) {
            Debug.LogError("Reload manager could not be found");
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" && !respawning)
        {
            respawner = this;
            StartCoroutine(WaitForRespawn());
        }
    }

    /// <summary>
    /// Allows respawn trigger to occur through another script rather than using OnTriggerEnter.
    /// </summary>
    public void StartRespawn() {
        if (!respawning) {
            respawner = this;
            StartCoroutine(WaitForRespawn());
        }
    }

    IEnumerator WaitForRespawn()
    {
        //Wait for fixed update so that the respawner check below works.
        yield return new WaitForFixedUpdate();

        //If still the current respawner then execute a respawn
        if (respawner == this)
        {
            RespawnToCheckpoint();
            // Respawn has already set respawner to this before its first yield, so clearing it
            // here frees the slot for the next trigger.
            respawner = null;
        }
        else
        {
            Debug.Log("Attempted to respawn while respawning.");
        }
    }

    private void ClearPlatforms() {
        GameObject[] modifiableObjects = GameObject.FindGameObjectsWithTag("Modifiable");
        GameObject[] wallObjects = GameObject.FindGameObjectsWithTag("ModifiableWall");
        for (int i = 0; i < modifiableObjects.Length; ++i) {
            modifiableObjects[i].GetComponent<PlatformProperties>().Reset();
        }

        for (int i = 0; i < wallObjects.Length; ++i) {
            wallObjects[i].GetComponent<PlatformProperties>().Reset();
        }
    }

    private void ResetObstacles() {
        GameObject[] obstacles = GameObject.FindGameObjectsWithTag("Obstacle");
        for(int i = 0; i < obstacles.Length; ++i) {
            obstacles[i].GetComponent<Obstacle>().Reset();
        }
    }

    private void ResetSuperStickyHelper() {
        SuperSticky superSticky = FindObjectOfType<SuperSticky>();
        if(superSticky != null) {
            superSticky.ResetHelper();
        }
    }

    /// <summary>
    /// Returns the fade length so Respawn waits exactly that long; with no object named Fader it
    /// returns 0 and the wait ends on the next frame.
    /// </summary>
    private float RespawnFadeToBlack() {
        GameObject fader = GameObject.Find("Fader");
        if (fader != null) {
            return fader.GetComponent<Fade>().ShortFadeTextureIn();
        }
        return 0;
    }

    private float RespawnFadeFromBlack() {
        GameObject fader = GameObject.Find("Fader");
        if (fader != null) {
            return fader.GetComponent<Fade>().ShortFadeTextureOut();
        }
        return 0;
    }

    /// <summary>
    /// Keeps the previous mode unless bouncy or sticky was selected without being permanent while
    /// speedy is permanent. For example, bouncy with hasBouncy false and hasSpeedy true yields
    /// Speedy.
    /// </summary>
    private PlayerShooting.firingMode GetCorrectFiringMode(PlayerShooting.firingMode previousMode, bool hasSpeedy, bool hasBouncy, bool hasSticky) {
        PlayerShooting.firingMode correctMode = previousMode;

        if(previousMode == PlayerShooting.firingMode.clear && !hasSpeedy) {
            correctMode = PlayerShooting.firingMode.clear;
        }
        else if(previousMode == PlayerShooting.firingMode.bouncy && !hasBouncy && hasSpeedy) {
            correctMode = PlayerShooting.firingMode.Speedy;
        }
        else if(previousMode == PlayerShooting.firingMode.sticky && !hasSticky && hasSpeedy) {
            correctMode = PlayerShooting.firingMode.Speedy;
        }

        return correctMode;
    }


    GameObject RespawnPlayer() {
        GameObject player = PlayerSingleton.Instance.gameObject;

        // Permanent powers are read before the old player is destroyed, since the new instance
        // starts from the prefab's values.
        bool wasInfinitelySticky = player.GetComponent<PlayerShooting>().permSticky;
        bool wasInfinitelySpeedy = player.GetComponent<PlayerShooting>().permSpeedy;
        bool wasInfinitelyBouncy = player.GetComponent<PlayerShooting>().permBouncy;

        PlayerShooting.firingMode correctFiringMode = GetCorrectFiringMode(player.GetComponent<PlayerShooting>().GetCurrentFiringMode(), wasInfinitelySpeedy, wasInfinitelyBouncy, wasInfinitelySticky);
        previousFiringMode = correctFiringMode;

        ProjectileManager projectileManager = player.GetComponentInChildren<ProjectileManager>();
        if(projectileManager != null) {
            projectileManager.DestroyProjectiles();
        }

        Destroy(player);

        player = Instantiate(playerPrefab, respawnPosition, respawnRotation);
        player.name = "PlayerCapsule";

        PlayerShooting playerShooting = player.GetComponent<PlayerShooting>();

        // Both the has and perm flags come from the old perm flags, so only permanent powers
        // survive a respawn.
        playerShooting.hasSticky = wasInfinitelySticky;
        playerShooting.permSticky = wasInfinitelySticky;

        playerShooting.hasSpeedy = wasInfinitelySpeedy;
        playerShooting.permSpeedy = wasInfinitelySpeedy;

        playerShooting.hasBouncy = wasInfinitelyBouncy;
        playerShooting.permBouncy = wasInfinitelyBouncy;

        // The power is reselected at the end of the frame rather than straight after Instantiate.
        StartCoroutine(DelaySelectPreviousPower(player));

        return player;
    }

    void ResetFilterController(GameObject player) {
        FilterController filterController = player.GetComponentInChildren<FilterController>();
        filterController.startUpComplete = true;
        filterController.onPortalPull = false;
    }

    void RecordDeath() {
        GameInstantiator gameInstantiator = FindObjectOfType<GameInstantiator>();
        if(gameInstantiator != null) {
            gameInstantiator.RecordDeath();
        }
    }

    public void RespawnToCheckpoint() {
        if (respawning) { return; }

        Vector3 pos = Checkpoint.GetActivePos();
        Quaternion rotation = Checkpoint.GetActiveRotation();
        SetRespawnPositionRotation(pos, rotation);

        respawnCoroutine = StartCoroutine(Respawn());
    }

    public void RespawnAtStart(Vector3 startPosition, Quaternion startRotation) {
        // respawnResetsLevel is per instance: while a reset is already running on this trigger, a
        // second reset request does nothing.
        if (respawnResetsLevel == true) { return; }

        if (respawning) {
            Debug.Log("TriggerRespawn.cs - Cancelling current respawn because new respawn wants to restart the level.");
            // A checkpoint respawn is cancelled partway through so the restart can take over, on
            // whichever trigger runs it; the flags are cleared by hand because Respawn() would
            // otherwise exit at its guard.
            foreach (TriggerRespawn trigger in FindObjectsOfType<TriggerRespawn>()) {
                if (trigger.respawnCoroutine != null) trigger.StopCoroutine(trigger.respawnCoroutine);
            }
            respawning = false;
            respawnResetsLevel = false;
            TriggerRespawn.respawner = null;
        }
        SetRespawnPositionRotation(startPosition, startRotation);
        respawnCoroutine = StartCoroutine(Respawn(true));
    }

    void SetRespawnPositionRotation(Vector3 position, Quaternion rotation) {
        respawnPosition = position;
        respawnRotation = rotation;
    }

    void InvokeRespawnManager() {
        if (respawnManager.OnRespawn != null) {
            respawnManager.OnRespawn();
        }
    }

    void InvokeReloadManager() {
        if(reloadManager.OnReload != null) {
            reloadManager.OnReload();
        }
    }

    /// <summary>
    /// StartCoroutine runs this body up to the first yield at once, so the guard and flags take
    /// effect before the caller returns.
    /// </summary>
    public IEnumerator Respawn(bool resetLevel = false) {
        //Guard conditions to prevent multiple respawns.
        if (respawning) {
            yield break;
        }
        respawnResetsLevel = resetLevel;
        respawning = true;
        TriggerRespawn.respawner = this;

        //Fade to black, and gets the length of the fade.
        float timeFadingToBlack = RespawnFadeToBlack();
        yield return new WaitForSeconds(timeFadingToBlack);

        //Double failsafe incase this is called whilst a level switch is happening.
        if (LoadingManager.instance != null && LoadingManager.instance.isLoading == true) {
            Debug.LogWarning("TriggerRespawn.cs - Preventing player from cheating by respawning while changing level.");
            respawning = false;
            yield break;
        }

        GameObject player = RespawnPlayer();

        ResetSuperStickyHelper();

        ResetFilterController(player);

        // A level reset notifies OnReload listeners and counts a restart; a checkpoint respawn
        // notifies OnRespawn instead.
        if (resetLevel) {
            InvokeReloadManager();
            ++numRestarts;
        }
        else {
            InvokeRespawnManager();
        }

        ResetPhysics(player);

        RecordDeath();

        // The flags clear before the fade back, so a new respawn can begin while the screen is
        // still fading in.
        respawning = false;
        respawnResetsLevel = false;
        yield return new WaitForSeconds(RespawnFadeFromBlack());
    }

    void SelectPreviousBeam(GameObject player) {
        player.GetComponent<PlayerShooting>().SelectPower(previousFiringMode);
    }

    IEnumerator DelaySelectPreviousPower(GameObject player) {
        yield return new WaitForEndOfFrame();
        SelectPreviousBeam(player);
    }

    void ResetPhysics(GameObject player) {
        // The global default contact offset applies to colliders created later; the new player
        // then has its gravity reapplied and its velocity zeroed.
        Physics.defaultContactOffset = 0.005f;
        player.GetComponent<PlayerGravity>().SetNewGravity();
        player.GetComponent<Rigidbody>().velocity = new Vector3();
    }
}
