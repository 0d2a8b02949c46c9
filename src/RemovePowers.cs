/*
 * A trigger volume that removes the player's power through PlayerShooting.RemovePower and hides
 * the power-up UI. It shows that UI again whenever a respawn or reload event fires. It subscribes
 * to both events in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class RemovePowers : MonoBehaviour
{
    public RemovePowers()
    { }

    ManagePowerUpUIElements uiManager;

    void Start()
    {
        uiManager = ManagePowerUpUIElements.Instance;
        RespawnManager.Instance.OnRespawn += OnRespawn;
        ReloadManager.Instance.OnReload += OnRespawn;
    }

    /// <summary>
    /// this must be called so that it does not call on respawn without a scene present
    /// </summary>
    void OnDestroy()
    {
        RespawnManager.Instance.OnRespawn -= OnRespawn;
        ReloadManager.Instance.OnReload -= OnRespawn;
    }

    void OnRespawn()
    {
        if (uiManager != null)
        {
            uiManager.EnableAllElements();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Only colliders tagged Player count; the PlayerShooting lookup searches the collider's
        // object and its children.
        if (col.tag == "Player")
        {
            col.GetComponentInChildren<PlayerShooting>().RemovePower();
            if (uiManager != null)
            {
                uiManager.DisableAllElements();
            }
        }
    }
}
