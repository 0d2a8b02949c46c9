/*
 * Carries a game mode across scene loads; GameInstantiator finds it and lets its mode replace the
 * level's own. Loading the "Menu" scene destroys it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameModeOverride : MonoBehaviour {
	public GameInstantiator.GameMode GameMode;

	void Awake () {
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void Start () {
		DontDestroyOnLoad(this.gameObject);
	}

	void OnDestroy() {
		// Unsubscribing keeps the static sceneLoaded event from calling a destroyed object.
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
		string currentLevel = LevelManager.CurrentLevelName();
		if (currentLevel == "Menu") {
			if (GameMode == GameInstantiator.GameMode.BonusLevel) {
				// Leaving a bonus level for the menu records this key before the override goes
				// away.
				Blackboard.PutKey("bonuslevels", true);
			}
			Destroy(this.gameObject);
		}
	}
}
