using UnityEngine;

/// <summary>
/// Attach this script to the player
/// </summary>
public class PlayerSingleton : MonoBehaviour
{
    public static PlayerSingleton Instance = null;

    private void Awake()
    {
        if (Instance == null)
        {
            //assign to static variable
            Instance = this;
        }
        else if (Instance != this)
        {
            //destroy the old object and keep this new instance
            if (Instance.gameObject != null)
            {
                // The older instance's whole GameObject is destroyed and the newest player is
                // kept.
                Destroy(Instance.gameObject);
            }
            Instance = this;
        }
    }//----- End of Awake() -----//

    void OnDestroy()
    {
        // Only the registered instance clears the static, so a replaced object being destroyed
        // does not null out the new one.
        if (Instance == this)
        {
            Instance = null;
        }
    }//----- End of OnDestroy() -----//

}//----- End of Class : PlayerSingleton.cs -----//
