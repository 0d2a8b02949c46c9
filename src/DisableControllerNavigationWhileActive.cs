using UnityEngine;
using UnityEngine.EventSystems;
using InControl;

public class DisableControllerNavigationWhileActive : MonoBehaviour {
	public bool reenableUnselectObject;
	GameObject previousSelectedObject;

	/// <summary>
	/// Expects EventSystem.current to exist and to carry an InControlInputModule.
	/// </summary>
	void OnEnable() {
		// Disable UI controller events from the EventSystem.
		EventSystem.current.sendNavigationEvents = false;
		previousSelectedObject = EventSystem.current.currentSelectedGameObject;
		// Deselect selected UI element on the canvas
		EventSystem.current.SetSelectedGameObject(null);
		// Use keyboard navigation (ie, tab/enter)
		EventSystem.current.GetComponent<InControlInputModule>().enabled = false;
	}

	void OnDisable() {
		if (EventSystem.current == null)
			return; // Can happen when exiting the application.

		// Reenable UI controller events from the EventSystem.
		EventSystem.current.sendNavigationEvents = true;
		// The earlier selection is restored only when this flag is set. The next select sound is
		// suppressed first, so restoring it plays no audio.
		if (reenableUnselectObject) {
			MenuAudioManager.Instance.PreventNextSelectAudio();
			EventSystem.current.SetSelectedGameObject(previousSelectedObject);
		}
		previousSelectedObject = null;
	}
}
