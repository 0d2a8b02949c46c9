using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Names the level being played and loads the next one where there is no LoadingManager.
/// </summary>
public class LevelManager : MonoBehaviour {
	public static string CurrentLevelName() {
		return SceneManager.GetActiveScene().name;
	}

	/// <summary>
	/// The build index of the active scene, which is also the id a story save keeps.
	/// </summary>
	public static int CurrentLevelId() {
		return SceneManager.GetActiveScene().buildIndex;
	}

	/// <summary>
	/// Goes to the level's GameInstantiator NextLevelIndex, or to the next build index when the
	/// scene has no GameInstantiator.
	/// </summary>
	public void LoadNextLevel() {
		int nextLevel = CurrentLevelId() + 1;
		GameInstantiator gameInstantiator = FindObjectOfType<GameInstantiator>();
		if (gameInstantiator != null) {
			nextLevel = gameInstantiator.NextLevelIndex;
		}
		SceneManager.LoadSceneAsync(nextLevel);
	}
}
