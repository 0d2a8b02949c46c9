/*
 * Shows the fastest NumTimesToGet times for Level in a UI Text, refreshing on Start and each time
 * the object is enabled. SetBestTime reads scores through SQLInterface.GetTopTimes and builds a
 * numbered list. It writes that list, or an empty string, to the Text and then calls
 * SQLInterface.Close.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TopScoreForLevel : MonoBehaviour
{
    public GameObject TextObject;
    private Text TimeText;
    public string Level = "Level TT - PowerSplit";
    public int NumTimesToGet = 3;

    // Use this for initialization
    private void Start()
    {
        SetBestTime();
    }

    /// <summary>
    /// When object is activated in unity this is called
    /// </summary>
    private void OnEnable()
    {
        SetBestTime();
    }

    public void SetBestTime()
    {
        // If TextObject is unset, TimeText keeps its earlier value, which is null on first use, so
        // SetText then writes nothing.
        if (TextObject != null)
        {
            TimeText = TextObject.GetComponent<Text>();
        }

        IEnumerable<HighScoreType> scores = SQLInterface.GetTopTimes(Level, NumTimesToGet);
        if (scores.Count() >= 1)
        {
            string ScoreText = GetScoreText(scores);
            SetText(ScoreText);
        }
        else
        {
            SetText(string.Empty);
        }

        SQLInterface.Close();
    }

    /// <summary>
    /// This gets the string that should be displayed with the best time
    /// </summary>
    private string GetScoreText(IEnumerable<HighScoreType> Scores)
    {
        string ReturnText = string.Empty;
        ReturnText += "Top Times:\n";
        string Tabs = "\t";
        for (int i = 0; i < Scores.Count(); i++)
        {
            HighScoreType Score = Scores.ElementAt(i);
            // Names under 8 characters get two tabs and longer ones one, to roughly line up the
            // times; for example, "Sam" with 12.5 as the first entry gives "1 - Sam -\t\t12.50".
            if (Score.PlayerName.Length < 8)
            {
                Tabs = "\t\t";
            }
            else
            {
                Tabs = "\t";
            }
            ReturnText += (i + 1) + " - " + Score.PlayerName + " -" + Tabs + Score.ScoreTime.ToString("F2") + "\n";
        }
        return ReturnText;
    }

    private void SetText(string NewText)
    {
        if (TimeText != null)
        {
            TimeText.text = NewText;
        }
    }
}
