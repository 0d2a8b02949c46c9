using UnityEngine;
using System.Collections;

/// <summary>
/// Controls the showing and hiding of a hint, along with the animations associated with it.
/// </summary>
public class HintSystem : MonoBehaviour {

    public GameObject hintObject;

    private GameObject CollidingPlayer;

    private Preferences preferencesManager;

    private GameHintCanvas hintCanvas;

    [SerializeField]
    [Tooltip("Number of deaths required to show this hint.")]
    private int DeathsToShow;

    /// <summary>
    /// Cleared when no hint object is assigned, which also skips positioning on the canvas.
    /// </summary>
    private bool active = true;

    /// <summary>
    /// Seconds the hint stays up after the player leaves the trigger before it transitions out.
    /// </summary>
    public float hintActiveTime = 4f;

	// Use this for initialization
	void Start ()
    {

        preferencesManager = Preferences.Instance;
        hintCanvas = GameHintCanvas.Instance;

        CheckHintsSet();

        if(active)
        {
            // Assumes GameHintCanvas.Instance exists; a null canvas here throws before the reload
            // and respawn subscriptions below are made.
            hintCanvas.InitHintsPosition(hintObject.transform);
        }

        ReloadManager.Instance.OnReload += OnReload;
        RespawnManager.Instance.OnRespawn += OnRespawn;

    }

    /* Stop all coroutines on reload */

    void OnReload()
    {
        // Cancels any pending delayed hide so it does not fire after the level state changes.
        StopAllCoroutines();

        if (hintObject != null)
        {
            hintObject.SetActive(false);
        }
    }

    /* Stop all coroutines on respawn */

    void OnRespawn()
    {
        StopAllCoroutines();

        if (hintObject != null)
        {
            hintObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();

        if (hintObject != null)
        {
            hintObject.SetActive(false);
        }

        // Both managers must still exist when this object is destroyed, or these unsubscriptions
        // throw.
        ReloadManager.Instance.OnReload -= OnReload;
        RespawnManager.Instance.OnRespawn -= OnRespawn;
    }

    

    /* Check if the Hint Object has been set in the inspector */

    void CheckHintsSet() {

        if(hintObject == null)
        {
            // Disables the trigger so OnTriggerEnter never calls ShowHint with a null hint object.
            GetComponent<BoxCollider>().enabled = false;
            active = false;

            Debug.LogError(gameObject.name + " has not set a hint. This needs to be fixed for the hint to work properly");
        }

    }

    /* Make the hints appear when player collides */

    void OnTriggerEnter(Collider col)
    {

        // Searched on every trigger entry; with no GameInstantiator the death count is treated as
        // zero, so only hints needing zero deaths show.
        GameInstantiator gameInstantiator = FindObjectOfType<GameInstantiator>();

        int playerDeaths = 0;

        if(gameInstantiator != null)
        {
            playerDeaths = gameInstantiator.Deaths;
        }

        // DeathsToShow is a minimum, so a value of 0 shows the hint on the first entry.
        if (col.tag == "Player" && playerDeaths >= DeathsToShow)
        {
            ShowHint();
        }

    }

    /* Reset hints on player exit */

    void OnTriggerExit(Collider col)
    {

        if (col.tag == "Player")
        {
            HideHint();
        }

    }

    /* Show the hint */

    private void ShowHint()
    {
        if (preferencesManager != null && hintCanvas != null)
        {
            // Cancels a delayed hide left by an earlier exit, so it cannot hide the hint shown again.
            StopAllCoroutines();
            hintCanvas.TransitionIn(hintObject.transform);
            hintObject.SetActive(true);
        }     
    }

    /* Hide the Hint*/

    private void HideHint()
    {
        // Each exit starts a new coroutine; showing the hint again cancels a pending one.
        StartCoroutine(TransitionAfterDelay(hintObject.transform));
    }

    IEnumerator TransitionAfterDelay(Transform hintTransform)
    {
        yield return new WaitForSeconds(hintActiveTime);

        if (hintCanvas != null)
        {
            hintCanvas.TransitionOut(hintObject.transform);
        }
    }

}
