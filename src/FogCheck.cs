/*
 * Turns the GlobalFog component on this object on or off to match the environment's height-fog
 * flag. It runs at Start, and UpdateFog can be called again later.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class FogCheck : MonoBehaviour {
	GlobalFog fogComponent;

	private void Start() {
		UpdateFog();
	}

	public void UpdateFog() {
		SetFogActive(CheckFogEnabled());
	}

	bool CheckFogEnabled() {
		bool isActive = false;

		if (EnvironmentController.Instance != null) {
			isActive = EnvironmentController.Instance.showHeightFog;
		}

		// The result is false when no EnvironmentController instance exists.
		return isActive;
	}

	void SetFogActive(bool active) {
		fogComponent = GetComponent<GlobalFog>();
		if (fogComponent != null) {
			fogComponent.enabled = active;
		}
	}
}
