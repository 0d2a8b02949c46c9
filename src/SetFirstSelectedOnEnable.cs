/*
 * Gives buttonToEnable the EventSystem selection each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SetFirstSelectedOnEnable : MonoBehaviour{

    public GameObject buttonToEnable;

    void SetFirstSelected() {
        EventSystem.current.SetSelectedGameObject(buttonToEnable);
    }

    void OnEnable() {
       SetFirstSelected();
    }
}
