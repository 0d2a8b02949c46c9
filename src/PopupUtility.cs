/*
 * Animates one popup at a time with Go tweens. ScaleInPopup grows a popup from 0.1 to full scale
 * over 0.1 s and records it as current, also on the MenuScreenManager. ScaleOutPopup shrinks it
 * back, and once the tween finishes it deactivates the popup and clears the slot. Warning popups
 * are toggled with no animation.
 */
using UnityEngine;

public class PopupUtility : MonoBehaviour 
{
    bool transitioning = false;
	Transform currentPopup;
	float startingScale = 0.1f;
	float transitionDuration = 0.1f;
    
	public void ScaleInPopup(Transform popup) //Show the given transform.
	{
		// A new popup is ignored while another is open or closing.
		if(!transitioning && currentPopup == null)
		{
			popup.localScale = new Vector3(startingScale, startingScale);
			popup.transform.gameObject.SetActive(true);

			GoTweenConfig config = new GoTweenConfig().scale(1);
			GoTween tween = new GoTween (popup, transitionDuration, config);
			Go.addTween(tween);

			currentPopup = popup;

            // Needs a MenuScreenManager on this same GameObject.
            gameObject.GetComponent<MenuScreenManager>().currentSelectionPopup = currentPopup.gameObject;
        }
	}

	public void ScaleOutPopup() //Hide the given transform.
	{
		if(currentPopup != null && !transitioning)
		{
			// Blocks repeated scale-out calls until the tween's completion callback runs.
			transitioning = true;
			GoTweenConfig config = new GoTweenConfig().scale(startingScale).onComplete( a =>
			                                                                           { 
				OnTransitionOutComplete(currentPopup); 
			});
			GoTween tween = new GoTween (currentPopup, transitionDuration, config);
			Go.addTween(tween);
		}
	}

	void OnTransitionOutComplete(Transform popup)
	{
		transitioning = false;
		popup.gameObject.SetActive(false);
		currentPopup = null;
	}

    public void ShowWarningPopup(GameObject popup)
    {
        popup.SetActive(true);
    }

    public void HideWarningPopup(GameObject popup)
    {
        popup.SetActive(false);
    }

}
