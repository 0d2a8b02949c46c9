/*
 * Shows a split time and its change against an earlier time for a fixed number of seconds. Callers
 * reach the single live instance through the static field and call DisplayTimeAndImprovement. That
 * starts a coroutine which formats both values as minutes, seconds and hundredths, colors the
 * change, shows the panel if the UI preference allows, and hides it after displayTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SplitTimeCanvasScript : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so it stays null until this object's Start has run; a second copy
    /// destroys its own GameObject instead.
    /// </summary>
    public static SplitTimeCanvasScript instance = null;
    public Color ReducedTimeColor;
    public Color IncreasedTimeColor;

    public GameObject BothTimesObject;
    public GameObject TimeText;
    public GameObject ImprovementText;

    public float displayTime = 1.0f;

// Use this for initialization
void Start () {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        BothTimesObject.SetActive(false);
	}

    /// <summary>
    /// Only the live instance clears the static field, so destroying a duplicate leaves it set.
    /// </summary>
    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// If any of the three display objects is missing, an error is logged and nothing is shown.
    /// </summary>
    public void DisplayTimeAndImprovement(float time, float improvement, bool hasImprovement)
    {
        if ((BothTimesObject == null) || (TimeText == null) || (ImprovementText == null))
        {
            Debug.LogError("TimeCanvasScript.cs - One of the GameObjects is null!");
        }
        else
        {
            StartCoroutine(TimeAndImprovement(time, improvement, hasImprovement));
        }
    }

    /// <summary>
    /// A non-negative improvement means the time went down and uses ReducedTimeColor; a negative
    /// one uses IncreasedTimeColor and adds a leading minus. Example: -75.456 gives 1 minute, 15
    /// seconds and 45 hundredths, shown as -01:15:45.
    /// </summary>
    IEnumerator TimeAndImprovement(float time, float improvement, bool hasImprovement)
    {
        Debug.Log("hasImprovement is " + hasImprovement);
        if(hasImprovement)
        {
            // Grab Color
            Color colorToUse;
            if (improvement >= 0)
            {
                colorToUse = ReducedTimeColor;
            }
            else
            {
                colorToUse = IncreasedTimeColor;
            }

            // If the time has increased, change the text to reflect this.
            bool timeIncreased = false;

            if (improvement < 0)
            {
                timeIncreased = true;
            }

            improvement = Mathf.Abs(improvement);
            int minutes = Mathf.FloorToInt(improvement / 60);
            int seconds = Mathf.FloorToInt(improvement - minutes * 60);
            int jiffies = Mathf.FloorToInt((improvement - minutes * 60 - seconds) * 100);
            Debug.Log("Improvement: " + improvement + "| min = " + minutes + " | sec = " + seconds + " | jif = " + jiffies);

            ImprovementText.GetComponent<Text>().color = colorToUse;

            if (timeIncreased)
            {
                ImprovementText.GetComponent<Text>().text = string.Format("-{0:00}:{1:00}:{2:00}", minutes, seconds, jiffies);
            }
            else
            {
                ImprovementText.GetComponent<Text>().text = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, jiffies);
            }
            ImprovementText.SetActive(true);
        }
        else
        {
            ImprovementText.SetActive(false);
        }

        int timeMinutes = Mathf.FloorToInt(time / 60);
        int timeSeconds = Mathf.FloorToInt(time - timeMinutes * 60);
        int timeJiffies = Mathf.FloorToInt((time - timeMinutes * 60 - timeSeconds) * 100);
        TimeText.GetComponent<Text>().text = string.Format("{0:00}:{1:00}:{2:00}", timeMinutes, timeSeconds, timeJiffies);
      

        if(Preferences.GetBool(Preferences.Preference.showUi, true))
        {
            BothTimesObject.SetActive(true);
        }

        // The panel is hidden after the wait even when showUi kept it from appearing.
        yield return new WaitForSeconds(displayTime);

        ImprovementText.SetActive(false);
        BothTimesObject.SetActive(false);
    }
}
