/*
 * Shows and hides the three power-up UI objects, with each power-up type tied to one colored
 * GameObject: Speedy to blue, Bouncy to red and Sticky to yellow. Every public method funnels into
 * SetElementActive, so that mapping lives in a single switch.
 */
using UnityEngine;

public class ManagePowerUpUIElements : MonoBehaviour 
{
    public static ManagePowerUpUIElements Instance;

    public GameObject blueUI;
    public GameObject redUI;
    public GameObject yellowUI;

    void Awake()
    {
        // Only the first instance is stored, and later copies are not destroyed but stay
        // unregistered.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Calls run in the fixed order Speedy, Bouncy, Sticky, and each needs its matching GameObject
    /// assigned.
    /// </summary>
    public void EnableAllElements()
    {
        EnableUIElement(PowerupPickup.PowerUpType.Speedy);
        EnableUIElement(PowerupPickup.PowerUpType.Bouncy);
        EnableUIElement(PowerupPickup.PowerUpType.Sticky);
    }

    public void DisableAllElements()
    {
        DisableUIElement(PowerupPickup.PowerUpType.Speedy);
        DisableUIElement(PowerupPickup.PowerUpType.Bouncy);
        DisableUIElement(PowerupPickup.PowerUpType.Sticky);
    }

    public void EnableUIElement(PowerupPickup.PowerUpType type)
    {
        SetElementActive(type, true);
    } 

    public void DisableUIElement(PowerupPickup.PowerUpType type)
    {
        SetElementActive(type, false);
    }

    private void SetElementActive(PowerupPickup.PowerUpType type, bool active)
    {
        switch (type)
        {
            case PowerupPickup.PowerUpType.Speedy:
                blueUI.SetActive(active);
                break;

            case PowerupPickup.PowerUpType.Bouncy:
                redUI.SetActive(active);
                break;

            case PowerupPickup.PowerUpType.Sticky:
                yellowUI.SetActive(active);
                break;

            // A type outside the three cases is logged as an error and changes no object.
            default:
                Debug.LogError("Trying to deactivate an unknown powerup type. Is it set to all");
                break;
        }
    }
}
