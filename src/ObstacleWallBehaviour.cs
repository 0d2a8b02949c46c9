/*
 * Runs one coloured wall of an Obstacle. A Set call picks its type, shows only that colour's
 * particles, and re-arms the collider after a destroy. A projectile of the matching colour
 * destroys it. So does the previous colour in the cycle while the grace period is on. On a hit it
 * plays the destroy effect, notifies the parent Obstacle, darkens the struts, turns the collider
 * off and plays audio. Awake must find the parent Obstacle first, because the destroy effects come
 * from it.
 */
using UnityEngine;

public class ObstacleWallBehaviour : MonoBehaviour 
{
	private Obstacle.obstacleType type; 
	public Gradient grad;

	public GameObject blueParticleWall;
	public GameObject blueParticleFlare; 
	public GameObject redParticleWall; 
	public GameObject redParticleFlare; 
	public GameObject yellowParticleWall; 
	public GameObject yellowParticleFlare; 
	private GameObject destroySpeedy; 
	private GameObject destroyBouncy; 
	private GameObject destroySticky;
	public GameObject unkillableWallLasers;
	private bool gracePeriod;
	/// <summary>
	/// Starts true, so the first setup leaves the collider alone; only SetWallInactive clears it.
	/// </summary>
	private bool activated = true;
	private BoxCollider boxCollider;
	private Obstacle obstacle;


	void Awake() 
	{
		GetReferences();
	}

	void GetReferences()
	{
		boxCollider = GetComponent<BoxCollider>();
		obstacle = GetComponentInParent<Obstacle>();
		destroySpeedy = obstacle.destroySpeedy;
		destroyBouncy = obstacle.destroyBouncy;
		destroySticky = obstacle.destroySticky;
	}

	/// <summary>
	/// Each colour flag is set only for its own type, so an unkillable wall shows no coloured
	/// particles, only the optional lasers.
	/// </summary>
	void SetUpObstacle()
	{
		SetBlueParticlesActive(type == Obstacle.obstacleType.speedy);
		SetRedParticlesActive(type == Obstacle.obstacleType.bouncy);
		SetYellowParticlesActive(type == Obstacle.obstacleType.sticky);

		if (unkillableWallLasers != null)
		{
			unkillableWallLasers.SetActive(type == Obstacle.obstacleType.unkillable);
		}

		// A wall destroyed earlier gets its collider back when it is given a new type.
		if (!activated)
		{
			EnableCollider();
		}

		activated = true;
	}

	void EnableCollider()
	{
		boxCollider.enabled = true;
	}

	public void SetSpeedy()
	{
		type = Obstacle.obstacleType.speedy; 
		SetUpObstacle();
	}

	public void SetBouncy()
	{
		type = Obstacle.obstacleType.bouncy;
		SetUpObstacle();
	}
	public void SetSticky()
	{
		type = Obstacle.obstacleType.sticky;
		SetUpObstacle();
	}

	public void SetUnkillable()
	{
		type = Obstacle.obstacleType.unkillable;
		SetUpObstacle();
	}

	void SetBlueParticlesActive(bool active)
	{
		blueParticleWall.SetActive(active);
		blueParticleFlare.SetActive(active);
	}

	void SetRedParticlesActive(bool active)
	{
		redParticleWall.SetActive(active);
		redParticleFlare.SetActive(active);
	}
		
	void SetYellowParticlesActive(bool active)
	{
		yellowParticleWall.SetActive(active);
		yellowParticleFlare.SetActive(active);
	}
  
	/// <summary>
	/// With the collider off, no further projectile hits arrive until a Set call runs
	/// SetUpObstacle.
	/// </summary>
	void SetWallInactive()
	{
		activated = false;
		SetBlueParticlesActive(false);
		SetRedParticlesActive(false);
		SetYellowParticlesActive(false);
		transform.GetComponentInParent<Obstacle>().SetStrutBlack();
		boxCollider.enabled = false;
	}

	/// <summary>
	/// The parent is marked inactive and stops randomising before this wall's visuals and collider
	/// are switched off.
	/// </summary>
	void Destroy()
	{
		GetComponentInParent<Obstacle>().SetInactive();
		transform.GetComponentInParent<Obstacle>().StopRandomisation();
		SetWallInactive();
		GameAudioManager.Instance.PlayObstacleDeathClip();
	}

	/// <summary>
	/// Read only when a projectile hits, to allow the previous colour in the cycle.
	/// </summary>
	public void SetGracePeriod(bool gracePeriodActive)
	{
		gracePeriod = gracePeriodActive;
	}

	void OnCollisionEnter(Collision col)
	{
		// Projectiles are recognised by the instantiated clone's name. There is no branch for
		// unkillable walls, so no projectile destroys them.
		if (col.gameObject.name == "Projectile(Clone)")
		{
			// Speedy is the blue shot. During the grace period each wall also accepts
			// the previous colour in the cycle, e.g. a speedy wall also dies to sticky.
			PlayerProjectile.ProjectileType projType = col.gameObject.GetComponent<PlayerProjectile>().type;	// Check the projectiles type
			// If speedy wall
			if (type == Obstacle.obstacleType.speedy)
			{
				// If speedy is hit by speedy or by sticky within the grace period
				if (projType == PlayerProjectile.ProjectileType.Speedy || (projType == PlayerProjectile.ProjectileType.Sticky && gracePeriod))
				{
					// The effect object is activated and its child particle emission is switched
					// on explicitly before the wall is disabled.
					destroySpeedy.SetActive(true);
					ParticleSystem.EmissionModule em = destroySpeedy.GetComponentInChildren<ParticleSystem>().emission;
					em.enabled = true;
					Destroy();
					return;
				}
			}
			// If bouncy wall
			else if (type == Obstacle.obstacleType.bouncy)
			{
				// If bouncy is hit by bouncy or by speedy within the grace period
				if (projType == PlayerProjectile.ProjectileType.Bouncy || (projType == PlayerProjectile.ProjectileType.Speedy && gracePeriod))
				{
					destroyBouncy.SetActive(true);
					ParticleSystem.EmissionModule em = destroyBouncy.GetComponentInChildren<ParticleSystem>().emission;
					em.enabled = true;
					Destroy();
					return;
				}
			}
			// If sticky wall
			else if (type == Obstacle.obstacleType.sticky)
			{
				// If sticky is hit by sticky or by bouncy within the grace period
				if (projType == PlayerProjectile.ProjectileType.Sticky || (projType == PlayerProjectile.ProjectileType.Bouncy && gracePeriod))
				{
					destroySticky.SetActive(true);
					ParticleSystem.EmissionModule em = destroySticky.GetComponentInChildren<ParticleSystem>().emission;
					em.enabled = true;
					Destroy();
				}
			}
		}
	}
}
