/*
 * Switches the listenForButtonPress flag on or off for every MenuControllerAction in the buttons
 * array, either at once or, when re-enabling, after a 0.2-second coroutine delay.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class ButtonActionListenerManager : MonoBehaviour {
	public MenuControllerAction[] buttons;

	public ButtonActionListenerManager()
	{	
	}

	public void ActivateButtonListeners()
	{
		EnableButtonsToListen(true);
	}

	public void DeactivateButtonListeners()
	{
		EnableButtonsToListen(false);
	}

	public void ReenableButtonListeners()
	{
		StartCoroutine(DelayedActivateButtonListeners());
	}

	/// <summary>
	/// WaitForSecondsRealtime uses unscaled time, so the delay still ends while Time.timeScale is
	/// zero.
	/// </summary>
	IEnumerator DelayedActivateButtonListeners() {
		yield return new WaitForSecondsRealtime(0.2f);
		ActivateButtonListeners();
	}

	void EnableButtonsToListen(bool enable)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].listenForButtonPress = enable;
		}
	}
}
