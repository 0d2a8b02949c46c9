/*
 * Play button in the level select popup. It keeps the level name last set by the popup, and on
 * click it flags the loading manager and save data and asks MenuLevelSelector to load that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectPlayButton : MonoBehaviour
{
	public static LevelSelectPlayButton Instance;
	public MenuLevelSelector levelSelector;

	/// <summary>
	/// Stays null until a level button has been clicked.
	/// </summary>
	string currentSelectLevelName;
	Button playButton;

	void Awake()
	{
		playButton = GetComponent<Button>();
		playButton.onClick.AddListener(PlayLevel);
		Instance = this;
	}

	void OnDestroy()
	{
		playButton.onClick.RemoveAllListeners();
	}

	public void UpdateCurrentSelectedLevelName(string newName)
	{
		currentSelectLevelName = newName;
	}

	void PlayLevel()
	{
		LoadingManager.instance.menuStartLevelSelect = true;
		SaveDataManager.levelSelectChosen = true;
		levelSelector.LoadLevel(currentSelectLevelName);
	}
}
