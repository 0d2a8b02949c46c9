using UnityEngine;


/// <summary>
/// Spins in place. When the player touches it, it turns on the player's gun and then removes
/// itself.
/// </summary>
public class GunPickUp : MonoBehaviour
{
    public float RotationSpeed = 25f;

    private GameObject PlayerGun;
    private GameObject player;

    void Update()
    {
        // 25 degrees per second about the local up axis.
        GetComponent<Transform>().Rotate(0, RotationSpeed * Time.deltaTime, 0);
    }

    private void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Player")
        {
            // Get player
            player      = col.gameObject;

            // Find the player game object of tag player, find the script attached (but don't hard code it)
            // from the script find the gun, which is a child of the script holder.
            PlayerGun = player.GetComponent<PlayerShooting>().gun;
            CheckActiveGun();            
            // The pickup is removed even if the gun was already active.
            Destroy(gameObject);
        }
        else
        {
            Debug.Log(gameObject.ToString() + "collided with " + col.ToString());
        }
    }

    private void CheckActiveGun()
    {
        if (!PlayerGun.activeSelf)        
            ActivateGun();       
    }

    private void ActivateGun()
    {
        player.GetComponent<PlayerShooting>().ActivateGun();
    }
}
