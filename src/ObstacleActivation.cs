/*
 * A trigger area that activates its parent Obstacle the first time the player enters.
 */
using UnityEngine;

public class ObstacleActivation : MonoBehaviour
{
    private Obstacle obstacle;

    // Start is called before the first frame update
    void Awake()
    {
        obstacle = GetComponentInParent<Obstacle>();
        if (obstacle == null)
        {
            Debug.LogError("Obstacle activation area is not attached to an obstacle. Please remedy");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // IsActivated keeps later entries from re-running Activate until Reset clears the flag.
        if (other.gameObject.tag == "Player" && !obstacle.IsActivated())
        {
            obstacle.Activate();
        }
    }
}
