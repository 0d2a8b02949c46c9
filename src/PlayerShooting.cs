using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script controls all firing logic for the player
/// </summary>
public class PlayerShooting : MonoBehaviour
{
    //Test toggles, can be left active in release version without effecting game
    // ***Not to be used as powerup script***
    public bool hasSpeedy;
    public bool hasBouncy;
    public bool hasSticky;

    public bool permSpeedy;
    public bool permBouncy;
    public bool permSticky;

    // < end of toggles >

    public Camera cameraObject;    //Object to track where raycast should point
    private GameAudioManager audioManager;
    private RaycastHit hit;
    private Ray shootingRay;
    private bool oldLeftTriggerDown;

    //Rate of fire controlls for repeated beam fire
    public float beamFireRate;

    //Gun Object
    public GameObject gun;

    //Materials for gun colours
    public Material blue;
    public Material red;
    public Material yellow;
    public Material transparent;
    public Material freezeBeam;
    public Material stickyBeam;
    public Material bouncyBeam;
    public Material clearBeam;

    //Game objects for gun glow animation control 
    public GameObject gunCube;
    public GameObject gunTriangle;
    public GameObject gunSphere;

    //Materials for gun animation glow control
    Material CubeGlow;
    Material TriangleGlow;
    Material SphereGlow;

    //Animater Controls
    private Animator anim;

    //Firing Mode Enum
    [Space(10)]
    public firingMode currentFiringMode;

    //Gun particles
    [Header("Gun Particles")]
    public GameObject redSuction;
    public GameObject blueSuction;
    public GameObject yellowSuction;
    [Space(10)]
    public GameObject redElectric;
    public GameObject blueElectric;
    public GameObject yellowElectric;

    //enables/ disables gun glow rotation
    [Space(10)]
    public bool rotateGlow = false;
    public GameObject redGlow;
    public GameObject blueGlow;
    public GameObject yellowGlow;

    //UI images
    private Image rectangle;
    private Image circle;
    private Image triangle;

    private ProjectileManager projectileManager;
    private GunGlow gunGlow;

    /// <summary>
    /// Control for muzzle animation / flash
    /// </summary>
    [Header("Muzzle")]
    public GameObject muzzle;
    public Color muzzleBlueTint;
    public Color muzzleRedTint;
    public Color muzzleYellowTint;
    public Texture blueMuzzle;
    public Texture redMuzzle;
    public Texture yellowMuzzle;
    public GameObject blueMuzzleParticle;
    public GameObject redMuzzleParticle;
    public GameObject yellowMuzzleParticle;

    //max range of shots
    public float maxDistance = 1000000;

    //Crosshair morph controls
    public float GlowChangeRate = 0.5f;

    //Gun glow rotation multiplier
    public float rotateMultiplier = 100;

    /// <summary>
    /// Firing modes for gun
    /// </summary>
    public enum firingMode { Speedy, bouncy, sticky, all, clear }

    //Controls usage of power ups if UI objects are found
    private bool uiEnabled = true;

    /// <summary>
    /// Adds a new AudioSource component on every call, so repeated calls stack sources on this
    /// object rather than reusing one.
    /// </summary>
    public AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol){
            AudioSource newAudio = gameObject.AddComponent<AudioSource>();
            newAudio.clip = clip;
            newAudio.loop = loop;
            newAudio.playOnAwake = playAwake;
            newAudio.volume = vol;
            return newAudio;
        
    }

    /// <summary>
    /// Find all components on awake
    /// </summary>
    public void Awake()
    {
        //Initialise this to a known state
        currentFiringMode = firingMode.clear;

        //This is not used as projectiles handle their own fire rate
        beamFireRate = 0.05f;

        //get animator and glow controller
        anim = gun.GetComponent<Animator>();
        // Uses gun's renderers, so the gun and its shape children must be assigned before Awake
        // runs.
        InitialiseGlow();

        //find projectile manager, also when the gun starts inactive and ActivateGun shows it later
        projectileManager = gun.GetComponentInChildren<ProjectileManager>(true);
        // GunGlow is looked up on this object, not on the gun; the Select methods call it without
        // a null check.
        gunGlow = GetComponent<GunGlow>();
    }

    /// <summary>
    /// Finds gun glow materials for crosshair morphing
    /// </summary>
    private void InitialiseGlow()
    {

        if (gunCube != null && gunTriangle != null && gunSphere != null)
        {
            // Renderer.material returns a per-renderer instance, so the colour changes below
            // affect only this gun's shapes.
            CubeGlow = gunCube.GetComponent<Renderer>().material;
            TriangleGlow = gunTriangle.GetComponent<Renderer>().material;
            SphereGlow = gunSphere.GetComponent<Renderer>().material;

            // Color components are normally 0 to 1; values like 255 push the channel far past 1,
            // which an HDR glow shader can read as extra brightness.
            CubeGlow.SetColor("_Color0", new Color(0.0f, 0.0f, 255f));
            TriangleGlow.SetColor("_Color0", new Color(200.0f, 200.0f, 0.0f));
            SphereGlow.SetColor("_Color0", new Color(255f, 0.0f, 0.0f));
        }
        else
        {
            Debug.LogError("Missing a gun shape in PlayerShooting!");
        }
    }

    public void Start()
    {

        //instance audio manager
        if (audioManager == null)
        {
            // Done in Start rather than Awake so that the audio manager's own Awake has had the
            // chance to set its Instance.
            audioManager = GameAudioManager.Instance;
        }

        //find power u until references
        GetPowerUpUIReferences();

        //disable power ups on UI not possessed
        CheckPowerUI();

        //set initial crosshair 
        StartCrosshairMorph(PowerToCrosshairColor(currentFiringMode));

        //activate gun
        if (gun.activeSelf)
        {
            // The pool is only built here if the gun starts active; otherwise ActivateGun builds
            // it later. Activate ignores repeat calls.
            projectileManager.Activate();
        }
    }

    /// <summary>
    /// Finds power up UI references
    /// </summary>
    private void GetPowerUpUIReferences()
    {
        //Find the UI object with the CanvasRectangle tag
        GameObject rectangleObj = GameObject.FindWithTag("CanvasRectangle");    

        // Tags are checked in order and the first missing one stops the search, leaving later
        // images unassigned and power-up UI off.
        if (rectangleObj != null)
        {
            //Get the image difference for the colour glow
            rectangle = rectangleObj.GetComponent<Image>(); 
        }
        else
        {
            //This will result in power ups being forcibly disabled
            uiEnabled = false;
            return;
        }

        GameObject circleObj = GameObject.FindWithTag("CanvasCircle");  //Find the UI object with the CanvasCircle tag

        if (circleObj != null)
        {
            //Get the image difference for the colour glow
            circle = circleObj.GetComponent<Image>();  
        }
        else
        {
            //This will result in power ups being forcibly disabled
            uiEnabled = false;
            return;
        }

        GameObject triangleObj = GameObject.FindWithTag("CanvasTriangle");  //Find the UI object with the CanvasTriangle tag

        if (triangleObj != null)
        {
            //Get the image difference for the colour glow
            triangle = triangleObj.GetComponent<Image>(); 
        }
        else
        {
            //This will result in power ups being forcibly disabled
            uiEnabled = false;
        }
    }

    /// <summary>
    /// Enables the gun model
    /// </summary>
    public void ActivateGun()
    {
        gun.SetActive(true);

        //Reset and activate no power ups state
        anim.Play("No Power");
        // Clears every trigger on the animator, including non-trigger parameters, so stale Select
        // triggers cannot fire after the reset.
        for (int i = 0; i < anim.parameterCount; i++)
        {
            
            anim.ResetTrigger(anim.parameters[i].name);
        }

        // SelectNextPower needs the current mode; it only switches if a power is owned, so with
        // none owned the gun stays in the no-power state.
        projectileManager.Activate();

        //Choose a mode to go into next
        SelectNextPower();
    }

    /// <summary>
    /// Disables gun model
    /// </summary>
    public void DeactivateGun()
    {
        // Both the picked-up and permanent flags are cleared, so a deactivated gun keeps no power
        // at all.
        hasSpeedy = false;
        hasBouncy = false;
        hasSticky = false;

        permSpeedy = false;
        permBouncy = false;
        permSticky = false;

        //Reset and activate no state
        for (int i = 0; i < anim.parameterCount; i++)
        {
        
            anim.ResetTrigger(anim.parameters[i].name);
        }

        // Mode is set to clear so the next Select call is not skipped by its "already in this
        // mode" check.
        currentFiringMode = firingMode.clear;
        DeactivateGunParticles();

        anim.Play("No Power");
        gun.SetActive(false);
    }
    
    /// <summary>
    /// Shows the power up UI images for the power ups that are owned
    /// </summary>
    private void CheckPowerUI()
    {
        // Images may be null when UI tags are missing, so UI updates are skipped entirely in that
        // case.
        if(!uiEnabled)
            return;

        // Any exception from a missing image is swallowed, leaving the images already set as they
        // are.
        try
        {
            if (hasSpeedy)
                rectangle.enabled = true;
            else
                rectangle.enabled = false;


            if (hasSticky)
                triangle.enabled = true;
            else
                triangle.enabled = false;


            if (hasBouncy)
                circle.enabled = true;
            else
                circle.enabled = false;
        }
        catch (Exception)    //If we don't have the UI, leave it as it is
        {
            return;
        }
    }

    /// <summary>
    /// Controls gun particle rotation
    /// </summary>
    private void Update()
    {
        //Rotate the gun glow effect only when game is not paused
        if (Time.timeScale != 0 && rotateGlow == true)
        {
            // Only one glow is rotated per frame, checked in yellow, red, blue order; the Select
            // methods keep at most one active.
            if (yellowGlow.activeInHierarchy)
                RotateParticle(yellowGlow);
            else if (redGlow.activeInHierarchy)
                RotateParticle(redGlow);
            else if (blueGlow.activeInHierarchy)
                RotateParticle(blueGlow);
        }
    }

    /// <summary>
    /// controls for hold to charge primary fire when speedy power up is possesed 
    /// </summary>
    public void PlayerInputFireSpeedy()
    {
        // Each press starts its own coroutine, so rapid presses overlap and each one fires a shot
        // after its 0.05 s delay.
        if (gun.activeSelf && hasSpeedy == true)
        {
            StartCoroutine(QuickFireSpeedy());
        }
    }

    /// <summary>
    /// controls for primary fire when bouncy power up is possesed 
    /// </summary>
    public void PlayerInputFireBouncy()
    {
        if (gun.activeSelf && hasBouncy == true)
        {
            StartCoroutine(QuickFireBouncy());
        }
    }

    /// <summary>
    /// controls for primary fire when sticky power up is possesed 
    /// </summary>
    public void PlayerInputFireSticky()
    {
        if (gun.activeSelf && hasSticky == true)
        {
            StartCoroutine(QuickFireSticky());
        }
    }

    /// <summary>
    /// Removes any owned power ups
    /// </summary>
    public void RemovePower()
    {
        //Remove Powers
        hasBouncy = false;
        hasSpeedy = false;
        hasSticky = false;

        //Update Crosshair
        var crosshairObj = GameObject.FindGameObjectWithTag("Crosshair");
        if (crosshairObj != null)
        {
           // Assumes the tagged object carries a Crosshair component; without one GetComponent
           // returns null and this throws.
           crosshairObj.GetComponent<Crosshair>().SetClear();
        }

        //Trigger decay into no power up animation state
        anim.SetTrigger("RemovePower");

        // Mode is set to clear so the Select call of the next pick-up is not skipped.
        currentFiringMode = firingMode.clear;

        //Deactivate particles
        DeactivateGunParticles();
    }

    /// <summary>
    /// Turns off any particle effects
    /// </summary>
    private void DeactivateGunParticles()
    {
        redSuction.SetActive(false);
        redElectric.SetActive(false);
        redGlow.SetActive(false);

        blueSuction.SetActive(false);
        blueElectric.SetActive(false);
        blueGlow.SetActive(false);

        yellowSuction.SetActive(false);
        yellowElectric.SetActive(false);
        yellowGlow.SetActive(false);
    }

    /// <summary>
    /// Switches the gun into the given firing mode
    /// </summary>
    public void SelectPower(firingMode newMode)
    {
        // Fetched here too because EnablePower can call this before Start has run.
        if (audioManager == null)
        {
            audioManager = GameAudioManager.Instance;
        }


        // Mode changes are ignored while the gun object is inactive.
        if (gun.activeSelf)
        {
            switch (newMode)
            {
                case firingMode.bouncy:
                    SelectBouncy();
                    break;

                case firingMode.sticky:
                    SelectSticky();
                    break;

                case firingMode.Speedy:
                    SelectSpeedy();
                    break;

                // Maps "all" and "clear" to Speedy; SelectSpeedy does nothing unless Speedy is
                // owned.
                default:
                    SelectSpeedy();
                    break;
            }
        }
    }

    /// <summary>
    /// Converts message string to power enum 
    /// </summary>
    private firingMode ConvertPowerToEnum(string power)
    {
        // Comparison is case-insensitive; a null string throws here.
        switch (power.ToLower())
        {
            case "bouncy":
                return firingMode.bouncy;
            case "speedy":
                return firingMode.Speedy;
            case "sticky":
                return firingMode.sticky;
            case "all":
                return firingMode.all;
            default:
                // if we return 'clear', the player will end up with no power up
                Debug.Log("Unknown power: " + power);
                return firingMode.clear;
        }
    }

    /// <summary>
    /// This controls what mode the gun switches into when a power up is grabbed
    /// </summary>
    /// <param name="power"></param>
    public void EnablePower(string power)
    {
        firingMode mode = ConvertPowerToEnum(power);

        switch(mode)
        {
            case firingMode.bouncy:
                hasBouncy = true;
                break;
            case firingMode.Speedy:
                hasSpeedy = true;
                break;
            case firingMode.sticky:
                hasSticky = true;
                break;
            case firingMode.all:
                hasBouncy = true;
                hasSpeedy = true;
                hasSticky = true;
                break;
            default:
                Debug.Log("Attempt to enable unrecognised power " + power);
                break;
        }

        // For "all" this falls to SelectSpeedy; for an unknown power nothing is granted and only
        // an owned Speedy would be selected.
        SelectPower(mode);
        CheckPowerUI();
    }

    /// <summary>
    /// Prevents player from firing into themselves
    /// </summary>
    /// <param name="hit"></param>
    /// <returns></returns>
    private bool CheckCollision(RaycastHit hit)
    {
        // Compares bounding boxes, not exact shapes, so any hit whose bounds overlap the player's
        // capsule bounds counts as self-hit.
        if (GetComponent<CapsuleCollider>().bounds.Intersects(hit.collider.bounds))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Plays the particle muzzle effect
    /// </summary>
    private void PlayMuzzle()
    {
        //Tint the particle
        ActivateMuzzleParticles(currentFiringMode);

        //Emit the particle
        muzzle.GetComponent<ParticleSystem>().Emit(5);
    }

    /// <summary>
    /// Tints the muzzle particle using the given mode
    /// </summary>
    /// <param name="mode"></param>
    private void ActivateMuzzleParticles(firingMode mode)
    {
        // All three are turned off first so only the one for the given mode stays on; clear and
        // all leave every one off.
        blueMuzzleParticle.SetActive(false);
        yellowMuzzleParticle.SetActive(false);
        redMuzzleParticle.SetActive(false);

        switch (mode)
        {
            case firingMode.Speedy:
                //Changes variable in muzzle shader to change color of particle
                muzzle.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", blueMuzzle);
                muzzle.GetComponent<ParticleSystemRenderer>().material.SetColor("_TintColor", muzzleBlueTint);
                blueMuzzleParticle.SetActive(true);
                break;
            case firingMode.bouncy:
                //Changes variable in muzzle shader to change color of particle
                muzzle.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", redMuzzle);
                muzzle.GetComponent<ParticleSystemRenderer>().material.SetColor("_TintColor", muzzleRedTint);
                redMuzzleParticle.SetActive(true);
                break;
            case firingMode.sticky:
                //Changes variable in muzzle shader to change color of particle
                muzzle.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", yellowMuzzle);
                muzzle.GetComponent<ParticleSystemRenderer>().material.SetColor("_TintColor", muzzleYellowTint);
                yellowMuzzleParticle.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Calculates line of fire for the speedy projectile
    /// </summary>
    private void ShootSpeed()
    {
        //Create raycast from center of screen to infinity
        //This is a much more accurate system as the gun may not be located at the center of the screen
        shootingRay = new Ray(cameraObject.transform.position, cameraObject.transform.forward);

        //Check if raycast hits an object other than the player, if so change rotation of projectile to point that way
        if (Physics.Raycast(shootingRay, out hit, maxDistance) && CheckCollision(hit) == false)
        {
            // The pool is looked up again on each shot rather than using the cached
            // projectileManager.
            GetComponentInChildren<ProjectileManager>().Fire("Speedy", hit.point);
        }
        else
        {
            //Otherwise, calculate the forward trajectory rotation using the max travel distance 
            // (the rotation when it hits the end of the max possible travel bounds)
            GetComponentInChildren<ProjectileManager>().Fire("Speedy", shootingRay.GetPoint(maxDistance));
        }

        //Play sound 
        audioManager.PlayBlueShootAudio();

        //Play particle       
        PlayMuzzle();
    }

    /// <summary>
    /// Calculates line of fire for the sticky projectile
    /// </summary>
    private void ShootSticky()
    {
        //Create raycast from center of screen to infinity
        //This is a much more accurate system as the gun may not be located at the center of the screen
        shootingRay = new Ray(cameraObject.transform.position, cameraObject.transform.forward);

        //Check if raycast hits an object other than the player, if so change rotation of projectile to point that way
        if (Physics.Raycast(shootingRay, out hit, maxDistance) && CheckCollision(hit) == false)
        {
            GetComponentInChildren<ProjectileManager>().Fire("Sticky", hit.point);
        }
        else
        {
            //Otherwise, calculate the forward trajectory rotation using the max travel distance 
            // (the rotation when it hits the end of the max possible travel bounds)
            GetComponentInChildren<ProjectileManager>().Fire("Sticky", shootingRay.GetPoint(maxDistance));
        }

        //Play sound 
        audioManager.PlayYellowShootAudio();

        //Play particle
        PlayMuzzle();
    }

    /// <summary>
    /// Calculates line of fire for the bouncing projectile
    /// </summary>
    private void ShootBouncy()
    {
        //Create raycast from center of screen to infinity
        //This is a much more accurate system as the gun may not be located at the center of the screen
        shootingRay = new Ray(cameraObject.transform.position, cameraObject.transform.forward);

        //Check if raycast hits an object other than the player, if so change rotation of projectile to point that way
        if (Physics.Raycast(shootingRay, out hit, maxDistance) && CheckCollision(hit) == false)
        {
            GetComponentInChildren<ProjectileManager>().Fire("Bouncy", hit.point);
        }
        else
        {
            //Otherwise, calculate the forward trajectory rotation using the max travel distance 
            // (the rotation when it hits the end of the max possible travel bounds)
            GetComponentInChildren<ProjectileManager>().Fire("Bouncy", shootingRay.GetPoint(maxDistance));
        }

        //Play sound 
        audioManager.PlayRedShootAudio();

        //Play particle
        PlayMuzzle();
    }

    /// <summary>
    /// Switches gun to firing mode Speedy
    /// </summary>
    public void SelectSpeedy()
    {
        //***Make sure power up is owned
        if (hasSpeedy && currentFiringMode != firingMode.Speedy)
        {
            //Particles
            redSuction.SetActive(false);
            redElectric.SetActive(false);
            redGlow.SetActive(false);

            blueSuction.SetActive(true);
            blueElectric.SetActive(true);
            blueGlow.SetActive(true);

            yellowSuction.SetActive(false);
            yellowElectric.SetActive(false);
            yellowGlow.SetActive(false);

            //Set animation
            anim.SetTrigger("SelectCube");
            // The other Select triggers are reset so a trigger queued from an earlier switch
            // cannot override this one.
            anim.ResetTrigger("SelectSphere");
            anim.ResetTrigger("SelectTriangle");
            anim.ResetTrigger("SelectClear");

            //Change firing mode
            currentFiringMode = firingMode.Speedy;

            //Play Power up SFX
            audioManager.PlayBlueChangeAudio();

            //Change crosshair
            StartCrosshairMorph(Crosshair.CrosshairColor.Blue);

            //change barrel particle emitter
            gunGlow.BarrelGlowBlue();
        }
    }

    /// <summary>
    /// Switches gun to firing mode Sticky
    /// </summary>
    public void SelectSticky()
    {
        //***Make sure power up is owned
        if (hasSticky && currentFiringMode != firingMode.sticky)
        {
            //Particle
            redSuction.SetActive(false);
            redElectric.SetActive(false);
            redGlow.SetActive(false);

            blueSuction.SetActive(false);
            blueElectric.SetActive(false);
            blueGlow.SetActive(false);

            yellowSuction.SetActive(true);
            yellowElectric.SetActive(true);
            yellowGlow.SetActive(true);

            //set animation
            anim.SetTrigger("SelectTriangle");
            anim.ResetTrigger("SelectCube");
            anim.ResetTrigger("SelectSphere");
            anim.ResetTrigger("SelectClear");

            //Change firing mode
            currentFiringMode = firingMode.sticky;

            //Play Power up SFX
            audioManager.PlayYellowChangeAudio();

            //Change crosshair
            StartCrosshairMorph(Crosshair.CrosshairColor.Yellow);

            //change barrel particle emitter
            gunGlow.BarrelGlowYellow();
        }
    }

    /// <summary>
    /// Switches gun to firing mode Bouncy
    /// </summary>
    public void SelectBouncy()
    {
        //***Make sure power up is owned
        if (hasBouncy && currentFiringMode != firingMode.bouncy)
        {
            //Particle
            redSuction.SetActive(true);
            redElectric.SetActive(true);
            redGlow.SetActive(true);

            blueSuction.SetActive(false);
            blueElectric.SetActive(false);
            blueGlow.SetActive(false);

            yellowSuction.SetActive(false);
            yellowElectric.SetActive(false);
            yellowGlow.SetActive(false);

            //set animation
            anim.SetTrigger("SelectSphere");
            anim.ResetTrigger("SelectCube");
            anim.ResetTrigger("SelectTriangle");
            anim.ResetTrigger("SelectClear");


            //Change firing mode
            currentFiringMode = firingMode.bouncy;

            //Play Power up SFX
            audioManager.PlayRedChangeAudio();

            //Change crosshair
            StartCrosshairMorph(Crosshair.CrosshairColor.Red);

            //change barrel particle emitter
            gunGlow.BarrelGlowRed();
        }
    }

    /// <summary>
    /// Takes the crosshair color enum as a parameter and sets the crosshair in the scene to that color.
    /// </summary>
    private void StartCrosshairMorph(Crosshair.CrosshairColor NewColor)
    {
        // FindObjectOfType scans the scene on every call, so it costs more than a cached
        // reference.
        Crosshair crosshair = FindObjectOfType<Crosshair>();

        if (crosshair != null)
        {
            crosshair.SetColor(NewColor);
        }
    }

    /// <summary>
    /// Takes a firing mode from the player shooting script and passes an equivalent
    /// Crosshair color mode
    /// </summary>
    /// <returns>Crosshair color enum</returns>
    private Crosshair.CrosshairColor PowerToCrosshairColor(firingMode ModeToConvert)
    {   //Controls crosshair normal state, accounts for power up progression statuses
        switch (ModeToConvert)
        {
            //Bouncy = Red
            case firingMode.bouncy:
                return Crosshair.CrosshairColor.Red;

            //Speedy = Blue
            case firingMode.Speedy:
                return Crosshair.CrosshairColor.Blue;

            //Sticky = Yellow
            case firingMode.sticky:
                return Crosshair.CrosshairColor.Yellow;

            //Clear = No color (grey)
            default:
                return Crosshair.CrosshairColor.Clear;
        }
    }

    /// <summary>
    /// Rotates the particle about its x axis.
    /// </summary>
    /// <param name="gunParticle">Game Object that the particle is part of</param>
    private void RotateParticle(GameObject gunParticle)
    {
        // Degrees per second: with rotateMultiplier 100 the glow turns 100 degrees each second
        // about its local x axis.
        gunParticle.transform.Rotate(Vector3.right * Time.deltaTime * rotateMultiplier);
    }

    /// <summary>
    /// Returns the current firing mode of the player
    /// </summary>
    /// <returns>Current firing mode</returns>
    public firingMode GetCurrentFiringMode()
    {
        return currentFiringMode;
    }

    /// <summary>
    /// Set the player's firing mode.
    /// </summary>
    /// <param name="fireMode">Desired firing mode</param>
    public void SetFiringMode(firingMode fireMode)
    {
        // Sets the mode directly, without the particles, animation, sound or crosshair the Select
        // methods apply.
        currentFiringMode = fireMode;
    }

    /// <summary>
    /// Selects next power in powerup cycle
    /// </summary>
    public void SelectNextPower()
    {
        //Check owned powers in round robin order of the current mode.
        switch (currentFiringMode)
        {
            // Cycle order is bouncy, sticky, speedy; each step falls back to the remaining power,
            // and Select ignores unowned ones.
            case firingMode.bouncy:
                if (hasSticky)
                    SelectSticky();
                else
                    SelectSpeedy();
                break;
            case firingMode.Speedy:
                if (hasBouncy)
                    SelectBouncy();
                else
                    SelectSticky();
                break;
            case firingMode.sticky:
                if (hasSpeedy)
                    SelectSpeedy();
                else
                    SelectBouncy();
                break;
            // From clear or all, the first owned power in speedy, bouncy, sticky order is chosen.
            default:
                if (hasSpeedy)
                    SelectSpeedy();
                else if (hasBouncy)
                    SelectBouncy();
                else
                    SelectSticky();
                break;
        }

        //If none of the powerups are activated, do nothing
    }

    /// <summary>
    /// Short burst speed fire, can be hit repeatedly 
    /// </summary>
    /// <returns></returns>
    IEnumerator QuickFireSpeedy()
    {
        // Play additional recoil anim if already in speedy state
        bool playRecoil = true;

        //play transition anim from current power
        if (currentFiringMode != firingMode.Speedy)
        {
            //no need to play double recoil
            playRecoil = false;
            // Any mode other than bouncy, including clear, plays the switch from triangle.
            if (currentFiringMode == firingMode.bouncy)
            {
                anim.Play("circleToSquareSwitch");
            }
            else
            {
                anim.Play("triangleToSquareSwitch");
            }
        }

        //change power state and sfx
        SelectSpeedy();

        // The short wait lets the switch animation start before the shot; mode is already changed,
        // so playRecoil was decided beforehand.
        yield return new WaitForSeconds(0.05f);

        //shoot
        ShootSpeed();

        //play animation anim
        if (playRecoil)
        {
            // Playing the duplicate state when the recoil is already running restarts the recoil
            // rather than leaving it unchanged.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("fireSquare") == true)
            {
                anim.Play("fireSquareDup");
            }
            else
            {
                anim.Play("fireSquare");
            }
        }
    }

    /// <summary>
    /// Short burst sticky fire, can be hit repeatedly 
    /// </summary>
    /// <returns></returns>
    IEnumerator QuickFireSticky()
    {
        // Play additional recoil anim if already in sticky state
        bool playRecoil = true;

        //play transition anim from current power
        if (currentFiringMode != firingMode.sticky)
        {
            //no need to play double recoil
            playRecoil = false;
            // Any mode other than bouncy, including clear, plays the switch from square.
            if (currentFiringMode == firingMode.bouncy)
            {
                anim.Play("circleToTriangleSwitch");
            }
            else
            {
                anim.Play("squareToTriangleSwitch");
            }
        }

        //change power state and sfx
        SelectSticky();

        yield return new WaitForSeconds(0.05f);

        //shoot
        ShootSticky();

        //play animation anim
        if (playRecoil)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("fireTriangle") == true)
            {
                anim.Play("fireTriangleDup");
            }
            else
            {
                anim.Play("fireTriangle");
            }
        } 

    }

    /// <summary>
    /// Short burst bouncy fire, can be hit repeatedly 
    /// </summary>
    /// <returns></returns>
    IEnumerator QuickFireBouncy()
    {
        // Play additional recoil anim if already in bouncy state
        bool playRecoil = true;

        //play transition anim from current power
        if (currentFiringMode != firingMode.bouncy)
        {
            //no need to play double recoil
            playRecoil = false;
            // Any mode other than sticky, including clear, plays the switch from square.
            if (currentFiringMode == firingMode.sticky)
            {
                anim.Play("triangleToCircleSwitch");
            }
            else
            {
                anim.Play("squareToCircleSwitch");
            }
        }

        //change power state and sfx
        SelectBouncy();

        yield return new WaitForSeconds(0.05f);

        //shoot
        ShootBouncy();

        //play animation anim
        if (playRecoil)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("fireCircle") == true)
            {
                anim.Play("fireCircleDup");
            }
            else
            {
                anim.Play("fireCircle");
            }
        }
    }
}
