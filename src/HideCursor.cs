using UnityEngine;

public class HideCursor : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// A locked cursor stays hidden at the screen centre; nothing here releases it.
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}
}
