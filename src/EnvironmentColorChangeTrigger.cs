/*
 * Switches the shared EnvironmentController to the serialized switchColor each time an object
 * tagged Player enters this trigger collider.
 */
using UnityEngine;

public class EnvironmentColorChangeTrigger : MonoBehaviour {
    [SerializeField]
    EnvironmentController.EnvironmentColor switchColor;

    // Use this for initialization
    void Awake () {
	
	}

    void SwitchColor() {
        EnvironmentController.Instance.SwitchColor(switchColor);
    }

    bool IsNewColor() {
        return (switchColor != EnvironmentController.Instance.GetCurrentEnvironmentColor());
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            SwitchColor();
        }
    }
}
