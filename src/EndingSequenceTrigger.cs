/*
 * Starts the level's ending sequence when an object tagged Player enters the trigger and the
 * ending is not yet active. It blocks pausing, respawning and level reloads, tells the shared
 * EnvironmentController to begin the ending, and enables colliderWalls, hidden since Awake.
 * Without an EnvironmentController the trigger removes itself in Start.
 */
using UnityEngine;

public class EndingSequenceTrigger : MonoBehaviour {
    private EnvironmentController envController;
    public GameObject colliderWalls;

    // Use this for initialization
    void Awake() {
        colliderWalls.SetActive(false);
    }

    void Start() {
        envController = EnvironmentController.Instance;
        if (envController == null) {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other) {
        if ((other.tag == "Player") && !envController.endingSequenceActived) {
            StartEndingSequence();
        }
    }

    void StartEndingSequence() {
        Pause.allowPaused = false;
        Reset.Instance.AllowRespawn = false;
        FindObjectOfType<LevelChanger>().allowReload = false;
        envController.ActivateEndingSequence();
        colliderWalls.SetActive(true);
    }

}
