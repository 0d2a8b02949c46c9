using UnityEngine;
using System.Collections;

/// <summary>
/// Handles player movement, jumping and the effects of modified platforms.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    //Enum that stores the direction the player hitted the platform
    public enum HitDirection
    {
        NONE,
        LEFT,
        RIGHT,
        BACK
    }

    public float speedyAcceleration;                    //The Acceleration constant given to the player when they collide with a speedy platform
    public float speedyDeceleration;                    //The speedy Deceleration constant given to the player when they remain on a speedy platform
    public float speedyMaxSpeed;                        //The speedy Max Speed constant given to the player when they collide with a speedy platform
    public bool onSpeedy;                               //Checks if the player is currently on a speedy platform
    public float normalAcceleration = 20;               //Stores the normal Acceleration constant value
    public float normalDeceleration;                    //Stores the normal Deceleration constant value
    public float currentAcceleration;                   //Stores the acceleration value that is being used in the player's movement calculation
    public float currentMaxSpeed;                       //The maximum speed that is currently assigned to the player
    public float maxSpeed;                              //The normal maximum speed the player can achieve
    public float airMoveRatio = 0.1f;                   //Stores a value used to reduce the speed of the player when they are airborne
    public float SpeedDeacceleration = 1f;


    private Vector2 horizontalMovement;                 //A vector2 containing the x and z values for the horizontal movement of the player

    public float jumpVelocity;                          //The value used for the jumping velocity force
    public float bounceMultiplier;                      //Stores the bounce multiplier value used to determine how fast the player is pushed up when hitting a bouncy platform
    public float superBounceMultiplier;                 //Stores the super bounce multiplier value used to determine how fast the player is pushed up when hitting a bouncy platform
    private float lastBounce;                           //Stores the time at which the player last bounced
    public bool grounded = false;                       //Stores whether the player is grounded or not
    public float wallJumpModifier = 0.8f;               //Stores the wall jump modifier value to determine the modification of the jump force when the player jumps off a wall
    public float coyoteTime;                            //How long the player can still jump after leaving the ground
    public float jumpDelay;                             //How long before the jumping state is reset
    private bool canJump = false;                       //Stores whether the player can jump

    public float maxSlope = 60f;                        //The maximum slope the robot can go up
    public float stepSpeed = 1f;                        //The speed the player will be thrusted upwards to move up a stair/step

    public GameObject cameraObject;                     //Every character needs a camera in order to properly control their movement
    private Rigidbody rigidBody;                        //Every character is a rigid body created physical entity
    public GameObject robot;                            //Stores the robot game object used for animation purposes 
    public GameObject speedParticleSystem;              //Stores the speedy particle system that is attached to the player

    public ParticleSystem bounceParticleSystem;         //Stores the bounce particle system that is attached to the player

    public ParticleSystem stickyParticleSystem;         //Stores the sticky particle system that is attached to the player
    private Animator anim;                              //Stores the animator component belonging to the robot object
    private ParticleSystem particles;                   //The speed particle system component
    [HideInInspector]
    public ParticleSystem.EmissionModule particleEmission;//Emission of the speed particles

    public bool jumping { get; private set; } = false;  //Stores the jumping condition that determines whether the player is currently jumping
    public bool onSticky;                               //Stores whether the player is on a sticky platform or not
    public bool onBouncy;                               //Stores whether the player is on a bouncy platform or not
    public float stickyDrag;                            //The drag constant given to the player when they are on a sticky platform
    private GameAudioManager audioManager;              //The game's audio manager
    public bool bouncing;                               //Stores whether the player is currently bouncing on a bouncy platform or not.

    private Vector3 movementVelocity;                   //Stores the movement velocity of the player.



    public HitDirection hitDirection;                   //Stores the direction the player hitted the platform

    private PlayerGravity playerGravity;

    public ModifiableWall currentStickyWall { get; private set; }
    public float ForwardBackward;
    public float LeftRight;
    public bool ForwardBackMovementExists;


    public float obstaclePushBack = 2250f;
    public bool canStick = true;

    private FilterController filterController;

    private float rayLength = 1f;
    private float rayPosOffSet = 1f;

    public AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol)
    {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        newAudio.volume = vol;
        return newAudio;
    }

    public void Awake()
    {
        if (RotationHelper.Instance != null)
        {
            RotationHelper.Instance.ResetHelper(gameObject);
        }

        playerGravity = GetComponent<PlayerGravity>();
        jumping = false;
        filterController = GetComponentInChildren<FilterController>();
    }

    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();
        


        audioManager = GameAudioManager.Instance;

        currentAcceleration = normalAcceleration;
        currentMaxSpeed = maxSpeed;
        onSticky = false;
        onBouncy = false;
        lastBounce = 0;
        anim = robot.GetComponent<Animator>();
        anim.SetTrigger("Idle");
        particles = speedParticleSystem.GetComponent<ParticleSystem>();
        particles.Play();
        particleEmission = particles.emission;
        particleEmission.enabled = false;




    }
    private void OnDestroy()
    {
        DeactivateSticky(false);
    }
    void FixedUpdate()
    {
        FixedUpdateMove();
        
    }

    void FixedUpdateMove()
    {
        if (AllowMovement() && PlayerControls.ControlsEnabled)
        {
            Vector3 localVelocity = transform.InverseTransformDirection(rigidBody.velocity);
            horizontalMovement = new Vector2(localVelocity.x, localVelocity.z);
            
            if (Mathf.Abs(horizontalMovement.magnitude) > currentMaxSpeed)
            {
                horizontalMovement.Normalize();
                horizontalMovement *= currentMaxSpeed;

            }

            movementVelocity = new Vector3(horizontalMovement.x, localVelocity.y, horizontalMovement.y);
            // Speed is clamped only in the local x/z plane; the local y part is kept so gravity
            // and jumps are never capped. For example, with currentMaxSpeed 10, a local (12, -3,
            // 16) becomes (6, -3, 8).
            rigidBody.velocity = transform.TransformDirection(movementVelocity);
            // Drag is set after the clamp and before forces are added, so this step's input force
            // is damped by the drag that matches the current ground, sticky or air state.
            SetDrag();
            var vertAxis = ForwardBackward;
            var horizAxis = LeftRight;

            //if the player is grounded or sticky, use ground movement
            if (grounded || onSticky)
            {
                //if the player is sticky and not on the ground, use sticky wall movement
                if (onSticky && !grounded && currentStickyWall != null)
                {

                    if (ForwardBackMovementExists == true)
                    {
                        
                        // The target point is refreshed only while forward/back input exists, so
                        // the wall direction is recalculated from where the player is now.
                        currentStickyWall.SetTargetPoint(gameObject);
                    }
                    

                    // On a sticky wall only the forward/back axis drives movement; left/right
                    // input is ignored while clinging.
                    var toVec = CalculateStickyWallDirection(vertAxis);
                    //add to the player's movement
                    rigidBody.AddForce(toVec * vertAxis * currentAcceleration * Time.deltaTime);
                }
                else  //if the player is on the ground and on an unmodified platform, use ground movement
                {
                    //add to the player's movement
                    AddForce(vertAxis, horizAxis);
                }
            }
            else    //if the player is not on the ground, and not sticky, use air movement
            {
                //add to the player's movement
                AddForce(vertAxis, horizAxis, true);
            }


           
        }
    }

    //Allow movement if the camera has done the initial one clock wise spin
    bool AllowMovement()
    {
        bool canMove = true;
        if (filterController != null)
        {
            canMove = filterController.startUpComplete;
        }
        return canMove;
    }

    //returns a normalised vector towards the next area defined by the wall
    Vector3 CalculateStickyWallDirection(float vertAxis)
    {

        // Forward input heads to targetPoint; back input uses the direction away from
        // nonTargetPoint. On a flat wall the component that would move the wrong way along the
        // wall's axis is zeroed.
        Vector3 calculatedVector;
        //if player pressing forward
        if (vertAxis >= 0)
        {
            //move towards target point
            calculatedVector = (currentStickyWall.targetPoint.transform.position - transform.position).normalized;
            //cancel movements on wrong axis
            if (currentStickyWall.VerticalYAxis() == true)
            {
                // After zeroing a component the vector is not renormalised, so its length can fall
                // below 1 despite the comment below.
                if (calculatedVector.y < 0 && !currentStickyWall.GetIsSloped()) calculatedVector.y = 0;
            }
            else
            {
                if (calculatedVector.z < 0 && !currentStickyWall.GetIsSloped()) calculatedVector.z = 0;
            }
        }
        else    //if player pressing back
        {
            //move away from target point
            calculatedVector = (currentStickyWall.nonTargetPoint.transform.position - transform.position).normalized * -1f;
            //cancel movements on wrong axis
            if (currentStickyWall.VerticalYAxis() == true)
            {
                if (calculatedVector.y > 0 && !currentStickyWall.GetIsSloped()) calculatedVector.y = 0;
            }
            else
            {
                if (calculatedVector.z > 0 && !currentStickyWall.GetIsSloped()) calculatedVector.z = 0;
            }
        }

        //this returns a hard direction, the magnitued is always 1
        return calculatedVector;
    }

   void AddForce(float verticalAxis, float horizontalAxis, bool airMove = false)
    {
        // Airborne input is scaled by airMoveRatio; with the default 0.1, only a tenth of the
        // ground force is applied in the air.
        var airMovement = airMove ? airMoveRatio : 1;
        // The force uses local axes, so input follows the yaw copied from MouseLook in Update.
        rigidBody.AddRelativeForce(horizontalAxis * currentAcceleration * Time.deltaTime * airMovement,
                                        0,
                                        verticalAxis * currentAcceleration * Time.deltaTime * airMovement);
        
    }

    /// <summary>
    /// Player Update
    /// </summary>
    private void Update()
    {
        Debug.DrawRay(transform.position + (transform.up * rayPosOffSet), transform.right * rayLength, Color.red);
        Debug.DrawRay(transform.position + (transform.up * rayPosOffSet), transform.right * -1 * rayLength, Color.red);

        Debug.DrawRay(transform.position, transform.right * rayLength, Color.blue);
        Debug.DrawRay(transform.position, transform.right * -1 * rayLength, Color.blue);

        Debug.DrawRay(transform.position - (transform.up * rayPosOffSet), transform.right * rayLength, Color.yellow);
        Debug.DrawRay(transform.position - (transform.up * rayPosOffSet), transform.right * -1 * rayLength, Color.yellow);



        // Rotation and particle updates are skipped while the game is paused with timeScale 0.
        if (Time.timeScale != 0)
        {
            transform.localRotation = Quaternion.Euler(0, cameraObject.GetComponent<MouseLook>().currentYRotation, 0);
            


          

           
            // Speed particles show only when near speedy top speed and the current cap is within 4
            // of speedyMaxSpeed. For example, with speedyMaxSpeed 20 they need a speed of at least
            // 18 and a cap above 16.
            if (movementVelocity.magnitude >= speedyMaxSpeed - 2 && currentMaxSpeed > speedyMaxSpeed - 4)
            {
                particleEmission.enabled = true;
            }
            else
            {
                particleEmission.enabled = false;
            }
           
            if (grounded == true)
            {
                // While standing still and able to jump, grounded is not re-raycast here;
                // OnCollisionStay and OnCollisionExit keep it current.
                if (jumping == true || canJump == false)
                {
                    grounded = CheckGrounded();
                }
            }
        }

        
    }



    // Check whether player is grounded.  This raycasts downwards from the rigidbody for a distance of 1.5 units
    bool CheckGrounded()
    {
        RaycastHit hit;
        var direction = -transform.up;

        // The 1.5 unit ray is cast along the player's own down, so grounding follows the player's
        // current gravity direction.
        return Physics.Raycast(transform.position, direction, out hit, 1.5f);
    }

  
    /// <summary>
    /// Jumping is refused on a bouncy platform. In the air it is allowed only during the coyote
    /// window: canJump still true and not already jumping.
    /// </summary>
    bool CheckAllowJump()
    {

        if (onBouncy)
        {
            Debug.Log("On bouncy");
            return false;
        }

        grounded = CheckGrounded();

        if (grounded == false)
        {
            if (jumping == true)
            {
                Debug.Log("already jumping");
                return false;
            }
            else if (canJump == false)
            {
                Debug.Log("cannot jump");
                return false;
            }
            else
            {
                Debug.Log("Coyote jump");
                return true;
            }
            
        }



        Debug.Log("regular jump");
        // A grounded jump clears canJump so a second press cannot use the coyote path before a
        // ground contact sets it again.
        canJump = false;
        jumping = false;
        return true;

    }
   
    /// <summary>
    /// Grounded drag wins over sticky drag; drag is zero only when airborne and not sticky.
    /// </summary>
    private void SetDrag()
    {
        if (grounded)
        {
            rigidBody.drag = normalDeceleration;
        }
        else
        {
            if (onSticky)
            {
                rigidBody.drag = stickyDrag;
            }
            else
            {
                rigidBody.drag = 0;
            }
        }
    }
    
   
    void OnCollisionStay(Collision collision)
    {
        grounded = CheckGrounded();

        if (grounded == true)
        {
            // Contact with the ground cancels a pending coyote timeout. The string form of
            // StopCoroutine only stops coroutines started by name, which OnCollisionExit does.
            StopCoroutine("SetCanJumpFalse");
            canJump = true;
        }

        GameObject platform = collision.gameObject;
        // A MultiPlatform's properties are read from its first child, so such an object needs at
        // least one child.
        if(platform.tag == "MultiPlatform")
        {
            platform = platform.transform.GetChild(0).gameObject;
        }
        if (platform.tag == "Modifiable" || platform.tag == "ModifiableWall")
        {
            // Any object tagged Modifiable or ModifiableWall needs a PlatformProperties component,
            // or this read throws.
            var modifiedProperties = platform.GetComponent<PlatformProperties>();

            //determine on which side the sticky wall is
            if (modifiedProperties.sticky == true)
            {
                // Wall side is resolved every frame of contact, before the branches below, so
                // hitDirection stays current even when sticky is already active.
                WallDirection(platform);
            }
            
            //turn on speedy effect
            if (modifiedProperties.speedy == true)
            {
                onSticky = false;
                onSpeedy = true;
                onBouncy = false;

                if (currentStickyWall != null)
                    DeactivateSticky();
                audioManager.PlaySpeedyAudio();
            }
            //turn on bounce effect
            else if (modifiedProperties.bouncy == true)
            {
                
                // Bounce runs every contact frame, but Bounce itself only adds force once every
                // 0.08 seconds.
                BeginBounce(collision, platform, modifiedProperties.ramp);
            }
            //turn on sticky effect
            else if (modifiedProperties.sticky == true && !onSticky && canStick == true)
            {
                //check if the contact point has just landed on the sticky surface
                if(platform.tag == "ModifiableWall")
                {
                    ActivateSticky(collision, platform);
                    WallDirection(platform);
                }
                else
                {
                    onSticky = true;
                    onSpeedy = false;
                    onBouncy = false;
                }
            }
            //if the platform doesn't contain the sticky surface, make sure the player isn't on it anymore
            else if (modifiedProperties.sticky == false&& canStick == true)
            {
                onSpeedy = false;
                onSticky = false;
                onBouncy = false;

                if (currentStickyWall != null)
                    DeactivateSticky();
                audioManager.EnableSpeedAudio(true);
            }
        }
        else
        {
            onSticky = false;
            onSpeedy = false;
            onBouncy = false;

            if (currentStickyWall != null)
                DeactivateSticky();           
        }
    }

    //activate bouncing
    void BeginBounce(Collision collision, GameObject platform, bool isRamp)
    {
        // The first contact normal sets the bounce direction, so a collision with no contacts
        // would throw here.
        StartCoroutine(Bounce(collision.contacts[0].normal, platform, isRamp));
        onSticky = false;
        onSpeedy = false;
        onBouncy = true;
        if (currentStickyWall != null)
            DeactivateSticky();

        audioManager.EnableSpeedAudio(true);
    }

    //deactivate the sticky effect
    void DeactivateSticky(bool delayParticleClear = true)
    {
        // Clearing the wall here is what stops the sticky-wall branch in FixedUpdateMove.
        hitDirection = HitDirection.NONE;

        //reset the sticky wall variable to it's initial state
        currentStickyWall = null;

        //Reset the gravity of the player back to normal
        playerGravity.SetNewGravity();

        //reset to non-sticky state
        onSticky = false;

        //reset the sticky audio
        if (audioManager != null)
        {
            audioManager.StopStickyAudioLooping();
        }

        //stop spawning new particles
        stickyParticleSystem.Stop();

        //delete remaining previous potential stickyparticles so they don't travel along with the player
        if (delayParticleClear)
        {
            StartCoroutine(DelayStickyParticleClear());
        }
        else
        {
            stickyParticleSystem.Clear();
        }
    }

    IEnumerator DelayStickyParticleClear()
    {
        yield return new WaitForSeconds(0.25f);
        stickyParticleSystem.Clear();
    }

    //if the player leaves the platform jumps off platform
    void OnCollisionExit(Collision collision)
    {   
        GameObject platform = collision.gameObject;

        audioManager.EnableSpeedAudio(true);
        grounded = false;
        // Starts the coyote window, called by name so OnCollisionStay can stop it with
        // StopCoroutine("SetCanJumpFalse").
        StartCoroutine("SetCanJumpFalse");
        // Both branches deactivate sticky; leaving any collider ends sticky and all platform
        // effects.
        if (platform.tag == "ModifiableWall" && platform.GetComponent<PlatformProperties>().sticky)
        {
            DeactivateSticky();
        }
        else if(currentStickyWall != null)
        {
            DeactivateSticky();            
        }
        onSticky = false;
        onSpeedy = false;
        onBouncy = false;

    }

    /// <summary>
    /// Six rays, three per side at heights -1, 0 and +1 along transform.up, find which side the
    /// wall is on. Right is tested last, so if both sides hit, RIGHT wins. If no ray hits,
    /// hitDirection keeps its previous value.
    /// </summary>
    void WallDirection(GameObject wallObject)
    {
        Ray contact = new Ray(this.transform.position + (transform.up * rayPosOffSet), this.transform.right * rayLength); //fire a ray to the right of the player, from above its centre
        RaycastHit hit;


        Ray contactTwo = new Ray(this.transform.position, this.transform.right * rayLength); //fire a ray to the right of the player, from its centre
        RaycastHit hitTwo;


        Ray contactThree = new Ray((this.transform.position - (transform.up * rayPosOffSet)), this.transform.right * rayLength); //fire a ray to the right of the player, from below its centre
        RaycastHit hitThree;



        Ray contactLeft = new Ray(this.transform.position + (transform.up * rayPosOffSet), this.transform.right * -1 * rayLength); //fire a ray to the left of the player, from above its centre
        RaycastHit hitLeft;


        Ray contactLeftTwo = new Ray(this.transform.position, this.transform.right * -1 * rayLength); //fire a ray to the left of the player, from its centre
        RaycastHit hitLeftTwo;


        Ray contactLeftThree = new Ray(this.transform.position - (transform.up * rayPosOffSet), this.transform.right * -1 * rayLength); //fire a ray to the left of the player, from below its centre
        RaycastHit hitLeftThree;
        
 if (Physics.Raycast(contactLeft, out hitLeft, rayLength))
        {
            if (hitLeft.collider.tag == "ModifiableWall")
            {
            hitDirection = HitDirection.LEFT; //change the current direction to the left
            }
        }
        if (Physics.Raycast(contactLeftTwo, out hitLeftTwo, rayLength))
        {
            if (hitLeftTwo.collider.tag == "ModifiableWall")
            {
                hitDirection = HitDirection.LEFT; //change the current direction to the left
            }
        }
        if (Physics.Raycast(contactLeftThree, out hitLeftThree, rayLength))
        {
            if (hitLeftThree.collider.tag == "ModifiableWall")
            {
                hitDirection = HitDirection.LEFT; //change the current direction to the left
            }
        }
        if (Physics.Raycast(contact, out hit, rayLength))
        {
            if (hit.collider.tag == "ModifiableWall") //if the name of the tag of the platform is a name we want, continue.
            {

                hitDirection = HitDirection.RIGHT; //change the current direction to the right
            }
        }
        if (Physics.Raycast(contactTwo, out hitTwo, rayLength))
        {
            if (hitTwo.collider.tag == "ModifiableWall") //if the name of the tag of the platform is a name we want, continue.
            {

                hitDirection = HitDirection.RIGHT; //change the current direction to the right
            }
        }
        if (Physics.Raycast(contactThree, out hitThree, rayLength))
        {
            if (hitThree.collider.tag == "ModifiableWall") //if the name of the tag of the platform is a name we want, continue.
            {

                hitDirection = HitDirection.RIGHT; //change the current direction to the right
            }
        }
    }
 

    //behaviours when player hits a platform
    void OnCollisionEnter(Collision collision)
    {

        //get the name of the surface that is being collided with
        var platform = collision.gameObject;
        // Landing on the ground ends the jumping state straight away, so CheckAllowJump sees a
        // normal grounded jump.
        grounded = CheckGrounded();
        


        if (grounded == true)
        {
            // SetJumpingFalse is never started here, so this stop has no effect; jumping is
            // cleared directly on the next line.
            StopCoroutine("SetJumpingFalse");
            jumping = false;
        }

        if (platform.tag == "Modifiable" || platform.tag == "ModifiableWall")
        {
            var modifiedProperties = platform.GetComponent<PlatformProperties>();

            //if the player collides with the bouncy surface and it may bounce on enter
            if (modifiedProperties.bouncy == true && !modifiedProperties.DontBounceOnEnter)
            {
                BeginBounce(collision, platform, modifiedProperties.ramp);
            }

            //if the player collides with the sticky surface
            if (modifiedProperties.sticky == true && canStick == true)
            {
                if (platform.tag == "ModifiableWall")
                {
                    //check if the contact point has just landed on the sticky surface

                    ActivateSticky(collision, platform);


                }
                else
                {
                    onSticky = true;
                    onSpeedy = false;
                    onBouncy = false;
                }
            }

        }

        //if the platform is an obstacle instead
        else if (platform.GetComponent<ObstacleEffect>())
        {
           
            // Obstacles are checked only for objects that are not modifiable platforms.
            ObstacleBounce(collision.contacts[0].normal, platform);
        }
        
    }

    //reset the object for accounting for sticking to a wall
    void ActivateSticky(Collision collision, GameObject platform)
    {
        // Clears jumping so a jump from the wall can be started again at once.
        jumping = false;

        //turn the modifiable wall class into a functional character
        ModifiableWall wall = platform.GetComponent<ModifiableWall>();

        //turn on the sticky sound
        audioManager.PlayStickyAudio();

        //ensure that this class is occupied and then set the target point
        if (wall != null)
        {
            wall.SetTargetPoint(gameObject);

            currentStickyWall = wall;
        }

        //activate sticky surface behaviour
        onSticky = true;
        onSpeedy = false;
        onBouncy = false;

        // The player needs a StickyWallBehaviour; the stored contact normal becomes the push-off
        // direction in StickyJump.
        StickyWallBehaviour stickyWall = GetComponent<StickyWallBehaviour>();
        stickyWall.SetStickyWallMovement();
        stickyWall.normal = collision.contacts[0].normal;
        stickyWall.wallPos = platform.transform.position;

        //let newly created sticky particles fall
        stickyParticleSystem.gameObject.SetActive(true);
        stickyParticleSystem.Play();
    }

    //return the platform the player is on
    GameObject IsPlatformBelow()
    {
        // This check uses world down and 1.25 units, unlike CheckGrounded, which uses the player's
        // own down and 1.5.
        Ray platformCheck = new Ray(GetComponent<Transform>().position, Vector3.down);
        RaycastHit hit;
        if (Physics.Raycast(platformCheck, out hit, 1.25f))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    Vector3 GetJumpVector(float value = 1.0f)
    {
        //Get jump vector via transform so that it can operate relative to gravity
        return transform.up * value;
    }

    /// <summary>
    /// Makes the player jump if movement and jumping are currently allowed
    /// </summary>
    public void JumpIfPossible()
    {
        if (!AllowMovement())
        {
            return;
        }

        if (onSticky && currentStickyWall != null)
        {
            jumping = true;
            StickyJump(currentStickyWall.gameObject);
        }
        else if (CheckAllowJump())
        {
            Jump();
            canJump = false;
        }
    }

    /// <summary>
    /// Make the player jump
    /// </summary>
    public void Jump()
    {
        jumping = true;
        GameObject platform = IsPlatformBelow();
        bool bouncy = false;

        //if there is an object we were standing on, get info about it
        if (platform != null && platform.GetComponent<PlatformProperties>() != null)
        {
           bouncy = platform.GetComponent<PlatformProperties>().bouncy;
        }

        //if the player was standing on something that is not bouncy
        if (platform != null && !bouncy)
        {
            Jump(GetJumpVector());

            //play jump audio
            audioManager.PlayJumpAudio();
        }
        //otherwise, don't use jump pad velocity
        else
        {
            // Passing the up vector as the normal makes Jump(Vector3) add it to
            // up*wallJumpModifier. After normalising, the direction is the player's up.
            Jump(GetJumpVector());
            audioManager.PlayJumpAudio();
        }

        
    }

    ///<summary>Make the player jump along the given direction combined with the relative up vector</summary>
    public void Jump(Vector3 normal)
    {
        //get the jump vector
        Vector3 jumpVector = GetJumpVector(value: wallJumpModifier);
        //add the given direction
        jumpVector += normal;
        //normalise it
        jumpVector.Normalize();
        //multiply it with the jump velocity
        jumpVector *= jumpVelocity;
        //add the upwards jump force
        rigidBody.AddForce(jumpVector);

        //stop sticky audio
        audioManager.StopStickyAudioLooping();
    }

    ///<summary>Make the player jump away from the wall
    /// Used when the player is stuck to a sticky wall and they jump</summary>
    public void StickyJump(GameObject wall)
    {
        //get the jumpp vector
        Vector3 jumpVector = GetComponent<StickyWallBehaviour>().normal;

        Jump(jumpVector);
        //play the jump audio
        audioManager.PlayJumpAudio();
    }

    /// <summary>
    /// Bounces the player off a bouncy platform, adding velocity to it.
    /// </summary>
    /// <param name="normal"></param>
    /// <param name="platform"></param>
    /// <param name="isRamp"></param>
    /// <returns></returns>
    IEnumerator Bounce(Vector3 normal, GameObject platform, bool isRamp)
    {
        // jumping is set even when the 0.08 second cooldown blocks the bounce, so a blocked bounce
        // also stops a normal jump.
        jumping = true;
        playerGravity.SetNewGravity();

        float bounceDelay = 0.08f;
        // Contacts within 0.08 seconds of the last bounce or obstacle push are ignored, so
        // repeated stay frames cannot stack impulses.
        if (lastBounce <= Time.time - bounceDelay)
        {


            audioManager.PlayBouncyAudio();

            bouncing = true;

            // Vertical world velocity is zeroed so the bounce height does not depend on fall
            // speed.
            rigidBody.velocity = new Vector3(rigidBody.velocity.x, 0, rigidBody.velocity.z);

            //Bounce upwards and relative to the surface normal.

            
                anim.SetTrigger("Jump");
            Vector3 force;
            if (platform.GetComponent<PlatformProperties>().superCharged)
            {
                // Supercharged platforms give 1.75 times the bounce and flag AlterSpeed. With
                // bounceMultiplier 20 that is a change of 35 along the normal.
                force = normal * bounceMultiplier * 1.75f;

                GetComponent<AlterSpeed>().bounceSpeed = true;

            }
            else if(isRamp && grounded)
            {
                // On a ramp while grounded the bounce goes straight up along the player's up
                // instead of along the slanted normal.
                force = transform.up * bounceMultiplier;
            }
            else
            {
                force = normal * bounceMultiplier;
            }

            bounceParticleSystem.Play();
                // VelocityChange ignores mass, so the bounce size is set by the multiplier alone.
                rigidBody.AddForce(force, ForceMode.VelocityChange);

            lastBounce = Time.time;
        }

        // bouncing stays true for 0.2 seconds, even when the cooldown blocked the bounce.
        yield return new WaitForSeconds(.2f);
        bouncing = false;

    }

    void ObstacleBounce(Vector3 normal, GameObject platform)
    {
        
        playerGravity.SetNewGravity();

        rigidBody.velocity = new Vector3(rigidBody.velocity.x, 0, rigidBody.velocity.z);

        Vector3 force;

            // Unlike Bounce this uses the default force mode, so the 2250 push-back depends on
            // mass and is applied for one step.
            force = normal * obstaclePushBack;
        
        rigidBody.AddForce(force);

        // Obstacle pushes also start the bounce cooldown.
        lastBounce = Time.time;
    }

    IEnumerator SetCanJumpFalse()
    {
        yield return new WaitForSeconds(coyoteTime);
        canJump = false;
    }
    IEnumerator SetJumpingFalse()
    {
        yield return new WaitForSeconds(jumpDelay);
        jumping = false;
    }
}
