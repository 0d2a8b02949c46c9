/*
 * Runs the pause menu's top level. On start it writes the active scene's name into the LevelName
 * text and shows the top menu group, and it offers actions to return to the main menu or reload
 * the level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuSettings : MonoBehaviour 
{
	public GameObject TopMenuGroup;

	string CurrentLevelName = string.Empty;

	public GameObject LevelName;
	public Button mainMenuButton;

	void Start()
	{
		CurrentLevelName = SceneManager.GetActiveScene().name; //Get the name of the level the user is currently on.

        LevelName.GetComponent<Text>().text = CurrentLevelName;

		LevelName.GetComponent<Text>().text = CurrentLevelName;

		ShowTopPauseMenu();
	}

	public void ReturnToMenu()
	{
		LoadingManager loader = LoadingManager.instance;

		// Falls back to loading the scene named Menu directly when there is no LoadingManager
		// instance.
		if(loader != null)
		{
			loader.LoadMenu();
		}
		else
		{
			SceneManager.LoadScene("Menu");
		}
	}

	void ShowOptionMenu(GameObject optionToShow)
	{
		optionToShow.SetActive(true);
	}

	public void ReloadLevel()
	{
		// Unpausing first, with the cursor left visible, restores the saved time scale before the
		// reload is requested.
		Pause pause = FindObjectOfType<Pause>();

		if(pause != null)
		{
			pause.UnpauseGame(false);
		}

		ReloadManager.Instance.ReloadLevel();
	}

	public void ShowTopPauseMenu()
	{
        print("Top Pause Menu Shown");
        ShowOptionMenu(TopMenuGroup);
    }

}
