using UnityEngine;

/// <summary>
/// This script handles the pickup of the powerups. 
/// </summary>
/// 
public class PowerupPickup : MonoBehaviour
{

    /// <summary>
    /// Names passed to PlayerShooting.EnablePower come from ToString, so renaming a member changes
    /// the string sent.
    /// </summary>
    public enum PowerUpType
    {
        Speedy,
        Bouncy,
        Sticky,
        All
    }
    /// <summary>
    /// Also picks the vignette colour and the UI element shown on pickup.
    /// </summary>
    public PowerUpType PowerupType;

    public GameObject visuals;
    public bool originalPowerUp;
    public bool Allowrotation = true;
    public float RotationSpeed = 10f;

    BoxCollider trigger;
    bool triggered, permTriggered;

    private FilterController filterController;

    private void Start()
    {
        trigger = GetComponent<BoxCollider>();

        // Needs all three managers to exist before this Start runs; OnDestroy unsubscribes from
        // the same instances.
        RespawnManager.Instance.OnRespawn += OnRespawn;
        ReloadManager.Instance.OnReload += OnReload;
        ObjectStateManager.Instance.OnUpdateState += OnUpdateState;

        if (ManagePowerUpUIElements.Instance != null)
        {
            ManagePowerUpUIElements.Instance.DisableUIElement(PowerupType);
        }

    }

    private void OnDestroy()
    {
        RespawnManager.Instance.OnRespawn -= OnRespawn;
        ReloadManager.Instance.OnReload -= OnReload;
        ObjectStateManager.Instance.OnUpdateState -= OnUpdateState;
    }

    private void OnRespawn()
    {
        // A pickup kept by a state save (permTriggered) stays collected across respawns; only a
        // reload brings it back.
        if (!permTriggered)
        {
            ReactivatePowerup();
        }
    }

    private void OnReload()
    {
        ReactivatePowerup();
    }

    private void OnUpdateState()
    {
        // Marks a collected pickup as permanent when the object state is saved, and clears it when
        // the pickup has not been collected.
        permTriggered = triggered;
    }

    private void ReactivatePowerup()
    {
        permTriggered = false;
        triggered = false;
        visuals.SetActive(true);
        trigger.enabled = true;

        if (ManagePowerUpUIElements.Instance != null)
        {
            ManagePowerUpUIElements.Instance.DisableUIElement(PowerupType);
        }
    }

    void Update()
    {
        //Rotates so it looks like a orb like things(magic pickup)
        if (Allowrotation)
            GetComponent<Transform>().Rotate(0, RotationSpeed * Time.deltaTime, 0);
    }


    /// <summary>
    /// Maps the type to a colour: Bouncy is red, Sticky is yellow, and Speedy or All fall back to
    /// blue.
    /// </summary>
    private FilterController.VignetteColour ConvertTypeToColor()
    {
        FilterController.VignetteColour col = FilterController.VignetteColour.Blue;
        if (PowerupType == PowerUpType.Bouncy)
        {
            col = FilterController.VignetteColour.Red;
        }
        else if (PowerupType == PowerUpType.Sticky)
        {
            col = FilterController.VignetteColour.Yellow;
        }
        return col;
    }

    // Applies the power's screen effect, shows its UI element and enables the power on the player
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            filterController = Camera.main.GetComponent<FilterController>();
            // Sets the bloom to single-power intensity before the colour or power string is
            // chosen.
            filterController.inPowerUpArch = true;
            filterController.bloom.bloomIntensity = filterController.singlePowerIntensity;

            // A grouped pickup uses the colour bloom path, with all powers at once if the parent
            // is tagged AllPowers. An ungrouped one only sets powerString, and the All type sets
            // nothing there.
            if (transform.parent != null)
            {
                // Checks if all powers will be activated at once (used for powers arch)
                filterController.ActivateColorBloom(ConvertTypeToColor(),
                    transform.parent.tag == "AllPowers"); //changes colours based on which powerup
            }
            else                                        //if its in game, ungrouped, the power string is set directly
            {
                if (PowerupType == PowerUpType.Speedy)
                {
                    filterController.powerString = "Speedy";
                }
                if (PowerupType == PowerUpType.Sticky)
                {
                    filterController.powerString = "Sticky";
                }
                if (PowerupType == PowerUpType.Bouncy)
                {
                    filterController.powerString = "Bouncy"; 
                }

            }


            if (ManagePowerUpUIElements.Instance != null)
            {
                ManagePowerUpUIElements.Instance.EnableUIElement(PowerupType);
            }

            //"Activates" the power by searching for a player and then enabling the right power.
            GameObject player = col.gameObject;
            PlayerShooting playerShoot = player.GetComponentInChildren<PlayerShooting>();
            if (playerShoot != null)
            {
                playerShoot.EnablePower(PowerupType.ToString());
            }

            // Disables the trigger and hides the visuals instead of destroying the object, so
            // respawn and reload can restore it.
            trigger.enabled = false;
            visuals.SetActive(false);
            triggered = true;
        }

    }
}
