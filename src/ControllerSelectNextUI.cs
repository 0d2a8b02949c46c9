/*
 * Turns left and right on the active InControl device into SelectPrevious and SelectNext events.
 * Update polls every frame while polling is allowed. Each event then blocks polling for
 * controllerDelay seconds of unscaled time, so one held stick push steps once per wait and not
 * once per frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class ControllerSelectNextUI : MonoBehaviour {
	public UnityEvent SelectNext;
	public UnityEvent SelectPrevious;

	bool allowControllerCheck;
	private float controllerDelay = 0.2f;

	private void OnEnable() {
		// Restores polling, because OnDisable can stop the wait coroutine before it sets the flag
		// back to true.
		allowControllerCheck = true;
	}

	private void OnDisable() {
		StopAllCoroutines();
	}

	System.Collections.IEnumerator _WaitForRealSeconds(float time) {
		while (time > 0) {
			// Unscaled time keeps the wait running when timeScale is 0; at 60 fps the 0.2 s wait
			// takes about 12 frames, and each frame's step is capped at controllerDelay.
			time -= Mathf.Clamp(Time.unscaledDeltaTime, 0f, controllerDelay);
			yield return null;
		}
	}

	Coroutine WaitForRealSeconds(float time) {
		return StartCoroutine(_WaitForRealSeconds(time));
	}

	private System.Collections.IEnumerator TempDisableControllerCheck() {
		allowControllerCheck = false;
		yield return WaitForRealSeconds(controllerDelay);
		allowControllerCheck = true;
	}

	void ControllerSelectNextUICheck() {
		// Send Left and Right navigation directly
		InControl.InputDevice inputDevice = InControl.InputManager.ActiveDevice;
		InControl.TwoAxisInputControl dir = inputDevice.Direction;

		if (dir.Right) {
			SelectNext.Invoke();
			StartCoroutine(TempDisableControllerCheck());
		} else if (dir.Left) {
			SelectPrevious.Invoke();
			StartCoroutine(TempDisableControllerCheck());
		}
	}

	void Update() {
		if (allowControllerCheck) {
			ControllerSelectNextUICheck();
		}
	}
}
