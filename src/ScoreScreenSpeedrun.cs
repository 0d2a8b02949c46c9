/*
 * Builds the speedrun results screen from the SpeedrunLevelOrderGenerator left over from the run.
 * Start finds that generator, LogSpeedrun branches on its run type into standard, unseeded or
 * seeded scoring, and the generator is then destroyed. Each scoring path sets which panels are
 * visible, writes the run time, stores the run in the local score database through
 * UpdateLeaderboard and fills scoreList. For standard runs while Steam is initialized, the list
 * comes from a coroutine that polls Steam leaderboard flags; otherwise it comes from the local
 * database. Standard runs also show medal thresholds and the earned medal, while random runs show
 * the seed and plain particles, and Update keeps the cursor in step with the controller preference
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ScoreScreenSpeedrun : MonoBehaviour
{
    /// <summary>
    /// Shown only for standard runs; RandomRunScoring hides it.
    /// </summary>
    public GameObject StandardSpeedrunMedalCanvas;
    /// <summary>
    /// Active for both random run types and hidden for standard runs.
    /// </summary>
    public GameObject SeededSpeedrunObjects;

    /// <summary>
    /// Loading placeholder that RemoveRetrievingScoreMessage hides once the local list is filled or
    /// the Steam coroutine ends.
    /// </summary>
    public GameObject RetrievingScoresObject;

    /// <summary>
    /// Activated for standard runs only when the new time beats the best time stored before this
    /// run.
    /// </summary>
    public GameObject NewBestTimeObject;

    [Space(5)]
    public ScoreList scoreList;

    [Space(5)]
    public Text setTimeStandardTextValue;
    public GameObject setTimeStandardParent;

    public Text setTimeRandomTextValue;
    public GameObject setTimeRandomParent;

    /// <summary>
    /// Optional seed label; RandomRunScoring skips it when it is unassigned.
    /// </summary>
    [Space(5)]
    public Text yourSeedTextValue;

    /// <summary>
    /// Labels for the four standard speedrun medal thresholds and for the best stored standard
    /// time, all formatted by ScoreList.ToMinuteSecondsFromSeconds.
    /// </summary>
    [Space(5)]
    public Text bronzeMedalNum;
    public Text silverMedalNum;
    public Text goldMedalNum;
    public Text devMedalNum;
    public Text yourMedalNum;

    /// <summary>
    /// medalImage shows the medal for this run's time, and youMedalImage shows the medal for the
    /// best stored standard time.
    /// </summary>
    [Space(5)]
    public GameObject medalImageStandardObject;
    public Image medalImage;

    public GameObject medalImageRandomizedObject;
    public Image youMedalImage;

    /// <summary>
    /// Used for both the None and Complete medal results.
    /// </summary>
    [SerializeField]
    private Sprite completeMedalImage;

    [SerializeField]
    private Sprite BronzeMedalImage;

    [SerializeField]
    private Sprite SilverMedalImage;

    [SerializeField]
    private Sprite GoldMedalImage;

    [SerializeField]
    private Sprite DevMedalImage;

    [SerializeField]
    private Sprite SpeedrunMedalImage;

    /// <summary>
    /// Switched off, with NoNewMedalImageObject switched on, only when SelectMedalImage returns
    /// null for the earned medal.
    /// </summary>
    [Space(5)]
    public GameObject NewMedalAwardedObject;
    public GameObject NoNewMedalImageObject;

    /// <summary>
    /// Number of top entries read from the local database and requested from Steam; the inspector
    /// limits it to 1 through 10.
    /// </summary>
    [Space(5)]
    [SerializeField]
    [Range(1, 10)]
    private int ScoresToList = 10;

    /// <summary>
    /// Awake unlocks the cursor before the first frame; after that, Update lets the controller
    /// preference decide the cursor state.
    /// </summary>
    private void Awake()
    {
        // Needed in order to see and select things
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    /// <summary>
    /// Scoring runs before the generator is destroyed, because every scoring path reads its time,
    /// run type and seed. Without a generator, nothing is scored and the panels keep their scene
    /// state.
    /// </summary>
    private void Start()
    {
        SpeedrunLevelOrderGenerator speedrun = FindObjectOfType<SpeedrunLevelOrderGenerator>();
        if (speedrun != null)
        {
            LogSpeedrun(speedrun);
            
            // Destroy the speedrun as it is no longer needed.
            Destroy(speedrun.gameObject);
        }
        else
        {
            Debug.LogWarning("ScoreScreenSpeedrun.cs - No speedrun found.");
        }
    }

    /// <summary>
    /// Leaves the cursor hidden and locked when the screen goes away, reversing Awake.
    /// </summary>
    private void OnDestroy()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Called every frame by Update, so the cursor follows the controller preference as soon as it
    /// changes. With no Preferences instance, the cursor is left as it is.
    /// </summary>
    private void UpdateCursorVisibility()
    {
        Preferences prefs = Preferences.Instance;
        if (prefs == null)
        {
            return;
        }

        if (prefs.controllerInput)
        {
            // Turn on controller support
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            // Turn off controller support
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    /// <summary>
    /// Prefers LoadingManager so its loading path runs; without one, the scene named Menu is loaded
    /// directly.
    /// </summary>
    public void MainMenu()
    {
        LoadingManager loadingManager = LoadingManager.instance;
        if (loadingManager != null)
        {
            loadingManager.LoadMenu();
        }
        else
        {
            Debug.LogWarning("Loading menu this way will result in notifications not showing");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        }
    }

    /// <summary>
    /// Dispatches on runType. A run type outside the three cases logs the time but fills no panels.
    /// </summary>
    private void LogSpeedrun(SpeedrunLevelOrderGenerator speedrun)
    {
        Debug.Log("ScoreScreenSpeedrun.cs - Speedrun time: " + speedrun.currentTime);

        switch (speedrun.runType)
        {
            case SpeedrunLevelType.Standard:
                Debug.Log("Standard speedrun.");
                StandardRunScoring(speedrun);
                break;
            case SpeedrunLevelType.UnseededRandom:
                Debug.Log("Unseeded random speedrun. Seed was: " + speedrun.givenSeed);
                RandomRunScoring(speedrun);
                break;
            case SpeedrunLevelType.SeededRandom:
                Debug.Log("Seeded random speedrun. Seed was: " + speedrun.givenSeed);
                SeededRunScoring(speedrun);
                break;
        }
    }

    /// <summary>
    /// Shows the medal for this run's own time and switches the medal area to the standard image.
    /// The no-new-medal objects are swapped in only when SelectMedalImage returns null, which
    /// happens for a medal value outside its listed cases.
    /// </summary>
    private void ShowEarnedMedal(SpeedrunLevelOrderGenerator speedrun)
    {
        MedalAwarder.Medal medalEarned = MedalAwarder.GetMedalOf(LevelNames.standardSpeedrunName, speedrun.currentTime);
        Sprite newImage = SelectMedalImage(medalEarned);

        medalImageRandomizedObject.SetActive(false);
        medalImageStandardObject.SetActive(true);

        if (newImage != null)
        {
            medalImage.sprite = newImage;
        }
        else
        {
            NewMedalAwardedObject.SetActive(false);
            NoNewMedalImageObject.SetActive(true);
        }

        ColorizeParticles(medalEarned);
    }

    /// <summary>
    /// Finds the colorizer in the scene and does nothing when there is none.
    /// </summary>
    private void ColorizeParticles(MedalAwarder.Medal medal)
    {
        ScoreScreenParticleColorizer p = FindObjectOfType<ScoreScreenParticleColorizer>();
        if (p != null)
        {
            p.SetParticleColor(medal);
        }
    }

    /// <summary>
    /// Random runs earn no medal, so they use this in place of ColorizeParticles; if no colorizer
    /// is present, nothing changes.
    /// </summary>
    private void OnlyPlayParticles()
    {
        ScoreScreenParticleColorizer p = FindObjectOfType<ScoreScreenParticleColorizer>();
        if (p != null)
        {
            // Give particles special colors to differentiate different types of leaderboards.
            p.SetSpeedRunParticleColor();

            p.OnlyPlayParticles();
        }
    }

    /// <summary>
    /// None and Complete share the completion sprite. Any other unlisted value returns null, which
    /// ShowEarnedMedal treats as no medal image to show.
    /// </summary>
    private Sprite SelectMedalImage(MedalAwarder.Medal medal)
    {
        switch (medal)
        {
            case MedalAwarder.Medal.Bronze:
                return BronzeMedalImage;
            case MedalAwarder.Medal.Silver:
                return SilverMedalImage;
            case MedalAwarder.Medal.Gold:
                return GoldMedalImage;
            case MedalAwarder.Medal.Dev:
                return DevMedalImage;
            case MedalAwarder.Medal.None: case MedalAwarder.Medal.Complete:
                return completeMedalImage;
            default:
                return null;
        }
    }

    /// <summary>
    /// Fills the threshold labels from MedalAwarder, then fills the your label and its medal image
    /// from the best stored standard time. This runs after UpdateLeaderboard has stored the current
    /// run, so that best time already includes it.
    /// </summary>
    private void DisplayMedalTimes(SpeedrunLevelOrderGenerator speedrun)
    {
        MedalTimeEnum medalTimes = MedalAwarder.GetMedalsOfLevel(LevelNames.standardSpeedrunName);

        DisplaySingleMedalTime(bronzeMedalNum, medalTimes.Bronze);
        DisplaySingleMedalTime(silverMedalNum, medalTimes.Silver);
        DisplaySingleMedalTime(goldMedalNum, medalTimes.Gold);
        DisplaySingleMedalTime(devMedalNum, medalTimes.Dev);

        float yourTime = SQLInterface.GetTopTimes(LevelNames.standardSpeedrunName, 1).First().ScoreTime;

        DisplaySingleMedalTime(yourMedalNum, yourTime);

        youMedalImage.sprite = SelectMedalImage(MedalAwarder.GetMedalOf(LevelNames.standardSpeedrunName, yourTime));
    }

    /// <summary>
    /// A missing label logs an error and is skipped, so the remaining medal labels are still
    /// filled.
    /// </summary>
    private void DisplaySingleMedalTime(Text medalText, float medalTime)
    {
        if (medalText == null)
        {
            Debug.LogError("ScoreScreenSpeedrun.cs - A medal text is null!");
            return;
        }

        medalText.text = ScoreList.ToMinuteSecondsFromSeconds(medalTime);
    }

    /// <summary>
    /// Maps runType to a table name and compares the run against the stored best, where lower times
    /// win. Example: a stored best of 95.2 and a current time of 90.0 give true, an equal time
    /// gives false, and an empty table gives true. This must run before UpdateLeaderboard stores
    /// the run, because once stored the run is its own best and the strict comparison returns
    /// false.
    /// </summary>
    private bool IsNewTimeBestBeforeLeaderboard(SpeedrunLevelOrderGenerator speedrun)
    {
        string levelName = string.Empty;
        switch (speedrun.runType)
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
                return false;
        }

        IEnumerable<HighScoreType> highScores = SQLInterface.GetTopTimes(levelName, 1);
        if (highScores != null && highScores.Count() > 0)
        {
            float oldBestTime = highScores.First().ScoreTime;
            return (speedrun.currentTime < oldBestTime);
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Order matters here: the new-best check reads the database before UpdateLeaderboard writes
    /// this run, and the medal panels read it afterwards.
    /// </summary>
    private void StandardRunScoring(SpeedrunLevelOrderGenerator speedrun)
    {
        SeededSpeedrunObjects.SetActive(false);
        StandardSpeedrunMedalCanvas.SetActive(true);

        setTimeRandomParent.SetActive(false);
        setTimeStandardParent.SetActive(true);

        NewBestTimeObject.SetActive(IsNewTimeBestBeforeLeaderboard(speedrun));

        DisplayYourTime(speedrun, false);

        UpdateLeaderboard(speedrun, false);

        DisplayMedalTimes(speedrun);
        ShowEarnedMedal(speedrun);
    }
    
    /// <summary>
    /// Seeded runs share the random layout and scoring. UpdateLeaderboard chooses the seeded table
    /// from seedWasRandom.
    /// </summary>
    private void SeededRunScoring(SpeedrunLevelOrderGenerator speedrun)
    {
        RandomRunScoring(speedrun);

        SeededSpeedrunObjects.SetActive(true);
    }

    /// <summary>
    /// Switches every panel to its random-run state and stores and lists the run with its seed
    /// shown in place of a player name. Medals are skipped entirely.
    /// </summary>
    private void RandomRunScoring(SpeedrunLevelOrderGenerator speedrun)
    {
        SeededSpeedrunObjects.SetActive(true);
        StandardSpeedrunMedalCanvas.SetActive(false);

        setTimeStandardParent.SetActive(false);
        setTimeRandomParent.SetActive(true);

        medalImageStandardObject.SetActive(false);
        medalImageRandomizedObject.SetActive(true);

        DisplayYourTime(speedrun, true);

        UpdateLeaderboard(speedrun, true);

        if (yourSeedTextValue != null)
        {
            yourSeedTextValue.text = speedrun.givenSeed;
        }

        OnlyPlayParticles();
    }

    /// <summary>
    /// The flag picks which of the two time labels receives the formatted time; by default it is
    /// the standard label.
    /// </summary>
    private void DisplayYourTime(SpeedrunLevelOrderGenerator speedrun, bool randomizedRun = false)
    {
        float yourTime = speedrun.currentTime;
        string ourTime = ScoreList.ToMinuteSecondsFromSeconds(yourTime);
        if (!randomizedRun)
        {
            setTimeStandardTextValue.text = ourTime;
        }
        else
        {
            setTimeRandomTextValue.text = ourTime;
        }
    }

    /// <summary>
    /// Chooses the table: standard runs use the standard name, and random runs use the random name
    /// when seedWasRandom is set and the seeded name otherwise; only random runs store a seed. The
    /// run is always stored locally and its rank read back first. Steam is then used only for
    /// standard runs while Steam is initialized; every other case lists the local top scores at
    /// once.
    /// </summary>
    private void UpdateLeaderboard(SpeedrunLevelOrderGenerator speedrun, bool randomizedRun)
    {
        string levelName = ((randomizedRun) ? LevelNames.randomSpeedrunName : LevelNames.standardSpeedrunName);

        string seed = null;

        if (randomizedRun)
        {
            if (!speedrun.seedWasRandom)
            {
                levelName = LevelNames.seededSpeedrunName;
            }
            seed = speedrun.givenSeed;
        }
        

        // The returned row id is used both to look up this run's rank and to highlight it in the
        // list.
        int newScoreId = AddScore(speedrun.currentTime, levelName, seed);
        int lastScoreRank = SQLInterface.GetScoreRankById(newScoreId, levelName);
        IEnumerable<HighScoreType> scores = GetHighScores(levelName, ScoresToList);

        if (SteamManager.Initialized && !randomizedRun)
        {
            Debug.Log("ScoreScreenSpeedrun.cs - Using SteamWorks");

            StartCoroutine(SteamworksScoreScreenSpeedrun(speedrun, levelName));
        }
        else
        {
            Debug.Log("ScoreScreenSpeedrun.cs - Using local leaderboards");

            if (randomizedRun)
            {
                ListRandomSpeedrunTopScores(scores, newScoreId, lastScoreRank);
            }
            else
            {
                ListStandardSpeedrunTopScores(scores, newScoreId, lastScoreRank);
            }

            RemoveRetrievingScoreMessage();
        }
    }

    /// <summary>
    /// Each Steam step finishes asynchronously, so the coroutine polls the matching
    /// SteamLeaderboards flag once per frame before moving on: find the leaderboard, upload the
    /// time, then fetch the top entries. Only after the list arrives does it add the entries, hide
    /// the loading message and call SteamLeaderboards.Finish.
    /// </summary>
    private IEnumerator SteamworksScoreScreenSpeedrun(SpeedrunLevelOrderGenerator speedrun, string levelName)
    {
        Debug.Log("ScoreScreenSpeedrun.cs - Initializing Steam Leaderboards");
        SteamLeaderboards.Init();

        Debug.Log("ScoreScreenSpeedrun.cs - Finding Leaderboard " + levelName);
        SteamLeaderboards.FindLeaderboard(levelName);

        Debug.Log("ScoreScreenSpeedrun.cs - Waiting until leaderboard is available");
        // Wait until leaderboard is available
        while (!SteamLeaderboards.initialized)
        {
            yield return null;
        }

        Debug.Log("ScoreScreenSpeedrun.cs - Uploading Score");
        SteamLeaderboards.UploadScore(speedrun.currentTime);
        while (!SteamLeaderboards.uploadedLeaderboardScoreAvailable)
        {
            yield return null;
        }

        Debug.Log("ScoreScreenSpeedrun.cs - Retrieving Score");
        // Requests the top entries, with ScoresToList as the bound.
        SteamLeaderboards.RetrieveTopScores(1, ScoresToList);
        while (!SteamLeaderboards.leaderboardListAvailable)
        {
            yield return null;
        }
        
        Debug.Log("ScoreScreenSpeedrun.cs - Adding leaderboard entries");

        if (scoreList == null)
        {
            Debug.LogError("ScoreScreenSpeedrun.cs - Unable to list Steam Leaderboard scores: scoreList is null!");
        }
        else
        {
            scoreList.AddSteamLeaderboardEntries(SteamLeaderboards.leaderboardList, SteamLeaderboards.uploadedLeaderboardScore);
        }

        RemoveRetrievingScoreMessage();

        SteamLeaderboards.Finish();
    }

    /// <summary>
    /// Shared final step of both the local path and the Steam path.
    /// </summary>
    private void RemoveRetrievingScoreMessage()
    {
        if (RetrievingScoresObject != null)
        {
            RetrievingScoresObject.SetActive(false);
        }
        else
        {
            Debug.LogError("ScoreScreenSpeedrun.cs - RetrievingScoresObject is null!");
        }
    }

    /// <summary>
    /// The id is read straight after the insert so that it refers to the row just added.
    /// </summary>
    private int AddScore(float score, string levelName, string randomSeed = null)
    {
        string playerName = PlayerInfo.GetPlayerName();
        
        SQLInterface.AddHighScoreTime(playerName, levelName, score, randomSeed);
        return SQLInterface.GetLastAddedHighScoreId();
    }

    /// <summary>
    /// Returns null rather than an empty sequence when the table has no rows.
    /// </summary>
    private IEnumerable<HighScoreType> GetHighScores(string levelName, int amount = 10)
    {
        IEnumerable<HighScoreType> highScores = SQLInterface.GetTopTimes(levelName, amount);
        if (highScores.Count() > 0)
        {
            return highScores;
        }
        return null;
    }

    /// <summary>
    /// Ranks count from 1 in list order, the row whose Id matches the new score is highlighted, and
    /// seeds replace names. FinishAddingScoreEntries then receives this run's own rank, seed and
    /// time; if either argument is left at its default of -1, that call is skipped and both values
    /// are logged.
    /// </summary>
    private void ListRandomSpeedrunTopScores(IEnumerable<HighScoreType> scores, int NewScoreId = -1, int lastScoreRank = -1)
    {
        if (scoreList == null)
        {
            Debug.LogError("ScoreScreenSpeedrun.cs - Unable to list top scores: scoreList is null!");
            return;
        }

        scoreList.UseSeedInsteadOfName();

        int i = 1;
        foreach (HighScoreType entry in scores)
        {
            bool highlight = (entry.Id == NewScoreId);
            scoreList.AddScoreEntry(i, entry.RandomSeed, entry.ScoreTime, highlight);
            ++i;
        }
        if (NewScoreId != -1 && lastScoreRank != -1)
        {
            HighScoreType entry = SQLInterface.GetScoreById(NewScoreId).First();
            scoreList.FinishAddingScoreEntries(lastScoreRank, entry.RandomSeed, entry.ScoreTime);
        }
        else
        {
            Debug.Log("NewScoreId = " + NewScoreId + "| lastScoreRank = " + lastScoreRank);
        }
    }

    /// <summary>
    /// Works like ListRandomSpeedrunTopScores but labels rows with player names and does not call
    /// UseSeedInsteadOfName.
    /// </summary>
    private void ListStandardSpeedrunTopScores(IEnumerable<HighScoreType> scores, int NewScoreId = -1, int lastScoreRank = -1)
    {
        if (scoreList == null)
        {
            Debug.LogError("ScoreScreenSpeedrun.cs - Unable to list top scores: scoreList is null!");
            return;
        }

        int i = 1;
        foreach (HighScoreType entry in scores)
        {
            bool highlight = (entry.Id == NewScoreId);
            scoreList.AddScoreEntry(i, entry.PlayerName, entry.ScoreTime, highlight);
            ++i;
        }
        if (NewScoreId != -1 && lastScoreRank != -1)
        {
            HighScoreType entry = SQLInterface.GetScoreById(NewScoreId).First();
            scoreList.FinishAddingScoreEntries(lastScoreRank, entry.PlayerName, entry.ScoreTime);
        }
        else
        {
            Debug.Log("NewScoreId = " + NewScoreId + "| lastScoreRank = " + lastScoreRank);
        }
    }

    /// <summary>
    /// Reapplies the cursor state every frame from the controller preference.
    /// </summary>
    private void Update()
    {
        UpdateCursorVisibility();
    }
}
