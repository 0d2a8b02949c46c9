/*
 * When the player enters, this yellow ring turns the player's gravity frame by rotating a shared
 * RotationHelper 90 degrees about this object's forward axis. At Start it turns itself and the
 * ring together by ±90 degrees about the ring's up axis to face the chosen direction. On entry it
 * records the player, sets PlayerGravity's zRotation to targetRotation, hands the player to the
 * helper and runs a coroutine that turns the helper while refreshing gravity each frame.
 */
using UnityEngine;
using System.Collections;

public class SuperSticky : SuperChargedPower
{
    private GameObject player;
    public enum Direction
    {
        Left,
        Right,
    }

    public RotationHelper rotationHelper;
    [SerializeField] public Direction rotationDirection;
    public int targetRotation;
    public Transform ring;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // Falls back to the singleton helper when none is assigned in the inspector.
        if (rotationHelper == null)
            rotationHelper = RotationHelper.Instance;

        RotateTriangleToDirection();
    }

    private void RotateTriangleToDirection()
    {       
        // Ring shouldn't touched as it has a particle system attached to it
        // Solution? Make ring the parent whilst this obj is still child. 
        // Make this obj parent (detaching this obj from ring). 
        // Rotate and then reattach this obj as the child       
        ring.parent = null;
        // The ring is detached first so parenting this object to it is not circular. The ring is
        // then rotated with this object carried along, and the original parenting is restored
        // afterwards with the ring as this object's child.
        transform.parent = ring;
        // Makes it independent of any object orientation
        Vector3 localUp = ring.InverseTransformDirection(ring.up);
        // The local up direction is always (0, 1, 0) and Rotate works in self space by default, so
        // Left turns the ring -90 degrees about its own up axis and Right turns it +90.
        if (rotationDirection == Direction.Left)
            ring.Rotate(localUp, -90);
        else
            ring.Rotate(localUp, 90);        

        transform.parent = null;
        ring.parent = transform;
    }

    protected override void SetEmissionColor()
    {
        emissionColor = new Color(4.2f, 4f, 0);
    }

    private Vector3 GetTargetDirection()
    {
        // RotateTriangleToDirection has already turned forward by the ring's direction.
        return transform.forward;
    }

    private bool CheckValidTargetRotation()
    {
        // Only these four values pass, so 180 is rejected while -180 is accepted.
        if (targetRotation == 0 || targetRotation == -90 || targetRotation == 90 || targetRotation == -180)
            return true;
        else
            return false;
    }

    public void ResetHelper()
    {
        StopAllCoroutines();
    }

    private void RotateToTargetAngle()
    {
        // An invalid value only logs an error, and the rotation still proceeds with it.
        if (!CheckValidTargetRotation())
        {
            Debug.LogError("target rotation msut be 0, -90, 90 or -180 (Signs do matter)");
        }

        UpdateCameraZRotation();
        rotationHelper.SetUpHelper(player, false);
        player.GetComponent<PlayerGravity>().SetNewGravity();
        // Stops any rotation still running from an earlier entry so two coroutines do not drive
        // the helper at once.
        StopAllCoroutines();
        StartCoroutine(RotatePlayer());
    }

    private void UpdateCameraZRotation()
    {
        var playerGravity = player.GetComponent<PlayerGravity>();
        playerGravity.zRotation = targetRotation;
    }

    private void ResetPlayerYVelocity()
    {
        Rigidbody rb = player.GetComponent<Rigidbody>();
        rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
    }

    IEnumerator RotatePlayer()
    {
        // At 200 degrees per second, the 90-degree turn takes about 0.45 s.
        float turningRate = 200f;

        Quaternion startingRotation = rotationHelper.transform.localRotation;

        // A 90 degree turn about the ring's forward axis, as turned for its direction, applied on top of the current helper rotation.
        Quaternion endRotation = Quaternion.AngleAxis(90, GetTargetDirection());
        // Pre-multiplying applies the turn about that axis after the helper's existing local
        // rotation.
        endRotation *= startingRotation;

        PlayerGravity gravity = player.GetComponent<PlayerGravity>();

        // The helper is moved onto this object and the player's local position is zeroed, so the
        // player sits at its parent's origin.
        rotationHelper.transform.position = transform.position;
        player.transform.localPosition = new Vector3(0, 0, 0);


        // RotateTowards never overshoots, so the loop ends once the angle reaches zero or becomes
        // approximately zero.
        while (rotationHelper.transform.localRotation != endRotation 
            && !Mathf.Approximately(Quaternion.Angle(rotationHelper.transform.localRotation, endRotation), 0.0f))
        {
            rotationHelper.transform.localRotation = Quaternion.RotateTowards(rotationHelper.transform.localRotation,
                                                                            endRotation,
                                                                            turningRate * Time.deltaTime);
            gravity.SetNewGravity();
            yield return null;
        }

        // Snaps to the exact end rotation to remove any tiny remaining difference.
        rotationHelper.transform.localRotation = endRotation;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            base.OnTriggerEnter(other);
            player = other.gameObject;

            Camera.main.GetComponent<FilterController>().ActivateColorBloom(FilterController.VignetteColour.Yellow, false);
            RotateToTargetAngle();
            GameAudioManager.Instance.PlaySuperYellowAudio();
        }
    }  

    protected override void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        base.OnDrawGizmos();

        // The scene-view ray shows 10 units along this object's down direction.
        Vector3 rayDir = transform.up * -10;
        Gizmos.DrawRay(transform.position, rayDir);
    }
}
