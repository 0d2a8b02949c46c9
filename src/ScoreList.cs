using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Steamworks;

public class ScoreList : MonoBehaviour {
    [SerializeField] public GameObject PlayerScoreEntryPrefab;
    [SerializeField] public GameObject SpacingElementPrefab;
    [SerializeField] public Text HeaderNameTextObject;
    [SerializeField] public Color HighlightColor;
    private bool PlayerScoreShown = false;


    /// <summary>
    /// Adds one row under this object. A playerPosition of -1 shows "---" in place of a rank, and
    /// isThisPlayer colours the row and marks the player as already listed.
    /// </summary>
    public void AddScoreEntry(int playerPosition, string playerName, float playerScore, bool isThisPlayer = false) {
        // https://docs.unity3d.com/ScriptReference/Transform.html
        GameObject newEntry = Instantiate(PlayerScoreEntryPrefab);
        // Make this a child of whatever this script node is attached to
        newEntry.GetComponent<Transform>().SetParent(transform);
        // Make sure the prefab instantation didn't change the scale
        newEntry.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1f);
        Text Index = newEntry.GetComponent<Transform>().Find("Index").GetComponent<Text>();
        Text Name = newEntry.GetComponent<Transform>().Find("Name").GetComponent<Text>();
        Text Score = newEntry.GetComponent<Transform>().Find("Score").GetComponent<Text>();
		// -1 is the "no rank" marker used by FinishAddingScoreEntries when it repeats an older
		// score.
		if (playerPosition != -1) Index.text = playerPosition.ToString();
        else Index.text = "---";
        Name.text = playerName;
        Score.text = ToMinuteSecondsFromSeconds(playerScore);
        if (isThisPlayer) {
            // Highlight text in a color
            Index.color = HighlightColor;
            Name.color = HighlightColor;
            Score.color = HighlightColor;
            // Read by FinishAddingScoreEntries so the player's row is not added a second time.
            PlayerScoreShown = true;
        }
    }
    /// <summary>
    /// Add an empty, grey row to separate the player's score from the top rankings
    /// </summary>
    public void FinishAddingScoreEntries(int playerPosition, string playerName, float playerScore, bool showOlderScore = false) {
        // Attempt to add empty row separating player info from DB info
        if (SpacingElementPrefab != null) {
            GameObject newEntry = Instantiate(SpacingElementPrefab);
            // Make this a child of whatever this script node is attached to
            newEntry.GetComponent<Transform>().SetParent(transform);
            // Make sure the prefab instantation didn't change the scale
            newEntry.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1f);
        } else Debug.LogWarning("ScoreList.cs - SpacingElementPrefab is null!");

        // If the player's time wasn't shown already, add it to the end
        if (!PlayerScoreShown) AddScoreEntry(playerPosition, playerName, playerScore, true);
        else {
            // The player is already in the top list. Repeat the row, unranked, only when the
            // caller asks for the older score.
            if (showOlderScore) {
                AddScoreEntry(-1, playerName, playerScore, true);
            }
        }
    }

    public void UseSeedInsteadOfName() {
		if (HeaderNameTextObject != null) {
            HeaderNameTextObject.text = "Seed";
        } else Debug.LogError("ScoreList.cs - Unable to change 'Name' to 'Seed' because HeaderNameTextObject is null!");
    }
    /// <summary>
    /// Steam stores scores as integers in thousandths of a second, so 83456 is shown as 83.456 s,
    /// which prints as "1:23.46".
    /// </summary>
    public void AddSteamLeaderboardEntries(List<LeaderboardEntry_t> leaderboardEntries, LeaderboardScoreUploaded_t playerLeaderboardInfo) {
        if (!SteamManager.Initialized) {
            Debug.LogError("ScoreList.cs - Steam API not initialized!");
            return;
        }

        // Default values are not what you'd want
        float score;

        foreach (LeaderboardEntry_t entry in leaderboardEntries) {
            string friendName = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser) ;
            // Steam LB scores are multiplied by 1000
            score = entry.m_nScore / 1000f;

            bool isThisPlayer = false;
            if (entry.m_steamIDUser.Equals(SteamUser.GetSteamID())) isThisPlayer = true;
            
            AddScoreEntry(entry.m_nGlobalRank, friendName, score, isThisPlayer);
        }

        // Add more information regardinng the player's score
        score = playerLeaderboardInfo.m_nScore / 1000f;
        // A zero m_bScoreChanged means the upload did not replace the stored best, so the score
        // shown is the older one.
        bool showOlderScore = playerLeaderboardInfo.m_bScoreChanged == 0;
        FinishAddingScoreEntries(playerLeaderboardInfo.m_nGlobalRankNew, SteamFriends.GetPersonaName(), score, showOlderScore);
    }
    #region Convert Time into different formats
    /// <summary>
    /// Converts time in seconds into minutes:seconds format
    /// </summary>
    /// <param name="time">Time in float seconds</param>
    /// <returns>MM:SS.SS</returns>
    public static string ToMinuteSecondsFromSeconds(float time) {
        // Get the minutes
        int minutes = Mathf.FloorToInt(time / 60F); // "time" is time in seconds
        // Get the seconds
        float seconds = time - (minutes * 60);
        // Guards against float rounding that leaves the remainder above 60. A remainder of exactly
        // 60 is not folded, so it can print as "60.00".
        while (seconds > 60F) {
            seconds -= 60F;
            minutes++;
        }
        string deci = "";
        // Pads to two digits before the point, for example 5.5 becomes "05.50". The printed
        // value is checked, so a remainder of 9.996 rounds to "10.00" with no pad.
        string printed = seconds.ToString("F2");
        if (printed.Length < 5) deci = "0" + printed;
        else deci = printed;
        return minutes + ":" + deci;
    }
    /// <summary>
    /// Example: 83.456 gives TimeSpan seconds "23", a fraction of 0.456 formatted as "0.46" with
    /// "46" kept, and the result "1:23.46".
    /// </summary>
    public static string ToMinuteSecondsFromSecondsTimeSpan(double time) {
        // Rounded first, so a fraction of 0.995 or more carries into the seconds.
        time = System.Math.Round(time, 2);
        System.TimeSpan ts = System.TimeSpan.FromSeconds(time);
        string seconds = ts.Seconds.ToString("D2");
        // Remove first two zeroes from decimal and format it with 2 decimal points
        string deci = (time - (int)time).ToString("F2").Substring(2, 2);
        return Mathf.Floor((float)ts.TotalMinutes) + ":" + seconds + "." + deci;
    }
    #endregion
}
