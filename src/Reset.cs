/*
 * Respawns the player at the last checkpoint through the object named Trigger_Respawn while
 * AllowRespawn is true; only the first instance becomes Instance.
 */
using UnityEngine;

public class Reset : MonoBehaviour {

    public static Reset Instance;
    public bool AllowRespawn = true;

	void Awake () {
		
        if(Instance == null) {
            Instance = this;
        }


	}

    public void RespawnIfPossible() {

        if (AllowRespawn) {
            GameObject respawn = GameObject.Find("Trigger_Respawn");
            if (respawn != null) {
                TriggerRespawn tr = respawn.GetComponent<TriggerRespawn>();
                tr.RespawnToCheckpoint();
            }
        }
    }
}
