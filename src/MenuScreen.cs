/*
 * Per-screen data holder: a first-selected object plus private references, with no methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuScreen : MonoBehaviour {

	public GameObject firstSelected;

	private MenuScreenManager manager;

	// Preferences
	private Preferences preferenceManager;

	// Individual Selection
	private GameObject currentSelectedObject;
}
