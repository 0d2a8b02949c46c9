/*
 * Records a split time the first time the player enters this trigger during an attempt and shows
 * it, with the gain over the previous best, through SplitTimeCanvasScript. GetPreviousSectorTime
 * supplies that best from saved sectors, and a ReloadManager reload clears the trigger so the next
 * attempt records again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SectorTrigger : MonoBehaviour {

    public int triggerId;
    public bool alreadyTriggered { get; private set; }
    public float triggerTime { get; private set; }

    public string levelName { get; private set; }
    float lastBestTriggerTime;
    bool wasLastTrigger;

    EndLevelScoring endLevelScoring;

	// Use this for initialization
	void Start () {
        levelName = LevelManager.CurrentLevelName();
        endLevelScoring = FindObjectOfType<EndLevelScoring>();
        alreadyTriggered = false;
        ReloadManager.Instance.OnReload += ResetSectorTrigger;
	}

    void OnDestroy() {
        ReloadManager.Instance.OnReload -= ResetSectorTrigger;
    }

    void RecordSplitTime() {
        // Only the first entry in each attempt counts, and nothing is recorded without an
        // EndLevelScoring in the scene.
        if (alreadyTriggered || endLevelScoring == null) {
            return;
        }

        alreadyTriggered = true;
        triggerTime = endLevelScoring.currentTime;
        if(SplitTimeCanvasScript.instance != null) {
            SplitTimeCanvasScript.instance.DisplayTimeAndImprovement(triggerTime, GetImprovement(), wasLastTrigger);
        }

    }

    float GetImprovement() {
        // Positive when faster: a best of 42.0 and a new time of 40.5 gives 1.5.
        return lastBestTriggerTime - triggerTime;
    }

	void OnTriggerEnter(Collider col) {
        if(col.tag == "Player") {
            RecordSplitTime();
        }
    }

    public void GetPreviousSectorTime(IEnumerable<SectorSaveType> lastSectorSaves) {
        foreach(SectorSaveType sectorSave in lastSectorSaves) {
            if(sectorSave.sectorId == triggerId) {
                // wasLastTrigger stays false unless a saved sector with this triggerId is found.
                wasLastTrigger = true;
                lastBestTriggerTime = sectorSave.splitTime;
                break;
            }
        }
    }

    void ResetSectorTrigger() {
        alreadyTriggered = false;
        triggerTime = 0;
    }
}
