using UnityEngine;
using System.Collections;

/// <summary>
/// Controls behaviour for Modifier projectiles that the player shoots.
/// </summary>
public class PlayerProjectile : MonoBehaviour
{
    //Color types of projectile properties
    public enum ProjectileType { Speedy, Bouncy, Sticky };

    public ProjectileType type;                 //The type of projectile that is being shot
    public Mesh speedyMesh;                     //Stores the speedy projectile mesh 
    public Mesh bouncyMesh;                     //Stores the bouncy projectile mesh 
    public Mesh stickyMesh;                     //Stores the sticky projectile mesh 
    public Material speedyMat;
    public Material bouncyMat;
    public Material stickyMat;
    private bool setToDestoy;
    public float aliveTime;                     //sets the amount of time that the projectile will be active for
    public float collisionParticlePlayTime;     //sets how long the particles play before the projectile is deactivated
    public Color particleBlue;
    public Color particleRed;
    public Color particleYellow;
    public Texture blueSquare;
    public Texture redCircle;
    public Texture yellowTriangle;

    private bool beingDestroyed = false;
    private Coroutine ProjectileRotation;
    private GameObject particles;
    private ParticleSystem.MainModule mainModule;
    private Material particleMaterial;
    void Awake()
    {
        // Needs a child named exactly "Particle System"; Find returns null otherwise and
        // gameObject throws.
        particles = transform.Find("Particle System").gameObject;
        mainModule = particles.GetComponent<ParticleSystem>().main;
        particleMaterial = particles.GetComponent<ParticleSystemRenderer>().material;
    }

    void OnEnable()
    {
        // Objects are reused through SetActive, so the destroy state is reset and particle colours
        // reapplied on each enable.
        beingDestroyed = false;
        SetParticleColor();
    }

    /// <summary>
    /// Player Projectile Update
    /// </summary>
    void Update()
    {
        // Starts the lifetime timer once per activation; setToDestoy blocks repeats until Destroy
        // resets it.
        if (gameObject.activeSelf && !setToDestoy && !beingDestroyed)
        {
            setToDestoy = true;
           StartCoroutine("DestroyAfterTime");
        }
        



    }
    void EnableRenderer()
    {
        GetComponent<Renderer>().enabled = true;
    }

    public void MakeVisible(float time)
    {
        Invoke("EnableRenderer", time);
    }
    /// <summary>
    /// Destroy after given time.
    /// </summary>
    /// <returns>The after time.</returns>
   IEnumerator DestroyAfterTime()
    {
        yield return new WaitForSeconds(aliveTime);
        StartCoroutine(Destroy(false));
    }

    /// <summary>
    /// Named Destroy, this shadows Object.Destroy inside the class, so calls here disable and reuse
    /// the object rather than destroying it.
    /// </summary>
    IEnumerator Destroy(bool showParticles = true)
    {
       if(ProjectileRotation != null)
        {
            StopCoroutine(ProjectileRotation);
        }
        // The lifetime coroutine was started by name, so it is stopped by name.
        CancelInvoke();
        beingDestroyed = true;
        setToDestoy = false;
        StopCoroutine("DestroyAfterTime");
        // The mesh is hidden at once while the child particles keep playing for
        // collisionParticlePlayTime.
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;

        if (showParticles) GetComponentInChildren<ParticleSystem>().Play();
      
        yield return new WaitForSeconds(collisionParticlePlayTime);
        // The particle child is disabled here; SetParticleColor turns it back on in OnEnable.
        transform.Find("Particle System").gameObject.SetActive(false);
        gameObject.SetActive(false);

       
    }

    public void StartRotation()
    {
        ProjectileRotation = StartCoroutine(RotateProjectile());
        
    }

    IEnumerator RotateProjectile()
    {
        bool Running = true;
        if(type == ProjectileType.Sticky)
        {
            // Sticky projectiles are tipped -90 on x first, then spin only on z.
            GetComponent<Transform>().rotation= Quaternion.Euler(-90,0, 0);
        }
        while (Running)
        {
            // 10 degrees are added each physics step by composing with the Rigidbody rotation.
            Vector3 AddingRotation = new Vector3(1, 1, 0) * 10;
            if (type == ProjectileType.Sticky)
            {
                AddingRotation = new Vector3(0, 0, 1) * 10;
            }
            GetComponent<Rigidbody>().rotation = GetComponent<Rigidbody>().rotation * Quaternion.Euler(AddingRotation);
            yield return new WaitForFixedUpdate();
            
        }

    }

    /// <summary>
    /// Sets the projectile to be a speedy projectile and modifies surface details accordingly
    /// </summary>
    public void SetSpeedy()
    {
        GetComponent<Renderer>().material = speedyMat;
        type = ProjectileType.Speedy;
        GetComponent<MeshFilter>().mesh = speedyMesh;
    }

    /// <summary>
    /// Sets the projectile to be a bouncy projectile and modifies surface details accordingly
    /// </summary>
    public void SetBouncy()
    {
        GetComponent<Renderer>().material = bouncyMat;
        type = ProjectileType.Bouncy;
        GetComponent<MeshFilter>().mesh = bouncyMesh;
    }

    /// <summary>
    /// Sets the projectile to be a sticky projectile and modifies surface details accordingly
    /// </summary>
    public void SetSticky()
    {
        GetComponent<Renderer>().material = stickyMat;
        type = ProjectileType.Sticky;
        GetComponent<MeshFilter>().mesh = stickyMesh;
    }

    /// <summary>
    /// Once the projectile enters the trigger of another object (i.e. collides) The projectile modifies the platform and destroys itself
    /// </summary>
    /// <param name="collision"></param>
    void OnTriggerEnter(Collider collision)
    {
        if (beingDestroyed) return;
        // Hitting a trigger on a non-modifiable object does nothing, but any solid collision ends
        // the projectile.
        if (collision.gameObject.tag == "Modifiable" || collision.gameObject.tag == "ModifiableWall")
        {
            SetPlatformProperty(collision.gameObject);
            StartCoroutine(Destroy(true));
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (beingDestroyed) return;
        if (col.gameObject.tag == "Modifiable" || col.gameObject.tag == "ModifiableWall")
        {
            SetPlatformProperty(col.gameObject);
        }
        StartCoroutine(Destroy(true));
    }

    private void SetPlatformProperty(GameObject platform)
    {
        // A modifiable target needs PlatformProperties, or this throws.
        PlatformProperties platformProperties = platform.GetComponent<PlatformProperties>();
        if (type == ProjectileType.Speedy)
        {
            platformProperties.SetSpeedy();
        }
        else if (type == ProjectileType.Bouncy)
        {
            platformProperties.SetBouncy();
        }
        else if (type == ProjectileType.Sticky)
        {
            platformProperties.SetSticky();
        }
        else
        {
            Debug.LogError("Unknown projectile type has collided with a wall");
        }
    }

    private void SetParticleColor()
    {
        particles.SetActive(true);
        // Colours are chosen from type at enable time, so the Set methods must run before the
        // object is enabled for the colours to match.
        switch (type)
        {
            case ProjectileType.Speedy:
                SetProjectileMaterial(particleBlue,blueSquare);
            break;
            case ProjectileType.Bouncy:
                SetProjectileMaterial(particleRed, redCircle);
                break;
            case ProjectileType.Sticky:
                SetProjectileMaterial(particleYellow, yellowTriangle);
                break;
            default:
                break;
        }
    }

    private void SetProjectileMaterial(Color color, Texture texture)
    {
        mainModule.startColor = color;
        // _TintColor and _MainTex must be properties of the particle material's shader.
        particleMaterial.SetColor("_TintColor", color);
        particleMaterial.SetTexture("_MainTex", texture);
    }

}
