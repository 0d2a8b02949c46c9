using UnityEngine;

/// <summary>
/// Restarts or skips the current level. The ending sequence clears allowReload so the ending
/// cannot be interrupted.
/// </summary>
public class LevelChanger : MonoBehaviour {
	public bool allowReload = true;

	/// <summary>
	/// Back to the level's start, the same way the pause menu's Reload does it.
	/// </summary>
	public void RestartLevel() {
		if (allowReload) {
			ReloadManager.Instance.ReloadLevel();
		}
	}

	public void SkipLevel() {
		LoadingManager.instance.LoadNextLevel();
	}
}
