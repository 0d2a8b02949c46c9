using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that drives fades, the optional score screen, the loading screen and the
/// async scene load.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	public static LoadingManager instance { get; protected set; }

	private bool ScoreScreenShown = false;
	/// <summary>
	/// Static, so the flag is shared by every instance. Only the live instance clears it on
	/// destroy.
	/// </summary>
	private static bool currentlyLoading = false;
	private PlayerProgressManager progressManager;

	public bool isLoading { get { return currentlyLoading; } }

	public bool menuStartLevelSelect = false;
	public bool bonusLevelSelect = false;
	public bool speedRunSelect = false;

	public int sectorNumber = 1;	// 1 = A, 2 = B, 3 = C, 4 = D, 5 = E

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			// The duplicate is destroyed at the end of the frame, so the DontDestroyOnLoad below
			// has no lasting effect on it.
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		progressManager = PlayerProgressManager.Instance;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			currentlyLoading = false;
		}

		StopAllCoroutines();
	}

	public void LoadNextLevel()
	{
		GameModeOverride gameModeOverride = FindObjectOfType<GameModeOverride>();

		if(gameModeOverride != null && gameModeOverride.GameMode == GameInstantiator.GameMode.Speedrun)
		{
			string level = FindObjectOfType<SpeedrunLevelOrderGenerator>().GetNextLevel();

			if(level != null)
			{
				LoadLevel(level);
			}
			else
			{
				Debug.LogWarning("Next level is null. TODO finish speedrun");
				FindObjectOfType<SpeedrunLevelOrderGenerator>().EndSpeedrun();
			}
		}
		else
		{
			int nextLevel = SceneManager.GetActiveScene().buildIndex + 1;
			GameInstantiator gameInstantiator = FindObjectOfType<GameInstantiator>();

			if (gameInstantiator != null)
			{
				nextLevel = gameInstantiator.NextLevelIndex;
			}

			// Build index 21 ends the run. Story mode goes to the end sequence and every other
			// mode goes to the menu.
			if (nextLevel == 21)
			{
				if (gameModeOverride != null && gameModeOverride.GameMode == GameInstantiator.GameMode.Story)
				{
					LoadEndSequence();
				}
				else
				{
					LoadMenu();
				}
			}
			else if (progressManager != null && nextLevel > 0 && progressManager.CheckLevelUnlocked(nextLevel - 1) ||
				(progressManager == null || (gameModeOverride != null && gameModeOverride.GameMode == GameInstantiator.GameMode.Story)))                
			{
				/*
				 * If there is no progress manager, it is safe to assume story mode or no
				 * such level will exist that has an index higher than the first level
				 * eg, TitleScreen.
				 */
				LoadLevel(nextLevel);
			}
			else
			{
				LoadMenu();
			}
		}
	}

	public void LoadLevel (int level)
	{
		StartCoroutine(LoadScene(level));
	}

	public void LoadLevel (string level)
	{
		StartCoroutine(LoadScene(level));
	}

	void TrySendAnalytics()
	{
		GameInstantiator gameInstantiator = FindObjectOfType<GameInstantiator>();

		if (gameInstantiator != null)
		{
			gameInstantiator.UploadAnalytics();
		}
	}

	/// <summary>
	/// While a load is running, another call only waits one fixed update. Otherwise the order is
	/// fade out, score screen, fade again if it was shown, load, then fade in.
	/// </summary>
	IEnumerator LoadScene<T>(T scene)
	{
		if (!currentlyLoading)
		{
			TrySendAnalytics();
			// Starts loading the level and shows a loading screen, which is set to not unload in the async load, so this IEnumerator handles unloading the load screen when done.
			// For some reason, starting a separate IEnumerator here doesn't work, so its all done within the one
			currentlyLoading = true;
			int oldScene = GetOldScene();
			yield return FadeToBlack();

			yield return ShowScoreScreen(oldScene);
			if (ScoreScreenShown)
			{
				yield return FadeToBlack();
			}

			yield return AsyncLoadNextScene<T>(scene);
			yield return FadeFromBlack();
			ScoreScreenShown = false;
			currentlyLoading = false;
		}

		yield return new WaitForFixedUpdate();
	}
	
	/// <summary>
	/// Clearing the flag first means these loads always start, even mid-load, alongside any load
	/// coroutine still running.
	/// </summary>
	public void LoadMenu()
	{
		currentlyLoading = false;
		LoadLevel("Menu");
	}

	public void LoadCredits()
	{
		currentlyLoading = false;
		LoadLevel("Credits");
	}

	public void LoadEndSequence()
	{
		currentlyLoading = false;

		if (progressManager != null)
		{
			progressManager = PlayerProgressManager.Instance;
			progressManager.SkipNextNotifications();
		}

		LoadLevel("EndSequence");
	}

	public void ReloadLevel(string name)
	{
		currentlyLoading = false;
		// Stops this manager's coroutines, including an unfinished load, before starting again.
		StopAllCoroutines();
		LoadLevel(name);
	}

	// Shows the score screen
	private IEnumerator ShowScoreScreen(int oldScene)
	{
		GameObject ScoreSystem = GameObject.Find("ScoreSystem");
		// If there is a score screen to show and it has info to display,
		if (ScoreSystem != null && ScoreSystem.GetComponent<EndLevelScoring>().validScore)
		{
			// This load replaces the level scene, so ScoreSystem must outlive it for the score
			// screen to read it.
			yield return SceneManager.LoadSceneAsync("ScoreScreen");
			yield return FadeFromBlack();
			ScoreScreenShown = true;
			ScoreScreen ScoreScreenScript = FindObjectOfType<ScoreScreen>();
			if (ScoreScreenScript != null)
			{
				yield return StartCoroutine(ScoreScreenScript.WaitToContinue());
			}
		}
	}

	// Handles actual level loading, waits for the load screen to finish loading, starts loading, waits for the level to load, then blanks the loading screen.
	private IEnumerator AsyncLoadNextScene<T>(object scene)
	{
		yield return SceneManager.LoadSceneAsync("LoadingScreen");

		if (progressManager != null)
		{
			progressManager.UpdatePlayerProgress();

			if (!progressManager.CheckSkipNotifications())
			{
				// Waits only while a notification is showing but has not yet finished
				// transitioning in.
				while(!progressManager.notificationTransitionedIn && progressManager.notificationShowing)
				{
					yield return null;
				}
			}
		}

		AsyncOperation sceneLoad;

		if (scene is string || scene is string)
		{
			sceneLoad = SceneManager.LoadSceneAsync((string)scene);
		}
		else if(scene is int)
		{
			// An index at or past the build count falls back to scene 0.
			if((int)scene >= SceneManager.sceneCountInBuildSettings)
			{
				Debug.LogWarning("Tried to load a scene that didn't exist: " + scene + ". Loading scene 0 instead.");
				sceneLoad = SceneManager.LoadSceneAsync(0);
			}
			else
			{
				sceneLoad = SceneManager.LoadSceneAsync((int)scene);
			}
		}
		else
		{
			throw new Exception("Unrecognized type in AsyncLoadNextScene: " + typeof(T));
		}

		bool fading = false;
		// With activation held, progress stops at 0.9, which is why the fade below triggers at
		// 0.9.
		sceneLoad.allowSceneActivation = false;

		if(progressManager != null)
		{
			while(progressManager.notificationShowing)
			{
				yield return null;
			}
		}

		while (!sceneLoad.isDone)
		{
			if (!fading && sceneLoad.progress >= .9f)
			{
				fading = true;
				if (Fade.instance != null)
				{
					yield return new WaitForSeconds(Fade.instance.ShortFadeTextureIn());
				}
				sceneLoad.allowSceneActivation = true;
			}
			else
			{
				yield return null;
			}
		}

		GameObject LoadingScreenManager = GameObject.Find("LoadingScreenManager");
		Destroy(LoadingScreenManager);
	}

	// Fades to black
	private IEnumerator FadeToBlack(bool shortFade = false)
	{
		Fade Fader = Fade.instance;
		if (Fader != null)
		{
			float fadeTime = 0;

			if(shortFade)
			{
				fadeTime = Fader.ShortFadeTextureIn();
			}
			else
			{
				fadeTime = Fader.LongFadeTextureIn();
			}

			yield return new WaitForSeconds(fadeTime);
		}
	}

	// Fades back to normal
	private IEnumerator FadeFromBlack()
	{
		Fade Fader = Fade.instance;
		if (Fader != null)
		{
			float fadeTime = Fader.LongFadeTextureOut();
			yield return new WaitForSeconds(fadeTime);
		}
		else
		{
			Debug.Log("Did not find fader.");
		}
	}

	// Gets the current scene index
	private int GetOldScene()
	{
		return SceneManager.GetActiveScene().buildIndex;
	}
}
