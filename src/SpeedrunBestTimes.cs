/*
 * Shows the most recent run and the three best runs, each with its time and seed, for one speedrun
 * table chosen in the inspector. Start maps the run type to a table name. ShowBestSpeedruns then
 * reads the top three scores and the last added score from the local database, and each pair of
 * TMP labels is filled through AddRun or cleared through BlankRun.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class SpeedrunBestTimes : MonoBehaviour
{
    [Space(5)]
    [SerializeField]
    private TMP_Text mostRecentTime;
    [SerializeField]
    private TMP_Text mostRecentSeed;

    [Space(5)]
    [SerializeField]
    private TMP_Text bestTime1;
    [SerializeField]
    private TMP_Text bestSeed1;

    [Space(5)]
    [SerializeField]
    private TMP_Text bestTime2;
    [SerializeField]
    private TMP_Text bestSeed2;

    [Space(5)]
    [SerializeField]
    private TMP_Text bestTime3;
    [SerializeField]
    private TMP_Text bestSeed3;

    /// <summary>
    /// Defaults to seeded runs. An unknown value logs a warning and leaves every label untouched.
    /// </summary>
    [SerializeField]
    private SpeedrunLevelType speedrunType = SpeedrunLevelType.SeededRandom;

    private void Start()
    {
        string levelName;

        switch(speedrunType)
        {
            case SpeedrunLevelType.Standard:
                levelName = LevelNames.standardSpeedrunName;
                break;
            case SpeedrunLevelType.UnseededRandom:
                levelName = LevelNames.randomSpeedrunName;
                break;
            case SpeedrunLevelType.SeededRandom:
                levelName = LevelNames.seededSpeedrunName;
                break;
            default:
                levelName = null;
                Debug.LogWarning("SpeedrunBestTime.cs - Unknown speedrun type.");
                break;
        }

        if (levelName != null)
        {
            ShowBestSpeedruns(levelName);
        }
    }

    /// <summary>
    /// A missing last run is treated as an empty table, so all four rows are blanked and the
    /// top-three list goes unused.
    /// </summary>
    void ShowBestSpeedruns(string levelName)
    {
        IEnumerable<HighScoreType> scores = SQLInterface.GetTopTimes(levelName, 3);
        HighScoreType lastRun = SQLInterface.GetLastAddedHighScoreByLevel(levelName);

        if(lastRun == null)
        {
            BlankAll();
        }
        else
        {
            ListLastRun(lastRun);
            ListBestRuns(scores);
        }
    }

    void ListLastRun(HighScoreType lastRun)
    {
        AddRun(mostRecentTime, mostRecentSeed, lastRun.ScoreTime, lastRun.RandomSeed);
    }

    /// <summary>
    /// Fills the slots in rank order and blanks any slot past the end of the list. Example: with
    /// two stored runs, slots 1 and 2 are filled and slot 3 is blanked.
    /// </summary>
    void ListBestRuns(IEnumerable<HighScoreType> bestRuns)
    {
        List<HighScoreType> bests = bestRuns.ToList();

        if (bests.Count() >= 1)
        {
            AddRun(bestTime1, bestSeed1, bests[0].ScoreTime, bests[0].RandomSeed);
        }
        else
        {
            BlankRun(bestTime1, bestSeed1);
        }
        if (bests.Count() >= 2)
        {
            AddRun(bestTime2, bestSeed2, bests[1].ScoreTime, bests[1].RandomSeed);
        }
        else
        {
            BlankRun(bestTime2, bestSeed2);
        }
        if (bests.Count() >= 3)
        {
            AddRun(bestTime3, bestSeed3, bests[2].ScoreTime, bests[2].RandomSeed);
        }
        else
        {
            BlankRun(bestTime3, bestSeed3);
        }
    }

    void BlankAll()
    {
        BlankRun(mostRecentTime, mostRecentSeed);
        BlankRun(bestTime1, bestSeed1);
        BlankRun(bestTime2, bestSeed2);
        BlankRun(bestTime3, bestSeed3);
    }

    /// <summary>
    /// A null label logs an error, but the other label of the pair is still cleared.
    /// </summary>
    void BlankRun(TMP_Text timeText, TMP_Text seedText)
    {
        if (timeText == null)
        {
            Debug.LogError("SpeedrunBestTimes.cs - timeText is null!");
        }
        else
        {
            timeText.text = string.Empty;
        }

        if (seedText == null)
        {
            Debug.LogError("SpeedrunBestTimes.cs - seedText is null!");
        }
        else
        {
            seedText.text = string.Empty;
        }
    }


    /// <summary>
    /// The time is formatted with ScoreList.ToMinuteSecondsFromSeconds and the seed is written as
    /// given. As in BlankRun, one null label does not stop the other from being written.
    /// </summary>
    void AddRun(TMP_Text timeText, TMP_Text seedText, float time, string seed)
    {
        string displayTime = ScoreList.ToMinuteSecondsFromSeconds(time);

        if (timeText == null)
        {
            Debug.LogError("SpeedrunBestTimes.cs - timeText is null!");
        }
        else
        {
            timeText.text = displayTime;
        }

        if (seedText == null)
        {
            Debug.LogError("SpeedrunBestTimes.cs - seedText is null!");
        }
        else
        {
            seedText.text = seed;
        }
    }

    void OnDisable()
    {
    }
}
