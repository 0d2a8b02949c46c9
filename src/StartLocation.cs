using UnityEngine;

/// <summary>
/// Records the object's starting position and rotation and registers them as the player's initial position.
/// </summary>
public class StartLocation : MonoBehaviour
{
    public Vector3 startPosition { get; protected set; }
    public Quaternion startRotation { get; protected set; }

    /// <summary>
    /// Reads the pose in Awake so it is set before any other script's Start reads startPosition or
    /// startRotation.
    /// </summary>
    private void Awake()
    {
        GetStartingPositions();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Registers the recorded pose with ReloadManager as the player's initial position.
        ReloadManager.Instance.SetPlayerInitialPosition(startPosition, startRotation);
    }

    private void GetStartingPositions()
    {
        this.startPosition = GetComponent<Transform>().position;
        this.startRotation = GetComponent<Transform>().rotation;
    }

}
