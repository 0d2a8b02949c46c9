/*
 * Each frame, sets this object's Image sprite to the keyboard art when the PreferencesManager
 * object reports no controller input, and to the controller art otherwise, including when that
 * object is not found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdatePauseUI : MonoBehaviour {
	private GameObject preferences;
	public Sprite controller;
	public Sprite keyboard;

	// Use this for initialization
	void Start () {
		preferences = GameObject.Find("PreferencesManager");
	}

	void Update()
	{
		if(preferences != null && !preferences.GetComponent<Preferences>().controllerInput) 
		{
			GetComponent<Image>().sprite = keyboard;
		}
		else
		{
			GetComponent<Image>().sprite = controller;
		}
	}
}
