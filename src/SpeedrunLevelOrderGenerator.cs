/*
 * Runs a speedrun across scene loads. A Begin method builds the level order, switches the game
 * mode to Speedrun and loads the first level, and GetNextLevel then hands out each following
 * level. The outcome goes to Unity Analytics from EndSpeedrun or, for an unfinished run, from the
 * object's destruction. The timer counts only after ActivateFirstTimer, pauses at FinishLevel, and
 * resumes on the next scene load other than LoadingScreen. An invalid finish makes GetNextLevel
 * return Menu; when Menu loads, this object destroys itself and records a failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Analytics;

// Knows current speedrun seed, level order, and how to advance/reset speedrun
public class SpeedrunLevelOrderGenerator : MonoBehaviour
{
    public float currentTime { get; private set; }
    private List<string> levelOrder;
    private bool speedrunStarted = false;
    private bool speedrunFinished = false;
    private bool timerPlay = true;
    /// <summary>
    /// Starts at -1 so the first GetNextLevel call, made by BeginSpeedrun, returns the level at
    /// index 0.
    /// </summary>
    private int currentLevelIndex = -1;
    private bool validRun = true;
    private int speedrunDeaths = 0;

    public bool seedWasRandom {get; private set;}
    public string givenSeed { get; private set; }
    public SpeedrunLevelType runType { get; private set; }

    public GameObject gamemodeOverridePrefab;
    public GameObject TimerTextObject; //used for the UI text object
    private Text TimerText;
    public GameObject TimerPanel; //Used for the timer's background panel, to enable/disable accordingly

    private void Start()
    {
        // Kept alive across level loads; only a Menu load destroys it.
        DontDestroyOnLoad(this.gameObject);
        TimerText = TimerTextObject.GetComponent<Text>();
        ShowTimerPanel(false);
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode) {
        if (scene.name == "Menu") // Delete self if in the menu
        {
            Destroy(this.gameObject);
        }
        else if (scene.name != "LoadingScreen")
        {
            timerPlay = true;
            if (speedrunStarted)
            {
                ShowTimerPanel(true);
            }
        }
    }

    private void OnDestroy() {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        // An unfinished run is reported as a failure when the object goes away, including quitting
        // mid-run; a generator whose run never began reports nothing.
        if (!speedrunFinished && levelOrder != null) {
            TrackDeaths();
            SpeedrunFailureAnalytics();
        }
    }


    //Speedrun timer
    private void Update()
    {
        if (speedrunStarted && timerPlay && !speedrunFinished)
        {
            HandlePauseDisplay();
            AdvanceTimer();
        }
    }

    private void HandlePauseDisplay()
    {
        // While timeScale is 0 the panel is hidden, and it is shown again once time resumes.
        if (Time.timeScale == 0.0f)
        {
            ShowTimerPanel(false);
        } 
        else if (speedrunStarted && timerPlay)
        {
            ShowTimerPanel(true);
        }
    }

    private void ShowTimerPanel(bool show)
    {
        TimerPanel.SetActive(show);
        TimerTextObject.SetActive(show);
    }

    private void AdvanceTimer()
    {
        if(Time.timeScale != 0)
        {
            currentTime += Time.deltaTime;
        }
        
        // Example: 125.7 gives minutes 2 and seconds floor(5.7) = 5, shown as 2:05; fractions are
        // dropped rather than rounded.
        var minutes = Mathf.FloorToInt(currentTime / 60F);
        var seconds = Mathf.FloorToInt(currentTime - minutes * 60);
        string timerString = string.Format("{0:0}:{1:00}", minutes, seconds);

        this.TimerText.text = timerString;
    }



    // Speedrun management
    public void FinishLevel(bool isValid)
    {
        timerPlay = false;
        ShowTimerPanel(false);
        // Nothing sets validRun back to true, so one invalid finish makes every later GetNextLevel
        // return Menu.
        if (!isValid) {
            validRun = false;
        }
    }

    public void BeginStandardSpeedrun()
    {
        seedWasRandom = false;
        runType = SpeedrunLevelType.Standard;
        BeginSpeedrun(GetAllLevels());
    }

    public void BeginSeededRandomSpeedrun(string seed)
    {
        seedWasRandom = false;
        runType = SpeedrunLevelType.SeededRandom;
        BeginSpeedrun(RandomizeWithSeed(GetAllLevels(), seed));
        // The seed is saved as LastAttemptedSpeedrun as soon as the run starts, whether or not the
        // run is finished.
        Preferences.SetStringPreference(Preferences.Preference.LastAttemptedSpeedrun, seed);
    }

    public void BeginUnseededRandomSpeedrun()
    {
        seedWasRandom = true;
        runType = SpeedrunLevelType.UnseededRandom;
        BeginSpeedrun(RandomizeNoSeed(GetAllLevels()));
    }

    private void BeginSpeedrun(List<string> randomized)
    {
        // The clock is zeroed here, but it only counts once ActivateFirstTimer sets
        // speedrunStarted.
        currentTime = 0;
        DisplayRandomizedOrder(randomized);
        levelOrder = randomized;
        GameObject inst = Instantiate(gamemodeOverridePrefab);
        inst.GetComponent<GameModeOverride>().GameMode = GameInstantiator.GameMode.Speedrun;
        LoadingManager.instance.LoadLevel(GetNextLevel());
    }

    private void DisplayRandomizedOrder(List<string> randomized)
    {
        string levelListString = "Randomized order:";
        foreach (string levelName in randomized)
        {
            levelListString += "\n" + levelName;
        }
        Debug.Log(levelListString);
    }

    public void ActivateFirstTimer()
    {
        speedrunStarted = true;
    }

    public bool HasSpeedrunStarted()
    {
        return speedrunStarted;
    }

    public string GetNextLevel()
    {
        // If they died, end the run
        if(!validRun) {
            // The index is not advanced here, so repeated calls keep returning Menu.
            return "Menu";
        }
        currentLevelIndex++;
        string levelName;
        // If run is not over, return next level name
        if (levelOrder.Count() > currentLevelIndex)
        {
            levelName = levelOrder[currentLevelIndex];
        }
        else
        {
            levelName = null; // Run is over
        }


        if (Application.CanStreamedLevelBeLoaded(levelName) || levelName == null) {
            // Adds the deaths from the level being left, looked up from the current scene's
            // GameInstantiator, once however many names were skipped.
            TrackDeaths();
            return levelName;
        } else {
            Debug.LogError("SpeedrunLevelOrderGenerator.cs - Level can't be loaded: " + levelName + ". Skipping...");
            // Unloadable names are logged and skipped by recursing, which advances the index
            // again. The recursion stops at the next loadable name, or at null after the last
            // level, so its depth is at most the number of remaining names.
            return GetNextLevel();
        }
    }

    private List<string> GetAllLevels()
    {
        // Story levels come first, then bonus levels. Standard runs play them in this order and
        // seeded shuffles depend on it, so reordering these lists changes the order every seed
        // gives.
        return LevelNames.GetStoryLevelNames().Concat(LevelNames.GetBonusLevelNames()).ToList();
    }

    private List<string> RandomizeWithSeed(List<string> levels, string seed)
    {
        // The same seed string yields the same hash and therefore the same shuffle, in every run.
        System.Random rng = new System.Random(SeedHash(seed));
        givenSeed = seed;
        return RandomizeLevels(levels, rng);
    }

    private List<string> RandomizeNoSeed(List<string> levels)
    {
        System.Random rng = new System.Random();
        // The upper bound of Next is exclusive, so the seed is an 8- or 9-digit number. It is
        // stored in givenSeed and shuffled through SeedHash exactly like a typed seed, so entering
        // it in a seeded run repeats the same order.
        givenSeed = rng.Next(10000000, 999999999).ToString();
        return RandomizeLevels(levels, new System.Random(SeedHash(givenSeed)));
    }

    // A string's GetHashCode changes from one process to the next; this 31*h+c hash does not.
    private static int SeedHash(string seed)
    {
        // Example: "ab" gives 31*0+97 = 97, then 31*97+98 = 3105; unchecked makes long seeds wrap
        // around instead of throwing in a checked build.
        return seed.Aggregate(0, (hash, c) => unchecked(31 * hash + c));
    }

    private List<string> RandomizeLevels(List<string> levels, System.Random rng) 
    {
       // OrderBy draws one random key per level and sorts by it; the sort is stable, so levels
       // with equal keys keep their input order.
       return levels.OrderBy(x => rng.Next()).ToList();
    }

    public void EndSpeedrun()
    {
        // Stops the timer in Update and keeps OnDestroy from reporting a failure.
        speedrunFinished = true;
        ShowTimerPanel(false);
        Preferences.SetStringPreference(Preferences.Preference.LastCompletedSpeedrun, givenSeed);
        LoadingManager.instance.LoadLevel("ScoreScreenSpeedrun");
        SpeedrunAnalytics();
    }

    public void AutoFinishSpeedrun(float autoTime)
    {
    }

    private void TrackDeaths() {
        GameInstantiator gI = FindObjectOfType<GameInstantiator>();
        if (gI != null) {
           // Adds the deaths recorded by the GameInstantiator found in the loaded scenes; with
           // none, the total is unchanged.
           speedrunDeaths += gI.Deaths;
        }
    }

    private int DeathsLastLevel() {
        GameInstantiator gI = FindObjectOfType<GameInstantiator>();
        if (gI != null) {
            return gI.Deaths;
        }
        // -1 marks that no GameInstantiator was found, and it is sent as-is in the failure event.
        return -1;
    }


    // Analytics
    private void SpeedrunAnalytics() {
        // The run type's enum name is part of the event name, so each run type reports under its
        // own event.
        string eventName =  "Speedrun Complete " + runType.ToString();
        Dictionary<string, object> eventProps = new Dictionary<string, object>();
        eventProps.Add("SpeedrunTime", currentTime);
        eventProps.Add("Deaths", speedrunDeaths);
        Analytics.CustomEvent(eventName, eventProps);
    }

    private void SpeedrunFailureAnalytics() {
        string eventName =  "Speedrun Failure " + runType.ToString();
        Dictionary<string, object> eventProps = new Dictionary<string, object>();
        eventProps.Add("SpeedrunTime", currentTime);
        // Reads the level at the current index; OnDestroy calls this only once a run has started.
        eventProps.Add("LevelOfQuit", levelOrder[currentLevelIndex]);
        eventProps.Add("Deaths", speedrunDeaths);
        eventProps.Add("DeathsLastLevel", DeathsLastLevel());
        Analytics.CustomEvent(eventName, eventProps);
    }
}
