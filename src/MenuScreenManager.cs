/*
 * Runs menu navigation as a stack. ActivateNewScreen pushes the current screen and the selected
 * button, hides the old screen and shows the new one; GoBack pops both to restore the previous
 * screen and its selection. Before leaving a screen, GoBack first handles any open popup: the
 * level-select popup, a tracked selection popup, or the discard prompt for a registered settings
 * screen. Each frame, Update switches between controller and mouse selection according to
 * Preferences, clearing or restoring the EventSystem selection and showing or locking the cursor.
 * Only the first instance is kept; later copies destroy themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using InControl;
using UnityEngine.SceneManagement;

public class MenuScreenManager : MonoBehaviour {
	public static MenuScreenManager Instance;

	// Screen navigation
	private Stack<GameObject> previousScreens;
	public GameObject currentScreen;
	public Button backButton;
	public GameObject backgroundFade;
	public Button continueButton;
	public Button newGameButton;

	[Header("Popups")]
	public GameObject levelSelectPopup;
	public GameObject discardChangesPopup;
	public GameObject closeGameOverwritePopup;
	public GameObject exitGamePopup;
	
	/// <summary>
	/// Runs parallel to previousScreens: one entry is pushed per screen change and one popped per
	/// return, so both stacks stay the same depth.
	/// </summary>
	private Stack<GameObject> previousSelectedButtons;
	/// <summary>
	/// The object to reselect when a controller takes over or a popup closes. It can differ from
	/// the EventSystem's selection while the mouse is in use.
	/// </summary>
	private GameObject currentSelected;

	// Preferences
	private Preferences preferencesManager;

	// Show dark background
	private bool controllerPreviouslyUsed;

	/// <summary>
	/// The button that opened the level-select popup. Selection returns to it on close, and then it
	/// is cleared.
	/// </summary>
	private GameObject levelSelectSelected;

	// Settings navigation
	private SettingsBase currentSettingsDiscard;
	/// <summary>
	/// Set when the level-select popup opens and cleared once its scale-out tween finishes.
	/// </summary>
	public GameObject currentSelectionPopup;

	/// <summary>
	/// Scale tweens take 0.1 seconds and move between 0.1 scale and full scale.
	/// </summary>
	private float transitionDuration = 0.1f;
	private float startingScale = 0.1f;

	private bool allowContinueAsFirstSelected = true;
	/// <summary>
	/// While true, switching to mouse input clears the EventSystem selection.
	/// EnableMouseSelected(true) turns that off, and every GoBack turns it back on.
	/// </summary>
	private bool allowDeselectionOfCurrentSelected = true;
	[HideInInspector]
	public bool allowShowExitPopup = true;

	void Awake() {
		Singleton();
		// Created in Awake so the stacks exist before any Start method runs.
		previousScreens = new Stack<GameObject>();
		previousSelectedButtons = new Stack<GameObject>();
		SetUpBackButton();
	}

	void Start() {
		currentSelected = EventSystem.current.firstSelectedGameObject;
		// Update reads preferencesManager, so it must be set here before the first frame.
		preferencesManager = Preferences.Instance;
	}

	IEnumerator LateStart() {
		// Waits in unscaled time, so the delay still passes while the time scale is zero.
		yield return new WaitForSecondsRealtime(0.05f);

		if(GetComponent<MenuChanger>().ContinueButtonExists() && allowContinueAsFirstSelected) {
			EventSystem.current.SetSelectedGameObject(continueButton.gameObject);
			currentSelected = continueButton.gameObject;
		}
	}

	void Singleton() {
		if(MenuScreenManager.Instance == null) {
			MenuScreenManager.Instance = this;
		} else {
			Destroy(gameObject);
		}
	}

	void OnDestroy() {
		// Removes every runtime listener on the back button, including the GoBack listener added
		// in Awake.
		backButton.onClick.RemoveAllListeners();
	}

	void OnDisable() {
		// Leaving the menu hides and locks the cursor; UpdateCursorVisibility shows it again while
		// the menu is active.
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}

	public void ActivateNewScreen(GameObject screenToActivate) {
		// The selection is stored and the screen pushed before anything is deactivated.
		// DeactivateCurrentScreen nulls currentScreen, so pushing after it would push null.
		StoreCurrentSelectedButton();
		previousScreens.Push(currentScreen);

		DeactivateCurrentScreen();
		UpdateCurrentScreen(screenToActivate);

		SetBackButtonActive(true);

		if(EnvironmentController.Instance != null && !Pause.paused) {
			EnvironmentController.Instance.SetMenuNextColor();
		}
	}

	public void UpdateCurrentSelectedButton(GameObject button) {
		currentSelected = button;
	}

	void StoreCurrentSelectedButton() {
		GameObject selectedButton;

		// Falls back to the EventSystem's selection when nothing is tracked. That can itself be
		// null, and a null is still pushed, so the two stacks keep equal depth.
		if(currentSelected != null) {
			selectedButton = currentSelected;
		} else {
			selectedButton = EventSystem.current.currentSelectedGameObject;
		}

		previousSelectedButtons.Push(selectedButton);
	}

	private void SetSelectedButton(GameObject button, bool clearCurrent = false) {
		if(clearCurrent) {
			// Clearing first means the next call fires select events even if the restored button
			// was already selected.
			EventSystem.current.SetSelectedGameObject(null);
		}

		currentSelected = button;
		EventSystem.current.SetSelectedGameObject(currentSelected);
	}

	private void SetPreviousSelectedButton() {
		// Pops the entry that StoreCurrentSelectedButton pushed for the screen being returned to.
		SetSelectedButton(previousSelectedButtons.Pop(), true);
	}

	public void SetFirstSelectedButton(GameObject button) {
		SetSelectedButton(button, false);
	}

	void UpdateCurrentScreen(GameObject newCurrentScreen) {
		currentScreen = newCurrentScreen;
		newCurrentScreen.SetActive(true);
	}

	void DeactivateCurrentScreen() {
		if(currentScreen != null) {
			currentScreen.SetActive(false);
			currentScreen = null;
		}
	}

	private void ActivatePreviousScreen() {
		// With an empty stack, nothing is restored or popped.
		if(previousScreens.Count > 0) {
			currentScreen = previousScreens.Pop();
			currentScreen.SetActive(true);

			SetPreviousSelectedButton();

			if(EnvironmentController.Instance != null && !Pause.paused) {
				EnvironmentController.Instance.SetMenuPreviousColor();
			}

			// After popping back to the root screen, for example from depth 1 to depth 0, the back
			// button and the fade are hidden again.
			if(previousScreens.Count == 0) {
				SetBackButtonActive(false);
			}
		}
	}

	private bool CurrentSelectedNull() {
		return EventSystem.current.currentSelectedGameObject == null;
	}

	public void EnableMouseSelected(bool allow) {
		allowDeselectionOfCurrentSelected = !allow;
	}

	private void ManageCurrentlySelectedObject() {
		// In mouse mode, the selection is dropped once, whether it is still set or the controller
		// was just in use. currentSelected is kept, so a controller can restore it later.
		if(preferencesManager.controllerInput == false) {
			if(!CurrentSelectedNull() || controllerPreviouslyUsed == true) {			
				if(allowDeselectionOfCurrentSelected) {
					EventSystem.current.SetSelectedGameObject(null);
				}

				controllerPreviouslyUsed = false;
			}
		} else if(preferencesManager.controllerInput == true && CurrentSelectedNull() && !controllerPreviouslyUsed) {
			controllerPreviouslyUsed = true;
			EventSystem.current.SetSelectedGameObject(currentSelected);
		}
	}

	void SetBackButtonActive(bool active) {
		backButton.gameObject.SetActive(active);

		// While the game is paused, the fade is left as it is.
		if(!Pause.paused && backgroundFade != null) {
			backgroundFade.SetActive(active);
		}
	}

	void SetUpBackButton() {
		backButton.onClick.AddListener(() => GoBack());
	}

	public void GoBack(bool ignoreAudio = false) {
		// Popups are checked in priority order and only the first match is handled, so one back
		// press closes at most one popup. Only the final branch leaves the screen.
		if(levelSelectPopup != null && levelSelectPopup.activeSelf) {
			CloseLevelSelectPopup();
			MenuAudioManager.Instance.PlayBackClip();
		} else if(currentSelectionPopup != null && currentSelectionPopup.activeSelf) {
			GetComponent<PopupUtility>().ScaleOutPopup();
			
			EventSystem.current.SetSelectedGameObject(currentSelected);
			MenuAudioManager.Instance.PlayBackClip();
		} else if(discardChangesPopup.activeSelf == false && currentSettingsDiscard != null && currentSettingsDiscard.ChangesMade()) {
			ShowDiscardChangesPopup();
		} else if(discardChangesPopup.activeSelf) {
			DiscardChanges();
		} else {
			DeactivateCurrentScreen();
			ActivatePreviousScreen();
			
			if(!ignoreAudio) {
				MenuAudioManager.Instance.PlayBackClip();
			}
		}

		// Every back press, whichever branch ran, re-enables deselection on mouse input.
		allowDeselectionOfCurrentSelected = true;
	}

	public void AddSettingsDiscardListener(SettingsBase settings) {
		currentSettingsDiscard = settings;
	}

	public void ApplyChanges() { 
		// The steps are save, then clear the discard target, then go back silently. Clearing first
		// lets GoBack reach the screen-leaving branch instead of prompting again.
		currentSettingsDiscard.SaveSettings(true);
		CloseDiscardChangesPopup();
		GoBack(true);
	}

	void DiscardAnySettingsChanges() {
		currentSettingsDiscard.DiscardChanges();
	}

	void ShowDiscardChangesPopup() {
		ShowPopup(discardChangesPopup);
	}

	public void ShowExitGamePopup() {
		if(allowShowExitPopup) {
			ShowPopup(exitGamePopup);
		}
	}

	public void ShowPopup(GameObject popup) {
		// An open popup blocks the exit prompt until ClosePopup runs.
		allowShowExitPopup = false;
		popup.SetActive(true);
	}

	// Settings has already been saved, so close the popup
	void CloseDiscardChangesPopup() {
		currentSettingsDiscard = null;
		ClosePopup(discardChangesPopup);
	}

	public void CloseExitGameWarningPopup() {
		ClosePopup(exitGamePopup);
	}

	public void ClosePopup(GameObject popup) {
		allowShowExitPopup = true;
		popup.SetActive(false);

		// Fix input control on return to this popup
		if(!EventSystem.current.gameObject.GetComponent<InControlInputModule>().enabled == true) {
			StartCoroutine(DelayReenableInputControl());
		}
	}

	// Stops mouse control causing input problems
	IEnumerator DelayReenableInputControl() {
		// Navigation events stay off for 0.25 seconds of unscaled time; then the module and
		// navigation are switched back on together.
		EventSystem.current.sendNavigationEvents = false;
		yield return new WaitForSecondsRealtime(0.25f);
		EventSystem.current.gameObject.GetComponent<InControlInputModule>().enabled = true;
		EventSystem.current.sendNavigationEvents = true;
	}

	// Discard changes has already been confirmed, so discard the changes and close the popup
	public void DiscardChanges() {
		// Same order as ApplyChanges: the target is cleared before GoBack, so the back press
		// leaves the screen and plays the back sound.
		DiscardAnySettingsChanges();
		CloseDiscardChangesPopup();
		GoBack(false);
	}

	// Discard changes not confirmed, so close the popup and leave things as they are; the settings
	// stay the discard target, so going back again prompts again
	public void CancelDiscardChanges() {
		ClosePopup(discardChangesPopup);
	}

	void TransitionInImageHolder() {
		// The popup starts at 0.1 scale and tweens to 1 over 0.1 seconds. The false argument makes
		// 1 an absolute target, not a relative one.
		levelSelectPopup.transform.localScale = new Vector3(startingScale, startingScale);
		levelSelectPopup.transform.gameObject.SetActive(true);

		GoTweenConfig scaleConfig = new GoTweenConfig();
		scaleConfig.scale(1f, false);

		GoTween scaleTween = new GoTween(levelSelectPopup.transform, transitionDuration, scaleConfig);
		Go.addTween(scaleTween);

		currentSelectionPopup = levelSelectPopup;
	}

	public void ActivateLevelSelectPopup(GameObject button) {
		TransitionInImageHolder();
		levelSelectSelected = button;
		// Selection moves to the popup's play button, while the button that opened the popup is
		// kept for the return.
		currentSelected = LevelSelectPlayButton.Instance.gameObject;
		EventSystem.current.SetSelectedGameObject(currentSelected);
	}

	void CloseLevelSelectPopup() {
		TransitionOutImageHolder();
		// Selection returns at once, while the popup is still scaling out. The popup is
		// deactivated, and currentSelectionPopup cleared, only when the tween completes.
		currentSelected = levelSelectSelected;
		EventSystem.current.SetSelectedGameObject(currentSelected);
		levelSelectSelected = null;
	}

	void TransitionOutImageHolder() {
		GoTweenConfig scaleConfig = new GoTweenConfig()
			.scale(startingScale, false)
			.onComplete(a => OnTransitionOutComplete());
		GoTween scaleTween = new GoTween(levelSelectPopup.transform, transitionDuration, scaleConfig);
		Go.addTween(scaleTween);
	}

	void OnTransitionOutComplete() {
		levelSelectPopup.SetActive(false);
		currentSelectionPopup = null;
	}

	void Update() {
		ManageCurrentlySelectedObject();
		UpdateCursorVisibility();
	}

	void UpdateCursorVisibility() {
		// Outside the Menu scene, the cursor is managed only while paused; otherwise it is left
		// untouched.
		if(SceneManager.GetActiveScene().name != "Menu" && Pause.paused == false) {
			return;
		}

		if(preferencesManager.controllerInput) {
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		} else {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}
}
