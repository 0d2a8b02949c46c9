/*
 * Pauses and resumes the game. Pausing saves Time.timeScale and sets it to zero, shows the pause
 * object, moves to the paused mixer snapshot, pauses AudioListener and frees the cursor, and
 * unpausing reverses these steps. The static paused flag exposes the state, and allowPaused can
 * block toggling. While paused, Update keeps the pause canvas selection in step with the input
 * mode.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Pause : MonoBehaviour
{
	public static bool paused;
    public static bool allowPaused = true;
    public GameObject PauseObject;
	public GameObject pauseMain;

	public AudioMixerSnapshot pausedSnapshot;
    public AudioMixerSnapshot unpausedSnapshot;

    UnityEngine.EventSystems.EventSystem es;

	/// <summary>
	/// Restored on unpause. It starts at 1, so the unpause in Start sets normal speed.
	/// </summary>
	float lastTimeScale = 1;

    private Preferences preferences;

	bool controllerPauseMenu;

    // Use this for initialization
    void Start()
    {
		// Hides and locks the cursor and deactivates the pause object at scene start.
		UnpauseGame(true);
        preferences = Preferences.Instance;
        allowPaused = true;
    }

	void OnDestroy()
	{
		// Unpausing on destroy keeps a scene change made while paused from leaving time frozen and
		// audio paused.
		UnpauseGame(false);
	}

    void Update()
    {
        if (preferences != null && paused)
        {
            if (preferences.controllerInput)
            {
                if (!controllerPauseMenu)
                {
                    // Controller input selects the first selectable once per pause, and mouse or
                    // keyboard input clears the selection again.
                    es.SetSelectedGameObject(es.firstSelectedGameObject);
                    controllerPauseMenu = true;

                }
            }
			else
            {
                es.SetSelectedGameObject(null);
                controllerPauseMenu = false;
            }
        }
    }

	public void TogglePause()
	{
        if (!allowPaused) {return;}

        if (!paused)
        {
            PauseGame();
            es.SetSelectedGameObject(null);
        }
	    else
        {
            // Toggling back only works from the main pause page, so sub-menus must be left first.
            if (pauseMain.activeSelf)
            {
                // The player's bindings are refreshed before play resumes.
                GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInput>().UpdateBindings();
                UnpauseGame(true);
                controllerPauseMenu = false;
            }
        }
    }

    void PauseGame()
	{
        pausedSnapshot.TransitionTo(0.01f);

        lastTimeScale = Time.timeScale;

		Time.timeScale = 0;
		paused = true;
		PauseObject.SetActive(true);

        // Looked up by name on each pause, and Update and TogglePause use it only while paused,
        // after this line has set it.
        es = GameObject.Find("Pause_Canvas_EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>();

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        AudioListener.pause = true;
	}

	public void UnpauseGame(bool HideMouse)
    {
        unpausedSnapshot.TransitionTo(0.01f);

        PauseObject.SetActive(false);

		Time.timeScale = lastTimeScale;
		paused = false;

        if (HideMouse)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

        AudioListener.pause = false;

    }
}
