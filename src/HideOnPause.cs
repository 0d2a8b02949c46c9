/*
 * Hides a target object while Time.timeScale is 0 and shows it again when time resumes, either by
 * toggling it active or by scaling it to zero. isPaused makes each direction act once per change
 * instead of every frame.
 */
using UnityEngine;

public class HideOnPause : MonoBehaviour
{
    [SerializeField]
    [Tooltip("May cause problems with objects that change localScale.")]
    private bool SetScaleInstead;
    [SerializeField]
    private GameObject ObjectToHide;

    private bool isPaused;

    private void Update()
    {
        if (!isPaused && Time.timeScale == 0)
        {
            HideObject();
        }
        else if (isPaused && Time.timeScale != 0)
        {
            ShowObject();
        }
    }

    private void ShowObject()
    {
        // With showUi off this returns before clearing isPaused, so the check repeats each
        // unpaused frame and the object stays hidden.
        if (!Preferences.GetBool(Preferences.Preference.showUi, true)) { return; }

        isPaused = false;
        HideDuringStartup hideDuringStartup = GetComponent<HideDuringStartup>();
        // The object is shown if there is no HideDuringStartup or it isn't currently hiding the
        // object.
        if (hideDuringStartup != null && !hideDuringStartup.Hidden || hideDuringStartup == null)
        {
            if (SetScaleInstead)
            {
                ObjectToHide.GetComponent<Transform>().localScale = new Vector3(1,1,1);
            }
            else
            {
                ObjectToHide.SetActive(true);
            }
        }
    }

    private void HideObject()
    {
        isPaused = true;
        if (SetScaleInstead)
        {
            ObjectToHide.GetComponent<Transform>().localScale = new Vector3(0, 0, 0);
        }
        else
        {
            ObjectToHide.SetActive(false);
        }
    }
}
