/*
 * Switches between the main menu panels and handles starting a game. Awake shows only the main
 * menu; Start initialises the player info and previous name displays and enables Continue only
 * when a saved level id exists. Asking for a new game while a save exists shows the overwrite
 * warning and blocks the exit popup; otherwise a new story starts right away, taking the Steam
 * persona name when Steamworks is initialised. Every panel switch first hides all four panels
 * through SetAlltoInactive.
 */
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuChanger : MonoBehaviour {

	public GameObject mainMenu;
	public GameObject exitGameButton;
	public GameObject changeNameMenu;
	public GameObject changeNameTextbox;
	public GameObject gameOverwriteWarning;
	public Button continueButton;
	public TextMeshProUGUI continueText;
	public Color disabledColor;

	[Space]
	public GameObject StartGameButton;
	public GameObject NewNameButton;

	[Space]
	public GameObject PlayerInfoObject;
	public GameObject ShowNameObject;

	[Space]
	public GameObject enterNewBindingDisplayMenu;

	bool continueButtonExists = false;

	void Awake()
	{
		InitMainMenu();
	}

	void Start () {
		if (PlayerInfoObject != null)
		{
			PlayerInfoObject.GetComponent<PlayerInfo>().Init();
		}

		if (ShowNameObject != null)
		{
			ShowNameObject.GetComponent<ShowPreviousName>().Init();
		}

		ShouldContinueButtonExist();
	}

	public bool ContinueButtonExists ()
	{
		return continueButtonExists;
	}

	public void ShouldContinueButtonExist()
	{
		if (continueButton == null)
		{
			// Without a continue button, continueButtonExists stays false, so GameOverwriteCheck
			// starts a new game with no warning.
			return;
		}

		// -1 means there is no saved game.
		if (SaveDataManager.GetSavedGameLevelId() != -1)
		{
			continueButton.interactable = true;
			continueButtonExists = true;
		}
		else
		{
			continueButton.interactable = false;
			continueText.color = disabledColor;
			continueButtonExists = false;
		}
	}

	public void InitMainMenu () {
		SetAlltoInactive();
		mainMenu.SetActive(true);
	}

	public void GameOverwriteCheck () {
		if (continueButtonExists) {
			gameOverwriteWarning.SetActive(true);

			// MenuScreenManager must be on this same GameObject.
			GetComponent<MenuScreenManager>().allowShowExitPopup = false;
		} else {
			gameOverwriteWarning.SetActive(false);
			StartNewGame();
		}
	}

	public void StartNewGame () {
		if (SteamManager.Initialized)
		{
			PlayerInfo.SetPlayerName(SteamFriends.GetPersonaName());
		}

		// MenuLevelSelector must be on this same GameObject.
		GetComponent<MenuLevelSelector>().NewStory();
	}

	public void ActivateNameChangeMenu () {
		SetAlltoInactive();
		changeNameMenu.SetActive(true);

		if (NewNameButton != null)
		{
			FindObjectOfType<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(NewNameButton);
		}

		// changeNameMenu must contain an InputField in its children.
		changeNameMenu.GetComponentInChildren<InputField>().Select();
	}

	public void StartNewgame () {
		// Unlike StartNewGame, this goes through the scene's LevelManager, which must exist.
		LevelManager LevelLoader = FindObjectOfType<LevelManager>();

		// Will go to next level by default
		LevelLoader.LoadNextLevel();
	}

	public void SetAlltoInactive () {
		mainMenu.SetActive(false);
		gameOverwriteWarning.SetActive(false);
		changeNameMenu.SetActive(false);
		// Every panel it hides must be assigned, because InitMainMenu calls this from Awake.
		enterNewBindingDisplayMenu.SetActive(false);

	}

	public void ShowNewBindingDisplayMenu ()
	{
		SetAlltoInactive();
		enterNewBindingDisplayMenu.SetActive(true);
	}
}
