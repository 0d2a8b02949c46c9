/*
 * A trigger volume: when an object tagged Player enters, it deactivates the player's gun, turns
 * the barrel glow white and disables itself. Respawn and reload events re-enable it so it can fire
 * again.
 */
using UnityEngine;

public class HideGun : MonoBehaviour
{
    private BoxCollider trigger;
    private void Awake()
    {
        trigger = GetComponent<BoxCollider>();
    }

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy; both events share OnRespawn.
        RespawnManager.Instance.OnRespawn += OnRespawn;
        ReloadManager.Instance.OnReload += OnRespawn;
    }

    private void OnDestroy()
    {
        RespawnManager.Instance.OnRespawn -= OnRespawn;
        ReloadManager.Instance.OnReload -= OnRespawn;

    }

    void OnRespawn()
    {
        trigger.enabled = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
            HidePlayerGun();
    }

    private void HidePlayerGun()
    {
        GameObject player = PlayerSingleton.Instance.gameObject;
        player.GetComponent<PlayerShooting>().DeactivateGun();
     
        player.GetComponent<GunGlow>().BarrelGlowWhite();
        
        trigger.enabled = false;
    }
}
