using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the UI elements that follow the showUi preference, so a change of the setting can refresh
/// them all. GameInstantiator creates it as "GameManager".
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager Instance;

	List<DisableUIElementFromPreference> hideableUIElements = new List<DisableUIElementFromPreference>();

	void Awake() {
		Instance = this;
	}

	public void AddHideableUIElement(DisableUIElementFromPreference element) {
		hideableUIElements.Add(element);
	}

	public void RemoveHideableUIElement(DisableUIElementFromPreference element) {
		hideableUIElements.Remove(element);
	}

	public void UpdateHideableUIElements() {
		for (int i = 0; i < hideableUIElements.Count; i++) {
			hideableUIElements[i].UpdateElementVisibility();
		}
	}
}
