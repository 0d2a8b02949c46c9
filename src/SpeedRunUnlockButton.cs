/*
 * Enables the speedrun button only when the saved unlock preference is true; otherwise it greys
 * the label with disabledColor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpeedRunUnlockButton : MonoBehaviour
{
    public TextMeshProUGUI text;
    public Color disabledColor;
    
    private Button speedRunButton;

    private void Awake()
    {
        speedRunButton = GetComponent<Button>();
    }

    private void Start()
    {
        // With no saved value the default false applies, so the button starts locked.
        bool unlocked = Preferences.GetBool(Preferences.Preference.speedRunUnlocked, false);
        SetButtonActive(unlocked);
    }

    private void SetButtonActive(bool active)
    {
        speedRunButton.interactable = active;
        if(!active)
        {
            SetDisabledText();
        }
    }

    private void SetDisabledText()
    {
        text.color = disabledColor;
    }
}
