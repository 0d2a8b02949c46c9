/*
 * Sets up the main menu on start: it activates the main menu object, lets MenuChanger decide on
 * the continue button, and selects Continue or New Game to match. When LoadingManager asks to
 * return straight to level select, it replays clicks on the level-select button, then the story or
 * bonus button, then next-sector until the stored sector is reached. It then clears the request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuStartScreen : MonoBehaviour {
	public GameObject mainMenu;
	public Button levelSelectButton;
	public Button storyButton;
	public Button bonusButton;
	public Button nextSectorButton;
	public Button continueButton;
	public Button newGameButton;

	private LoadingManager loadingManager;
	private MenuScreenManager menuScreenManager;

	private void Awake() {
		if(!mainMenu.activeSelf) {
			mainMenu.SetActive(true);
		}

		menuScreenManager = GetComponent<MenuScreenManager>();
	}

	void Start() {
		loadingManager = LoadingManager.instance;

		UpdateContinueButtonOnLoad();
		SetInitialFirstSelected();

		if(loadingManager.menuStartLevelSelect) {
			NavigateToLevelSelect(loadingManager.sectorNumber);
		}

		// Reset on every menu start, whichever path was taken.
		SaveDataManager.levelSelectChosen = false;
	}

	void UpdateContinueButtonOnLoad() {
		MenuChanger menuChanger = FindObjectOfType<MenuChanger>();

		if(menuChanger != null) {
			menuChanger.ShouldContinueButtonExist();
		}
	}

	void SetInitialFirstSelected() {
		if(GetComponent<MenuChanger>().ContinueButtonExists()) {
			menuScreenManager.SetFirstSelectedButton(continueButton.gameObject);
		} else {
			menuScreenManager.SetFirstSelectedButton(newGameButton.gameObject);
		}
	}

	bool ContinueButtonExists() {
		return !(SaveDataManager.GetSavedGameLevelId() == -1);
	}

	void NavigateToLevelSelect(int sectorNumber) {
		// Invoking onClick runs the same handlers as a real click, so the menu navigates as if the
		// player had pressed these buttons.
		levelSelectButton.onClick.Invoke();

		if(!loadingManager.bonusLevelSelect) {
			storyButton.onClick.Invoke();
		} else {
			bonusButton.onClick.Invoke();
		}

		StartCoroutine(SelectCorrectSector(sectorNumber));
		// Cleared so that the next menu start opens normally.
		LoadingManager.instance.menuStartLevelSelect = false;
	}

	void NavigateToSpeedRunModes() {
	}

	IEnumerator SelectCorrectSector(int sectorNumber) {
		// This works because now the events are triggered on the next frame, instead of the same frame
		int currentSector = 1;

		// Sectors count from 1. For example, sectorNumber 3 invokes next-sector twice, once per
		// frame; a value of 1 or lower clicks nothing.
		while(currentSector < sectorNumber) {
			nextSectorButton.onClick.Invoke();
			currentSector++;
			yield return null;
		}
	}
}
