/*
 * Reads the levelSelectUnlocked preference (default false) at Start, makes the level select button
 * interactable only if it is set, and tints the label with disabledColor when it is not.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectUnlock : MonoBehaviour
{
	public TextMeshProUGUI text;
	public Color disabledColor;
	Button levelSelectButton;

	void Awake ()
	{
		levelSelectButton = GetComponent<Button>();
	}

	void Start ()
	{
		bool levelSelectUnlocked = Preferences.GetBool(Preferences.Preference.levelSelectUnlocked, false);
		SetButtonActive(levelSelectUnlocked);
	}

	void SetButtonActive (bool active)
	{
		// Only the locked case changes the text colour.
		levelSelectButton.interactable = active;

		if(!active)
		{
			SetDisabledText();
		}
	}

	void SetDisabledText ()
	{
		text.color = disabledColor;
	}

}
