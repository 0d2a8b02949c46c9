/*
 * Keeps the shared static ControlsEnabled flag reset to true when this component starts and after
 * every scene load.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class PlayerControls : MonoBehaviour
{
	public static bool ControlsEnabled = true;

	void Awake()
	{
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void Start()
	{
		ControlsEnabled = true;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		ControlsEnabled = true;
	}
}
