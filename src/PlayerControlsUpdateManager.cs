/*
 * Keeps one instance that survives scene loads and owns the player's InControl action set. The set
 * is created with saved bindings on enable but left disabled, and it is destroyed on disable.
 * OnInputTypeChanged lets listeners such as the power-up labels react to input changes.
 */
using UnityEngine;

public class PlayerControlsUpdateManager : MonoBehaviour 
{
    public static PlayerControlsUpdateManager instance;

    public PlayerCapsuleActions playerActions { get; private set; }

    public delegate void TriggerInputTypeChanged();
    public TriggerInputTypeChanged OnInputTypeChanged;


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }      
    }

    void OnEnable() 
    {
        playerActions = PlayerCapsuleActions.CreateAndLoadBindings();
        playerActions.Enabled = false;
    }

    void OnDisable()
    {
        playerActions.Destroy();
    }
}
