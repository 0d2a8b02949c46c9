using UnityEngine;
using UnityEngine.Events;
using InControl;

/// <summary>
/// Serializable for inspector wiring; it passes the object that detected the submit.
/// </summary>
[System.Serializable]
public class SubmitEvent : UnityEvent<GameObject>
{
}

public class DetectEnter : MonoBehaviour
{
    public SubmitEvent submitEvent;

    private InControlMenuActions menuActions;

    /// <summary>
    /// OnEnable is called when this object becomes enabled and active.
    /// </summary>
    void OnEnable()
    {
        // Created on enable and destroyed on disable, matching DetectBack.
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
        // Unlike DetectBack, submitEvent is invoked without a null check, so it must be assigned.
        if(menuActions.MenuSubmit.WasPressed)
            submitEvent.Invoke(gameObject);
    }
}
