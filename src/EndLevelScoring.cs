using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The level timer on the "ScoreSystem" object. It counts game time from the player's first move
/// to the level's end, and keeps the level's split times until the score screen saves them.
/// </summary>
public class EndLevelScoring : MonoBehaviour {
	public float currentTime;
	public bool validScore;
	/// <summary>
	/// Name and build index of the level the object was made in; they stay when it outlives the
	/// level.
	/// </summary>
	public string levelName;
	public int levelId;

	bool timerStarted;
	bool timerRunning;
	/// <summary>
	/// Sector id to split time, taken from the SectorTriggers passed at the level's end.
	/// </summary>
	Dictionary<int, float> splitTimes = new Dictionary<int, float>();

	void Awake() {
		levelName = LevelManager.CurrentLevelName();
		levelId = LevelManager.CurrentLevelId();
	}

	void Start() {
		// Every trigger gets the saved splits, so it can show how it compares with them.
		IEnumerable<SectorSaveType> lastSectorSaves = SQLInterface.LoadSectorTimes(levelName).ToList();
		foreach (SectorTrigger sectorTrigger in FindObjectsOfType<SectorTrigger>()) {
			sectorTrigger.GetPreviousSectorTime(lastSectorSaves);
		}

		if (ReloadManager.Instance != null) {
			ReloadManager.Instance.OnReload += ResetTimer;
		}
	}

	void OnDestroy() {
		if (ReloadManager.Instance != null) {
			ReloadManager.Instance.OnReload -= ResetTimer;
		}
	}

	void Update() {
		if (timerRunning) {
			currentTime += Time.deltaTime;
		}
	}

	public void StartTimer() {
		timerStarted = true;
		timerRunning = true;
	}

	public bool TimerStarted() {
		return timerStarted;
	}

	/// <summary>
	/// Stops the timer at the level's end; only a completed level gives a score to show and save.
	/// </summary>
	public void ValidateScore(bool levelComplete) {
		timerRunning = false;
		validScore = levelComplete;
	}

	/// <summary>
	/// Keeps the object through the next scene load, so the score screen can read it after the
	/// level is gone.
	/// </summary>
	public void IgnoreLevelLoad() {
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Must run while the level still exists, as it reads the level's SectorTriggers.
	/// </summary>
	public void RequestSaveSplitTimes() {
		splitTimes.Clear();
		foreach (SectorTrigger sectorTrigger in FindObjectsOfType<SectorTrigger>()) {
			if (sectorTrigger.alreadyTriggered) {
				splitTimes[sectorTrigger.triggerId] = sectorTrigger.triggerTime;
			}
		}
	}

	/// <summary>
	/// Replaces the level's saved splits with those kept by RequestSaveSplitTimes.
	/// </summary>
	public void ActuallySaveSplitTimes() {
		SQLInterface.DeleteOldSectorsForLevel(levelName);
		foreach (KeyValuePair<int, float> split in splitTimes) {
			SQLInterface.SaveSingleSector(split.Key, levelName, split.Value);
		}
	}

	void ResetTimer() {
		currentTime = 0;
		timerStarted = false;
		timerRunning = false;
	}
}
