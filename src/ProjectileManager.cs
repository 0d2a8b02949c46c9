using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates a number of specified projectiles on initialisation.
/// </summary>
public class ProjectileManager : MonoBehaviour {

	// List of projectiles created by the projectile manager.
	List<GameObject> projectiles;
	// The projectile to instantiate a number of times.
	public GameObject projectile;
	// Speed at which to propel the projectiles.
	public float projectileSpeed;
	// Maximum amount of projectiles the projectile manager should instantiate.
	public int projectileAmount;
	// Time before a fired projectile becomes visible.
	public float invisTime;
    /// <summary>
    /// Stops infinite spawning
    /// </summary>
    private bool activated = false;

	// Use this for initialization
	void Start () {	
	}

	/// <summary>
	/// Creates the projectile factory
	/// </summary>
	public void Activate()
    {
        //Create the initial pool
        if (activated == false)
        {
            // Pool size is fixed at projectileAmount; with zero, Fire does nothing.
            projectiles = new List<GameObject>();
            for (int i = 0; i < projectileAmount; i++)
            {
                // Instantiated with no parent, so pooled projectiles are not destroyed with the
                // gun.
                GameObject tempProj = Instantiate(projectile);
                tempProj.SetActive(false);
                projectiles.Add(tempProj);
            }

            //Set as activated to stop multiple spawns
            activated = true;
        }
    }

	/// <summary>
	/// Fires the projectile with the specified projectile type, from the gun's position, in the specified direction.
	/// </summary>
	/// <param name="type">Projectile Type.</param>
	/// <param name="point">Direction to fire.</param>
	public void Fire(string type, Vector3 point)
    {

        //If there is no filament pool, stop shooting
        if (projectiles == null)
            return;

        //Else, Iterate through them until one is inactive. 
        for (int i = 0; i < projectiles.Count; i++)
        {
			// Takes the first inactive projectile; if every one is in flight the shot is silently
			// dropped.
			if(!projectiles[i].activeInHierarchy)
            {
                //Set transform
				projectiles[i].transform.position = transform.position;
				// Spawns at this object's transform, while the impulse below aims from that
				// position toward the camera ray's target.
				projectiles[i].transform.rotation = transform.rotation;

                //Set projectile type
				SetProjectileType(type, projectiles[i]);

                //Set active
                projectiles[i].SetActive(true);

                //Set the projectile invisible
				projectiles[i].GetComponent<MeshRenderer>().enabled = false;

                //Launch in the selected direction
                projectiles[i].GetComponent<Rigidbody>().AddForce((point - projectiles[i].transform.position).normalized * projectileSpeed, ForceMode.Impulse);

                //Call coroutines to make the filament visible after the time passes, start the rotation
                projectiles[i].GetComponent<PlayerProjectile>().MakeVisible(invisTime);  
                projectiles[i].GetComponent<PlayerProjectile>().StartRotation();    
                // Only one projectile is fired per call.
                break;
			}
		}
	}

    /// <summary>
    /// Sets the projectiles behaviour based on its type.
    /// </summary>
    /// <param name="type">Filament type.</param>
    /// <param name="projectile">Filament.</param>
    private void SetProjectileType(string type, GameObject projectile)
    {
        // Speedy behaviour, don't slow down when colliding with normal surfaces.
        if (type == "Speedy")
        {
            // Unknown type strings leave the projectile's previous behaviour in place, since the
            // pool reuses objects.
            projectile.GetComponent<PlayerProjectile>().SetSpeedy();
        }
        else if (type == "Bouncy")
        {
            projectile.GetComponent<PlayerProjectile>().SetBouncy();
        }
        else if (type == "Sticky")
        {
            projectile.GetComponent<PlayerProjectile>().SetSticky();
            
        }

    }

    /// <summary>
    /// Unloads all projectiles from the game
    /// </summary>
    public void DestroyProjectiles()
    {
        // Throws if called before Activate, since the list is only created there.
        foreach (GameObject proj in projectiles)
        {
            // The list still holds the destroyed references and activated stays true, so Activate
            // does not refill the pool.
            Destroy(proj);
        }
    }

    /// <summary>
    /// Finally makes the projectile visible after it has been fired.
    /// </summary>
    /// <param name="projectile">Projectile.</param>
    void MakeVisible(GameObject projectile)
    {
        projectile.GetComponent<Renderer>().enabled = true;
    }

    
}
