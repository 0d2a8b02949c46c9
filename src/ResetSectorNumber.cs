/*
 * Makes a button write a fixed sector number and the bonusLevels flag into LoadingManager when it
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetSectorNumber : MonoBehaviour {

    int sectorNumber = 1;
    public bool bonusLevels = false;
    Button button;

    void Awake () {

        // Keeps the sector number within 1 to 5.
        if(sectorNumber > 5) {
            sectorNumber = 5;
        } else if (sectorNumber < 1) {
            sectorNumber = 1;
        }

        //Attach to button click
        button = GetComponent<Button>();

        if(button != null) {
            button.onClick.AddListener(() => UpdateSectorNumber());
            button.onClick.AddListener(() => UpdateBonusLevel());
        }
	}

    /// <summary>
    /// Clears every listener on the button when this component is destroyed.
    /// </summary>
    void OnDestroy() {
        if(button != null) {
            button.onClick.RemoveAllListeners();
        }
    }

    void UpdateSectorNumber() {
        LoadingManager.instance.sectorNumber = sectorNumber;
    }

    void UpdateBonusLevel() {
        LoadingManager.instance.bonusLevelSelect = bonusLevels;
    }
}
