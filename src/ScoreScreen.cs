/*
 * Runs the end-of-level results screen. On Start it finds the level's EndLevelScoring and, if the
 * score is valid, saves story progress, reads the previous best from the local SQL table, and
 * shows the run's time, the best time, the par times and the medal. It then stores the run and
 * fills the leaderboard list, either from Steam through a coroutine or from the local table.
 * Fields such as BestTime, WasPreviousTime, NewTime and LastLevelName are filled during that pass
 * and read later by button handlers like CheckNewMedal and ReloadLevel. The cursor is freed on
 * Awake, relocked on OnDestroy and set each frame from input preferences.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Steamworks;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ScoreScreen : MonoBehaviour
{
    #region Images for the medals
    [SerializeField]
    private Sprite BronzeMedalImage;
    [SerializeField]
    private Sprite SilverMedalImage;
    [SerializeField]
    private Sprite GoldMedalImage;
    [SerializeField]
    private Sprite DevMedalImage;
    [SerializeField]
    private Sprite NoMedalImage;
    #endregion

    [Space]
    #region Time Tables
    public GameObject newTimeCanvas;
    // The player's time
    public GameObject newTimeText;
    // Display Dev Time
    public GameObject DevTimeRow;
    public GameObject DevTimeText;
    [Space]
    // Display Gold Time
    public GameObject GoldTimeRow;
    public GameObject GoldTimeText;
    [Space]
    // Display Silver Time
    public GameObject SilverTimeRow;
    public GameObject SilverTimeText;
    [Space]
    // Display Bronze Time
    public GameObject BronzeTimeRow;
    public GameObject BronzeTimeText;
    #endregion

    [Space]
    #region Player Best Time
    public GameObject PlayerBestTimeRow;
    public GameObject PlayerBestTimeText;
    public Image playerBestTimeMedal;
    #endregion

    [Space]
    #region New Medal
    public GameObject NoMedalProgressImage;
    public GameObject NoTimesAvailableText;
    public GameObject newMedalObject;
    public GameObject newMedalImage;
    public GameObject MedalBackdropParticle;
    /// <summary>
    /// A copy of the backdrop particle system's emission module. Unity's module structs write
    /// through to their system, so toggling enabled on this copy later still switches emission. It
    /// is set in Start, so CheckNewMedal and ShowTimesList need Start to have run first.
    /// </summary>
    private ParticleSystem.EmissionModule MedalBackdropEmission;

    public GameObject newFastestTimeTextObject;
    public GameObject noLevelRecordSetText;
    #endregion
    
    [Space]
    #region All Times
    public GameObject timesCanvas;
    #endregion

    /// <summary>
    /// Set by Start when the score is invalid, or by Continue; WaitToContinue polls it.
    /// </summary>
    private bool pushToContinue;

    private EndLevelScoring scoreSystem;

    public GameObject PlayerScoreList;
    public GameObject ScorePanel;
    public GameObject ScoreStuff;
    public GameObject RetrievingScoresObject;

    public ScoreScreenParticleColorizer particleManager;

    /// <summary>
    /// True only once GetHighestScore has found an earlier time for this level. It gates both the
    /// record check in CheckFastestTime and the old-medal lookup in CheckNewMedal.
    /// </summary>
    private bool WasPreviousTime = false;

    /// <summary>
    /// The previous best, read before this run is stored; it stays 0 when the level had no times.
    /// </summary>
    private float BestTime = 0;
    [Range(1, 10), SerializeField]
    private int ScoresToList = 10;
    [Space]
    private string LastLevelName = string.Empty;
    /// <summary>
    /// The run time and par times are cached here by SaveAndDisplayScores so later handlers can
    /// reuse them.
    /// </summary>
    private float NewTime;
    private float DevTime;
    private float GoldTime;
    private float SilverTime;
    private float BronzeTime;
    // Use this for initialization
    void Awake() {
        // Frees the cursor so the buttons can be clicked; UpdateCursorVisibility reapplies the
        // preferred state every frame afterwards.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    void Start() {
        timesCanvas.SetActive(true);
        newTimeCanvas.SetActive(true);
        newMedalObject.SetActive(true);
        newMedalImage.SetActive(true);
        MedalBackdropEmission = MedalBackdropParticle.GetComponent<ParticleSystem>().emission;
        MedalBackdropEmission.enabled = true;

        // Only the first EndLevelScoring the search returns is used. Without one, no score is
        // saved and the screen just hides the record banner.
        scoreSystem = FindObjectOfType<EndLevelScoring>();
        if (null != scoreSystem) {
            // An invalid score skips saving and display entirely and only lets the screen
            // continue.
            if (scoreSystem.validScore) {

                SaveAndDisplayScores(scoreSystem);

                // If this level was not meant to show scores...
                GameInstantiator.GameMode mode = FindObjectOfType<GameInstantiator>().LevelGameMode;
                // Checks LevelGameMode here, while SaveNextLevelData checks TrueGameMode. A
                // ScoreScreenNoScore level still saves progress and records the run; only the
                // score UI is hidden afterwards.
                if (mode == GameInstantiator.GameMode.ScoreScreenNoScore) {
                    // Remove score text and panel
                    ScoreStuff.SetActive(false);
                }
            } else {
                pushToContinue = true;
            }
        } else {
            ShowError("Level not scored.");
        }

        // Close DataBase connection
        SQLInterface.Close();

    }

    void OnDestroy() {
        // Release mouse lock
        Cursor.visible = false;
        // Relocks and hides the cursor when the screen is destroyed, so the next scene starts with
        // it locked.
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Swaps the medal sprite for BestMedal. SelectMedalImage returns null only for a medal with no
    /// case, and then the no-progress image is shown and the sprite is left as it was.
    /// </summary>
    private void UpdateBackgroundMedal(EndLevelScoring score, float yourTime, MedalAwarder.Medal BestMedal) {
        Image medalImage = newMedalImage.GetComponent<Image>();
        if (medalImage != null){
            Sprite selectedSprite = SelectMedalImage(BestMedal);

            if (selectedSprite != null){
                Debug.Log("ScoreScreen.cs - Best medal image found");
                medalImage.sprite = selectedSprite;
            } else {
                Debug.Log("ScoreScreen.cs - BestMedalTexture was null");
                NoMedalProgressImage.SetActive(true);
            }
        }else {
            Debug.Log("Raw Image not found for newMedalImage");
        }
    }

    /// <summary>
    /// Advances saved progress to the level after this one; for example, finishing level id 4 saves
    /// 5. Other true game modes save nothing, and nothing happens without a GameInstantiator.
    /// </summary>
    private void SaveNextLevelData(EndLevelScoring score) {
		GameInstantiator gameController = FindObjectOfType<GameInstantiator>();

        if (gameController != null) {
            // Make sure we're in story mode and it's the actual story-mode we're in
			GameInstantiator.GameMode mode = gameController.TrueGameMode;
			if (mode == GameInstantiator.GameMode.Story || mode == GameInstantiator.GameMode.Tutorial || mode == GameInstantiator.GameMode.None)
            {
                // It's safer not to manually pass 'scoreSystem.levelId' back into this function
                // This is ok because scorescreen SHOULD be the last script to run, so this has
                //      ample time to be set correctly in the level's EndLevelScoring system
                SaveDataManager.SaveGameLevelId(score.levelId + 1);
            }
        }
    }

	/// <summary>
	/// Callers pass the result of GetHighScores, which is null for an empty table, so First() only
	/// runs on a non-empty list. It sets BestTime and WasPreviousTime, which CheckFastestTime and
	/// CheckNewMedal read, so it must run before them. It returns 0 when there are no times.
	/// </summary>
	float GetHighestScore(IEnumerable<HighScoreType> highScores){
		float playerBest = 0;
		if (null != highScores) {
			// Skip the part where we check id/name since we already know it's the highest time
			playerBest = highScores.First().ScoreTime;
			// Because this time is retrieved before our player's time is
			// added to the database, this will get the previous best time
			BestTime = playerBest;
            WasPreviousTime = true;
		}
		return playerBest;
	}

    /// <summary>
    /// The order of steps matters. The previous best is read and compared before AddScore stores
    /// this run; otherwise the run would be compared with itself. The scoring object is destroyed
    /// at the end.
    /// </summary>
    private void SaveAndDisplayScores(EndLevelScoring score) {
        // Save user's progress
        SaveNextLevelData(score);


		LastLevelName = score.levelName;
		// Get the level score from its associated EndLevelScoring system
		float yourTime = score.currentTime;


		NewTime = yourTime;

		// Get previous best times in database
		IEnumerable<HighScoreType> highScores = GetHighScores(score.levelName, 1);
		float playerBest = GetHighestScore(highScores);

		// The medal for this run's time alone, used for the background sprite and the particle
		// colours.
		MedalAwarder.Medal BestMedal = MedalAwarder.GetMedalOf(score.levelName, yourTime);
        UpdateBackgroundMedal(score, yourTime, BestMedal);
        particleManager.SetParticleColor(BestMedal);
        // The serialized particleManager is coloured first, then whichever colorizer the scene
        // search returns is coloured as well.
        ScoreScreenParticleColorizer colorizer = FindObjectOfType<ScoreScreenParticleColorizer>();
        if (colorizer != null) {
            colorizer.SetParticleColor(BestMedal);
        }


        // Only display first place name / score to scores screen
        IEnumerable<HighScoreType> topScore = SQLInterface.GetTopTimes(score.levelName, 1);
		// With a top time present, the best-time row shows the table's fastest time, or this run's
		// time when it beats or ties the previous best.
		if (null != topScore && topScore.Count() > 0) {
            float playerRecordTime = topScore.First().ScoreTime;
            // Must come after GetHighestScore has set BestTime; it also toggles the
            // new-fastest-time banner.
            bool record = CheckFastestTime(yourTime);
            if (PlayerBestTimeText != null) {
                Text text = PlayerBestTimeText.GetComponent<Text>();
                if (text != null) {
                    if (record) playerRecordTime = yourTime;

                    // Get the minutes
                    int minutes = Mathf.FloorToInt(playerRecordTime / 60F); // "time" is time in seconds
                                                                   // Get the seconds
                    float seconds = playerRecordTime - (minutes * 60);
                    // Splits the time into minutes and a remainder. For example, 75.5 s gives 1
                    // minute and 15.5, shown as "1:15.50", and a one-digit remainder is
                    // zero-padded, so 65.3 becomes "1:05.30". The loop only runs if float rounding
                    // leaves the remainder above 60.
                    while (seconds > 60F) {
                        seconds -= 60F;
                        minutes++;
                    }
                    string deci = "";
                    if (seconds < 10) deci = "0" + seconds.ToString("F2");
                    else deci = seconds.ToString("F2");
                    string niceTime = minutes + ":" + deci;
                    text.text = niceTime;
                }
            }
            

            if (newTimeText != null){
				Text text = newTimeText.GetComponent<Text>();
                if (text != null) {
                    // Get the minutes
                    int minutes = Mathf.FloorToInt(yourTime / 60F); // "time" is time in seconds
                                                                    // Get the seconds
                    float seconds = yourTime - (minutes * 60);
                    while (seconds > 60F) {
                        seconds -= 60F;
                        minutes++;
                    }
                    string deci = "";
                    if (seconds < 10) deci = "0" + seconds.ToString("F2");
                    else deci = seconds.ToString("F2");
                    string niceTime = minutes + ":" + deci;
                    text.text = niceTime;

                    // If this is on top, let the player know his record was broken
                    if (record){
                        // Repeats the record value already written to the best-time row when that
                        // row's Text was found.
                        PlayerBestTimeText.GetComponent<Text>().text = niceTime;
                    }
                }
			}
		} else {
			// The table has no earlier times, so WasPreviousTime is still false and
			// CheckFastestTime only hides the banner. The best-time row first reads "N/A" and is
			// overwritten with this run's time when newTimeText has a Text.
			PlayerBestTimeText.GetComponent<Text>().text = "N/A";
            CheckFastestTime(yourTime);

            Text text = newTimeText.GetComponent<Text>();
            if (text != null) {
				// Get the minutes
				int minutes = Mathf.FloorToInt(yourTime / 60F); // "time" is time in seconds
				// Get the seconds
				float seconds = yourTime - (minutes * 60);
				while (seconds > 60F) {
					seconds -= 60F;
					minutes++;
				}
				string deci = "";
				if (seconds < 10) deci = "0" + seconds.ToString("F2");
				else deci = seconds.ToString("F2");
				string niceTime = minutes + ":" + deci;
				text.text = niceTime;
                PlayerBestTimeText.GetComponent<Text>().text = niceTime;
            }
		}

        // Each par time fills its row in the same minutes:seconds format. A null result hides all
        // four rows and shows the no-times message instead.
        var parTime = MedalAwarder.GetMedalsOfLevel(this.LastLevelName);

        if (parTime != null)
        {
            BronzeTime = parTime.Bronze;
            if (BronzeTimeText != null)
            {
                Text BronzeText = BronzeTimeText.GetComponent<Text>();
				if (BronzeText != null) {


					// Get the minutes
					int minutes = Mathf.FloorToInt(BronzeTime / 60F); // "time" is time in seconds
																   // Get the seconds
					float seconds = BronzeTime - (minutes * 60);
					// Uses the same format as the run time; a Bronze par of 150 s shows "2:30.00".
					while (seconds > 60F) {
						seconds -= 60F;
						minutes++;
					}
					string deci = "";
					if (seconds < 10) deci = "0" + seconds.ToString("F2");
					else deci = seconds.ToString("F2");
					string niceTime = minutes + ":" + deci;
					BronzeText.text = niceTime;
				}
            }

            SilverTime = parTime.Silver;
            if (SilverTimeText != null)
            {
                Text text = SilverTimeText.GetComponent<Text>();
                if (text != null)
                {

					// Get the minutes
					int minutes = Mathf.FloorToInt(SilverTime / 60F); // "time" is time in seconds
																	   // Get the seconds
					float seconds = SilverTime - (minutes * 60);
					while (seconds > 60F) {
						seconds -= 60F;
						minutes++;
					}
					string deci = "";
					if (seconds < 10) deci = "0" + seconds.ToString("F2");
					else deci = seconds.ToString("F2");
					string niceTime = minutes + ":" + deci;
					text.text = niceTime;
				}
            }

            GoldTime = parTime.Gold;
            if (GoldTimeText != null)
            {
                Text text = GoldTimeText.GetComponent<Text>();
                if (text != null)
                {

					// Get the minutes
					int minutes = Mathf.FloorToInt(GoldTime / 60F); // "time" is time in seconds
																	   // Get the seconds
					float seconds = GoldTime - (minutes * 60);
					while (seconds > 60F) {
						seconds -= 60F;
						minutes++;
					}
					string deci = "";
					if (seconds < 10) deci = "0" + seconds.ToString("F2");
					else deci = seconds.ToString("F2");
					string niceTime = minutes + ":" + deci;
					text.text = niceTime;
				}
            }

            DevTime = parTime.Dev;
            if (DevTimeText != null)
            {
                Text text = DevTimeText.GetComponent<Text>();
                if (text != null)
                {

					// Get the minutes
					int minutes = Mathf.FloorToInt(DevTime / 60F); // "time" is time in seconds
																	   // Get the seconds
					float seconds = DevTime - (minutes * 60);
					while (seconds > 60F) {
						seconds -= 60F;
						minutes++;
					}
					string deci = "";
					if (seconds < 10) deci = "0" + seconds.ToString("F2");
					else deci = seconds.ToString("F2");
					string niceTime = minutes + ":" + deci;
					text.text = niceTime;
				}
            }
        }
        else
        {
            DevTimeRow.SetActive(false);
            GoldTimeRow.SetActive(false);
            SilverTimeRow.SetActive(false);
            BronzeTimeRow.SetActive(false);
            NoTimesAvailableText.SetActive(true);
        }

        // Add score to a regular list to retrieve scores in the right order
        int newScoreId = AddScore(score.levelName, yourTime);

        // If score is better than previous best score (or if there is no previous best), save
        if (yourTime < playerBest || highScores == null) {
            // This checks for checkpoint completion
            playerBest = yourTime;
            // Split times are saved only for a new personal best or for the level's first recorded
            // time. playerBest is 0 when the table was empty, so the null check is what covers
            // that first-time case.
            score.ActuallySaveSplitTimes();
		}

        // The best-time row's medal uses the level-only MedalAwarder lookup, made after this run
        // has been added.
        SetPlayerMedalImage(MedalAwarder.GetMedalOf(this.LastLevelName));


        // With Steam, the list is filled later by the coroutine, which also hides the retrieving
        // message; otherwise the local table is listed at once.
        if (SteamManager.Initialized){
            Debug.Log("ScoreScreen - Using Steamworks");
            StartCoroutine(SteamworksCoroutine(score));

		} else {

			// Display top ranking times and user score
			Debug.Log("ScoreScreen - Using local leaderboards");

			// Re-reads the table after AddScore, so this run can appear among the top rows.
			highScores = GetHighScores(score.levelName, ScoresToList);

			// Find rank of 'yourTime' in the database
			int LastRank = SQLInterface.GetScoreRankById(newScoreId, score.levelName);
			
			// Add for loop to list out some of the scores
			ListTopScores(highScores, newScoreId, LastRank);

			RemoveRetrievingScoreMessage();
		}
        // Destory EndLevelScoring
        Destroy(scoreSystem.gameObject);
    }

    void RemoveRetrievingScoreMessage() {
        if (RetrievingScoresObject != null) {
            RetrievingScoresObject.SetActive(false);
        }
    }

    // https://partner.steamgames.com/doc/features/leaderboards
    IEnumerator SteamworksCoroutine(EndLevelScoring score) {
        // Each wait polls a SteamLeaderboards flag once per frame until it is set. The steps run
        // in order: find the board, upload this run, fetch ranks 1 to ScoresToList, fill the list,
        // then Finish. If a flag is never set, the coroutine keeps waiting and the retrieving
        // message stays up.
        SteamLeaderboards.Init();
        SteamLeaderboards.FindLeaderboard(score.levelName);

        // Wait for asynchronous leaderboard lookup call
        while (!SteamLeaderboards.initialized) {
            yield return null;
        }
        
        // Upload player's score
        SteamLeaderboards.UploadScore(score.currentTime);

        // Wait for player's score to be uploaded / received
        while (!SteamLeaderboards.uploadedLeaderboardScoreAvailable) {
            yield return null;
        }
        
        // Download the top global scores
        SteamLeaderboards.RetrieveTopScores(1, ScoresToList, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal);

        // Wait for all scores to be in my leaderboardLists object
        while (!SteamLeaderboards.leaderboardListAvailable) {
            yield return null;
        }

        // Add leaderboard info to the appropriate UI table...
        ScoreList scoreList = PlayerScoreList.GetComponent<ScoreList>();
        // Adds the fetched rows, then the player's own upload result below them.
        scoreList.AddSteamLeaderboardEntries(SteamLeaderboards.leaderboardList, SteamLeaderboards.uploadedLeaderboardScore);


        // Stop the loading animation
        RemoveRetrievingScoreMessage();

        // Done with Steam Leaderboard things...
        SteamLeaderboards.Finish();

    }

    /// <summary>
    /// Only hides the new-fastest-time banner.
    /// </summary>
    private void ShowError(string errText){
        newFastestTimeTextObject.SetActive(false);
    }	

	/// <summary>
	/// A coroutine that finishes once pushToContinue becomes true, checking on every physics step.
	/// </summary>
	public IEnumerator WaitToContinue()
	{
		while (!pushToContinue) {
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Rows are numbered by position from 1, and a row is highlighted when its id equals the stored
	/// run's id. With both ids given, ScoreList adds a spacer and, when the run was not already
	/// listed, the run's rank and time. Either id at -1 skips that footer.
	/// </summary>
	private void ListTopScores(IEnumerable<HighScoreType> scores, int NewScoreId = -1, int lastScoreRank = -1)
	{
        int i = 1;
        ScoreList PlayerScoreInfo = PlayerScoreList.GetComponent<ScoreList>();
		foreach (HighScoreType score in scores) {
            bool isThisPlayer = NewScoreId == score.Id;
            PlayerScoreInfo.AddScoreEntry(i, score.PlayerName, score.ScoreTime, isThisPlayer);
            i++;
		}

        if (NewScoreId != -1 && lastScoreRank != -1) {
            // Relies on the id from AddScore still having a row in the table.
            HighScoreType playerScoreDbEntry = SQLInterface.GetScoreById(NewScoreId).First();
            PlayerScoreInfo.FinishAddingScoreEntries(lastScoreRank, playerScoreDbEntry.PlayerName, playerScoreDbEntry.ScoreTime);
        } else {
            Debug.Log("NewScoreId = " + NewScoreId + "| lastScoreRank = " + lastScoreRank);
        }
	}

	/// <summary>
	/// Returns null rather than an empty sequence; GetHighestScore and the save check in
	/// SaveAndDisplayScores rely on this.
	/// </summary>
	private IEnumerable<HighScoreType> GetHighScores(string levelName, int amount = 10) {
		IEnumerable<HighScoreType> highScores = SQLInterface.GetTopTimes(levelName, amount);

		if (highScores.Count() > 0){
			return highScores;
		}
        return null;
	}

	/// <summary>
	/// Returns the id SQLInterface reports for its last insert, which is used to spot this run in
	/// the list and to fetch its rank.
	/// </summary>
	private int AddScore(string levelName, float score)
	{
		string playerName = PlayerInfo.GetPlayerName();

		SQLInterface.AddHighScoreTime(playerName, levelName, score, null);
		return SQLInterface.GetLastAddedHighScoreId();

	}

    public void Continue(){
        if (!pushToContinue){
            pushToContinue = true;
        }
    }

    public void ReloadLevel() {
        // Uses the level name stored by SaveAndDisplayScores, which stays empty if no valid score
        // was shown.
        LoadingManager.instance.ReloadLevel(LastLevelName);
    }

    public void Menu(){
        LoadingManager loadManager = LoadingManager.instance;
        if (loadManager != null) {
            loadManager.LoadMenu();
        } else {
            Debug.LogWarning("Loading menu this way will result in notifications not showing");
            SceneManager.LoadScene("Menu");
        }
    }

    /// <summary>
    /// Compares the medal for this run with the medal for the previous best, or None when there was
    /// none, and shows the medal panel only for an upgrade, for example from Silver to Gold.
    /// Backdrop emission is re-enabled either way.
    /// </summary>
    public void CheckNewMedal() {
        MedalAwarder.Medal NewMedal = MedalAwarder.GetMedalOf(this.LastLevelName, this.NewTime);
        MedalAwarder.Medal OldMedal = MedalAwarder.Medal.None;

        MedalBackdropEmission.enabled = true;

        if (WasPreviousTime) {
            OldMedal = MedalAwarder.GetMedalOf(this.LastLevelName, this.BestTime);
        }

        if (IsNewMedal(OldMedal, NewMedal)) {
            ShowNewMedal();
        } else {
            HideMedals();
        }
    }

    public void ShowNewMedal() {
        newMedalImage.SetActive(true);
        newMedalObject.SetActive(true);
    }

    /// <summary>
    /// Hides the new-medal panel and shows the no-progress image in its place.
    /// </summary>
    public void HideMedals() {
        newMedalImage.SetActive(false);
        newMedalObject.SetActive(false);
        NoMedalProgressImage.SetActive(true);
    }

    /// <summary>
    /// Switches from the new-time view to the full times list and stops the medal backdrop.
    /// </summary>
    public void ShowTimesList() {
        timesCanvas.SetActive(true);
        newTimeCanvas.SetActive(false);
        newMedalImage.SetActive(false);
        newMedalObject.SetActive(false);
        MedalBackdropParticle.SetActive(false);
        MedalBackdropEmission.enabled = false;
    }

    private bool CheckFastestTime(float playerTime) {
        Debug.Log("CheckFastestTime");
        // A tie counts as a record, since a time equal to BestTime returns true. Without a
        // previous time the result is always false.
        if (playerTime <= BestTime && WasPreviousTime) {
            Debug.Log("True");
            // Show "new fastest time"
            newFastestTimeTextObject.SetActive(true);
            return true;
        } else {
            Debug.Log("False");
            newFastestTimeTextObject.SetActive(false);
            return false;
        }
    }

    /// <summary>
    /// Medals without a case, such as None and Complete, keep NoMedalImage.
    /// </summary>
    private void SetPlayerMedalImage(MedalAwarder.Medal medal) {
        Sprite medalSprite = NoMedalImage;
        switch (medal) {
            case MedalAwarder.Medal.Bronze: medalSprite = BronzeMedalImage; break;
            case MedalAwarder.Medal.Silver: medalSprite = SilverMedalImage; break;
            case MedalAwarder.Medal.Gold: medalSprite = GoldMedalImage; break;
            case MedalAwarder.Medal.Dev: medalSprite = DevMedalImage; break;
        }
        playerBestTimeMedal.sprite = medalSprite;
    }

    public void LoadMainMenu() {
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Picks the background medal sprite. None and Complete share the no-medal sprite, and only a
    /// value with no case returns null.
    /// </summary>
    private Sprite SelectMedalImage(MedalAwarder.Medal AwardedMedal) {

        switch (AwardedMedal) {
            case MedalAwarder.Medal.None:
            case MedalAwarder.Medal.Complete:
                return NoMedalImage;
            case MedalAwarder.Medal.Bronze:
                return BronzeMedalImage;
            case MedalAwarder.Medal.Silver:
                return SilverMedalImage;
            case MedalAwarder.Medal.Gold:
                return GoldMedalImage;
            case MedalAwarder.Medal.Dev:
                return DevMedalImage;
            default: return null;
        }
    }



    /// <summary>
    /// Compares the enums' integer values, so a larger value counts as a better medal and an equal
    /// value is not new.
    /// </summary>
    private bool IsNewMedal(MedalAwarder.Medal OldMedal, MedalAwarder.Medal NewMedal) {
        if ((int)NewMedal > (int)OldMedal) {
            return true;
        } else {
            return false;
        }
    }

    void Update() {
        UpdateCursorVisibility();
    }

    /// <summary>
    /// Runs every frame, so controller input keeps the cursor hidden and locked and mouse input
    /// keeps it visible and free, whatever Awake or other code set.
    /// </summary>
    private void UpdateCursorVisibility() {
        Preferences pref = Preferences.Instance;
        if (pref == null) return;

        // Control for Cursor (for some reason this gets lost if mixed with normal Update)
        if (pref.controllerInput) {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        } else {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

}
