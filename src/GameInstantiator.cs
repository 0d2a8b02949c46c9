using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

/// <summary>
/// This manages multiple scripts/base UI objects that are needed for a level, but don't really
/// require a reference to properly "run".  This should be added to a scene before the level begins.
/// </summary>
public class GameInstantiator : MonoBehaviour {
	public int NextLevelIndex;
	public GameObject PowerupUIObject;
	public GameObject LoadingManagerObject;
	public GameObject LevelManagerObject;
	public GameObject CrosshairObject;
	public GameObject PauseManagerObject;
	public GameObject FaderObject;
	public GameObject InControlObject;
	public GameObject GameManagerObject;
	public GameObject ScoreSystemObject;
	public GameObject SplitTimeCanvasObject;
	public GameMode LevelGameMode;

	public int Deaths {
		get; protected set;
	}
	public GameMode TrueGameMode {
		get; private set;
	}
	
	/// <summary>
	/// Name of the level this instance was made in. It is checked on every scene load and before
	/// any analytics upload.
	/// </summary>
	string CreatedLevel;
	bool HasLoaded; // This is to prevent destroying the first instance of GameInstantiator itself
	bool levelSuccessful; // To prevent uploading failed analytics when completing the level
	bool analyticsUploaded; // To prevent uploading analytics more than once

	public enum GameMode {
		TimeAttack, Tutorial, SingleLevel, BonusLevel, Story, ScoreScreenNoScore, Speedrun, Ignore, None
	}

	private void Awake() {
		CreatedLevel = LevelManager.CurrentLevelName();
		InitGameMode(LevelGameMode);
		DontDestroyOnLoad(this.gameObject);
		// Uses TrueGameMode, so an override also decides whether the level id is saved.
		if (TrueGameMode == GameMode.Story || TrueGameMode == GameMode.Tutorial || TrueGameMode == GameMode.TimeAttack) {
			SaveDataManager.SaveGameLevelId(LevelManager.CurrentLevelId());
		}

		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	private void OnDestroy() {
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	/// <summary>
	/// The instance survives into the score screen scenes. The first callback arrives for the
	/// created level itself and only sets HasLoaded. Any other scene, or a later reload of the
	/// created level, destroys it.
	/// </summary>
	private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
		string currentLevel = LevelManager.CurrentLevelName();
		if (currentLevel != "ScoreScreen_Update1" && currentLevel != "ScoreScreen" && currentLevel != CreatedLevel) {
			Destroy(this.gameObject);
		} else if (HasLoaded && currentLevel == CreatedLevel) {
			Destroy(this.gameObject);
		} else {
			HasLoaded = true;
		}
	}

	/// <summary>
	/// Single and bonus levels return to build index 0. Every other mode goes to the next build
	/// index.
	/// </summary>
	private void DetermineNextLevel(GameMode currentGameMode) {
		switch(currentGameMode) {
			case GameMode.SingleLevel:
			case GameMode.BonusLevel:
				NextLevelIndex = 0; // Next level is the Main Menu
				break;
			default:
				NextLevelIndex = SceneManager.GetActiveScene().buildIndex + 1;
				break;
		}
	}

	private void InitGameMode(GameMode currentGameMode) {
		// Runs before the override check, so the common objects exist whatever mode results.
		InitCommon();
		TrueGameMode = currentGameMode;

		// A GameModeOverride carried over from an earlier scene wins over LevelGameMode.
		GameModeOverride gmo = FindObjectOfType<GameModeOverride>();
		if (gmo != null) {
			// Overrides the current game mode with the overrides one
			TrueGameMode = gmo.GameMode;
		}

		// Tutorial, Story and Speedrun get no score system or split timer. Ignore and any unlisted
		// mode log an error and get the time attack setup.
		switch(TrueGameMode) {
			case GameMode.TimeAttack:
			case GameMode.SingleLevel:
			case GameMode.BonusLevel:
			case GameMode.ScoreScreenNoScore:
				InitTimeAttack();
				break;
			case GameMode.Tutorial:
			case GameMode.Story:
			case GameMode.Speedrun:
				break;
			default:
				Debug.LogError("Unknown gamemode: " + TrueGameMode + ". Defaulting to TimeAttack");
				InitTimeAttack();
				break;
		}

		DetermineNextLevel(TrueGameMode);
	}

	private void InitTimeAttack() {
		/* End level scoring */
		GameObject scoreSystem = CreateIfNotExists(ScoreSystemObject, "ScoreSystem");
		if (scoreSystem != null) {
			// Only reached when the ScoreSystem was created here; an existing one found by name is
			// left as it is.
			scoreSystem.GetComponent<EndLevelScoring>().IgnoreLevelLoad(); // Don't show/load score screen.
		}

		/* Split Time System */
		CreateIfNotExists(SplitTimeCanvasObject, "SplitTimeCanvas");
	}

	private void InitCommon() {
		CreateIfNotExists(PowerupUIObject, "PowerupUI");
		CreateIfNotExists(LoadingManagerObject, "LoadingManager");
		CreateIfNotExists(CrosshairObject, "Crosshair");
		CreateIfNotExists(PauseManagerObject, "PauseManager");
		CreateIfNotExists(LevelManagerObject, "LevelManager");
		CreateIfNotExists(FaderObject, "Fader");
		CreateIfNotExists(InControlObject, "InControl");
		CreateIfNotExists(GameManagerObject, "GameManager");
	}

	/// <summary>
	/// Create and object that does not already exist.
	/// </summary>
	/// <returns>The object that was created. Returns null if object already exists.</returns>
	/// <param name="ObjToCreate">Object to create.</param>
	/// <param name="ObjName">The name that the object should be</param>
	private GameObject CreateIfNotExists(GameObject ObjToCreate, string ObjName) {
		// Existence is checked by name through GameObject.Find, which sees only active objects.
		// Renaming the clone keeps later checks matching.
		GameObject returnValue = null;
		if (GameObject.Find(ObjName) == null) {
			returnValue = Instantiate(ObjToCreate);
			returnValue.name = ObjName;
		}
		return returnValue;
	}

	public int RecordDeath() {
		// Returns the new count, e.g. 1 after the first death.
		return ++Deaths;
	}

	public void RecordLevelComplete(bool wasTriggered, bool levelComplete) {
		// Analytics treat the level as completed purely from wasTriggered.
		levelSuccessful = wasTriggered;
	}

	/// <summary>
	/// This actually uploads to Analytics.
	/// </summary>
	public void UploadAnalytics() {
		// Uploads at most once per instance, and only while still in CreatedLevel. Calls from the
		// score screen just log.
		if (analyticsUploaded || LevelManager.CurrentLevelName() != CreatedLevel) {
			Debug.LogWarning("Analytics not uploading. analyticsUploaded = "
				+ analyticsUploaded + " | level = " + LevelManager.CurrentLevelName());
			return;
		}

		// Speedrun sends no event but is still marked uploaded, so later calls are ignored.
		if (TrueGameMode != GameMode.Speedrun) {
			// Falls back to time since scene load when no EndLevelScoring exists; TimerExists
			// records which source was used.
			float levelTime = Time.timeSinceLevelLoad;
			bool timerExists = false;
			EndLevelScoring els = FindObjectOfType<EndLevelScoring>();
			if (els != null) {
				timerExists = true;
				levelTime = els.currentTime;
			}

			if (levelSuccessful) {
				SendLevelAnalytics(levelTime, timerExists);
			} else {
				SendLevelFailedAnalytics(levelTime, timerExists);
			}
		}

		analyticsUploaded = true;
	}

	private void SendLevelAnalytics(float levelTime, bool timerExists) {
		// Event names carry the level name, so each level reports under its own event.
		string evt = "Completed " + CreatedLevel;
		AnalyticsResult result;

		var eventDict = new Dictionary<string, object>();
		eventDict.Add("LevelTime", levelTime);
		eventDict.Add("TimerExists", timerExists);
		eventDict.Add("Respawns", Deaths);
		eventDict.Add("Restarts", TriggerRespawn.numRestarts);

		result = Analytics.CustomEvent(evt, eventDict);

		Debug.Log("Analytics output: " + result);
	}

	private void SendLevelFailedAnalytics(float levelTime, bool timerExists) {
		string evt = "Failed " + CreatedLevel;
		AnalyticsResult result;

		var eventDict = new Dictionary<string, object>();
		eventDict.Add("LevelTime", levelTime);
		eventDict.Add("TimerExists", timerExists);
		eventDict.Add("Respawns", Deaths);
		eventDict.Add("Restarts", TriggerRespawn.numRestarts);

		result = Analytics.CustomEvent(evt, eventDict);

		Debug.Log("Analytics output: " + result);
	}
}
