using UnityEngine;
using UnityEngine.Events;
using InControl;

/// <summary>
/// Serializable so the event can be wired in the inspector; it passes the object that detected the
/// press.
/// </summary>
[System.Serializable]
public class BackEvent : UnityEvent<GameObject>
{
}

public class DetectBack : MonoBehaviour
{
    public BackEvent backEvent;

    private InControlMenuActions menuActions;

    /// <summary>
    /// OnEnable is called when this object becomes enabled and active.
    /// </summary>
    void OnEnable()
    {
        // Actions are created per enable and destroyed per disable, so each enable gets a fresh
        // set.
        menuActions = InControlMenuActions.CreateWithDefaultBindingsNoDelete();
    }

    void OnDisable()
    {
        menuActions.Destroy();
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {
        // Skipped when no event is assigned.
        if (menuActions.MenuBack.WasPressed && backEvent != null)
            backEvent.Invoke(gameObject);
    }
}
