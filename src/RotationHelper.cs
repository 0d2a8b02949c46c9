using UnityEngine;

/// <summary>
/// This script serves as a parent object for the player when grounded.
/// It serves to smoothly interpolate the player's rotation whilst walking and jumping
/// onto platforms that rotate under them.
/// </summary>
public class RotationHelper : MonoBehaviour
{
    //Singleton pattern
    public static RotationHelper Instance;
    //The stored global rotation
    private Vector3 storedRotation;
    //Whether the player is attached to the object.
    private bool attached = true;

    /// <summary>
    /// A second helper does not replace the first Instance, but still detaches itself from any
    /// parent.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        //When instanced, this should have no transform parent
        Init();

    }

    void Start()
    {
        //Subscribe to any manager that could trigger a level reset
        ReloadManager.Instance.OnReload += OnReload;
    }

    /// <summary>
    /// Assumes ReloadManager.Instance still exists when this is destroyed.
    /// </summary>
    void OnDestroy()
    {
        //Unsubscribe from the events
        ReloadManager.Instance.OnReload -= OnReload;
    }

    /// <summary>
    /// Initialises the helper.
    /// </summary>
    public void Init()
    {
        transform.parent = null;
    }

    /// <summary>
    /// Callback for a level reload.
    /// </summary>
    void OnReload()
    {
        //Separate from the player
        attached = false;
        //Reset the stored rotation
        storedRotation = new Vector3(0, 0, 0);
        //Reset its own rotation to beginning
        transform.eulerAngles = storedRotation;
    }

    /// <summary>
    /// Attaches the player to the rotation helper.
    /// </summary>
    /// <param name="player">the player object</param>
    /// <param name="resetPlayerPosition">whether to reset the player's corresponding local position</param>
    public void SetUpHelper(GameObject player, bool resetPlayerPosition = false)
    {
        //Attach the player to the helper as a child
        attached = true;
        // Both are unparented first so the helper can move to the player's world position without
        // carrying the player along.
        transform.parent = null;
        player.transform.parent = null;
        transform.position = player.transform.position;
        player.transform.parent = transform;
        //Reset the local position if necessary
        if (resetPlayerPosition)
        {
            // Snaps the player onto the helper's origin, which equals the player's old world
            // position.
            player.transform.localPosition = Vector3.zero;
        }

    }

    /// <summary>
    /// Resets the stored rotation, i.e. upon platform collision.
    /// </summary>
    /// <param name="player">the player object</param>
    public void StoreCurrentRotation(GameObject player)
    {
        storedRotation = transform.eulerAngles;
    }

    /// <summary>
    /// Resets the player position and rotation upon jumping
    /// </summary>
    /// <param name="player">the player object</param>
    public void ResetHelper(GameObject player)
    {
        if (attached)
        {
            // Restores the rotation saved at the last platform contact before reparenting; does
            // nothing after a reload until SetUpHelper runs again.
            transform.eulerAngles = storedRotation;
            //Reattach the player to the helper
            SetUpHelper(player, true);
        }
    }
}
