/*
 * Counts a level timer down from StartTimeSeconds, shows it as m:ss and loads EndTimerScene when
 * it reaches zero. A single instance survives scene loads through the static instance. Each
 * sceneLoaded event then either destroys it (menu or end scenes), starts the countdown
 * (StartOnLevel) or halts it (score screens). FixedUpdate subtracts time and starts the low and
 * critical colour-flash coroutines once each, while Update redraws the text every frame, halted or
 * not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DemoTimer : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake, since later copies destroy themselves; OnDestroy clears
    /// it only when that owner goes.
    /// </summary>
    public static DemoTimer instance { get; set; }
    public GameObject TimerTextObject;
    private Text TimerText;
    public GameObject TimerPanel;

    private bool CountdownStarted;  // Once the PressPlay sign has lowered, start the countdown by setting this to true to start reducing TimeRemainingSeconds.

    /// <summary>
    /// The starting length of the timer countdown, in seconds.
    /// </summary>
    /// <remarks>
    /// A timer length of 15 minutes was recommended.
    /// </remarks>
    [Tooltip("900 seconds = 15 minutes.")]
    public float StartTimeSeconds = 900;
    /// <summary>
    /// Kept between 0 and StartTimeSeconds by FixedUpdate, and set to the full length in Start.
    /// </summary>
    public float TimeRemainingSeconds { get; protected set; }

    [Tooltip("Start the timer after a specific level has loaded. If null, starts immediately.")]
    public string StartOnLevel; // Maze_Step2

    [SerializeField]
    [Tooltip("Flashes this colour when time is running low.")]
    private Color LowTimeColor;

    /// <summary>
    /// Seconds left at which LowTimeColor flashes three times; with 0.5 s intervals the warning
    /// lasts 3 s.
    /// </summary>
    [SerializeField]
    private float LowTimeRemaining = 60f;
    [SerializeField]
    private float LowTimeFlashInterval = 0.500f;

    [Tooltip("The level the to change to when the timer reaches 0.")]
    public string EndTimerScene = "DemoComplete";

    private bool LowTimeTriggered;

    /// <summary>
    /// Below this, flashing repeats until time runs out; the low-time branch comes first in the
    /// else-if chain, so with the defaults this one starts on a later tick, once LowTimeTriggered
    /// is set.
    /// </summary>
    [SerializeField]
    private float CriticalTimeRemaining = 15.00f;
    [SerializeField]
    private float CriticalTimeFlashInterval = 0.500f;

    private bool CriticalTimeTriggered;
    private bool Halted;

    void Awake()
    {
        // Timer persists between Levels & is not destroyed when changing scenes.
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else {
            Destroy(this.gameObject);
        }

        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    // Use this for initialization
    void Start ()
    {
        TimerText = TimerTextObject.GetComponent<Text>();
        TimeRemainingSeconds = StartTimeSeconds;

        // Starts at once when StartOnLevel is empty or names the level already loaded.
        if (StartOnLevel == string.Empty || LevelManager.CurrentLevelName() == StartOnLevel)
        {
            CountdownStarted = true;
            Resume();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }

        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        string levelName = LevelManager.CurrentLevelName();

        // Scoreboard is the only level where the countdown is Halted.
        if (levelName == "Menu" || levelName == "DemoComplete" || levelName == EndTimerScene)
        {
            // Delete the object if we're returning to Menu or the demo has ended.
            // Ensures the object is recreated when going to the first level.
            Destroy(this.gameObject);
        }
        else if (LevelManager.CurrentLevelName() == StartOnLevel)
        {
            CountdownStarted = true;
            Resume();
        }
        else if (LevelManager.CurrentLevelName() == "ScoreScreen_Update1" || LevelManager.CurrentLevelName() == "ScoreScreen")
        {
            // Halting only stops the countdown and hides the panel; Update keeps writing the
            // frozen value.
            Halt();
        }
    }

    void FixedUpdate () {
        if (CountdownStarted && !Halted) {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the countdown drops by
            // that much per physics tick.
            TimeRemainingSeconds -= Time.deltaTime;

            TimeRemainingSeconds = Mathf.Clamp(TimeRemainingSeconds, 0, StartTimeSeconds);

            if (TimeRemainingSeconds <= 0) {
                EndGame();
            }
            else if (TimeRemainingSeconds <= LowTimeRemaining && !LowTimeTriggered) {
                LowTimeTriggered = true;
                StartCoroutine(LowTimeWarning());
            }
            else if (TimeRemainingSeconds <= CriticalTimeRemaining && !CriticalTimeTriggered) {
                CriticalTimeTriggered = true;
                StartCoroutine(CriticalTimeWarning());
            }
        }
    }

    void Update () {
        // Example: 125.7 s gives Minutes 2 and Seconds floor(5.7) = 5, shown as 2:05.
        float Minutes = Mathf.FloorToInt(TimeRemainingSeconds / 60);
        float Seconds = Mathf.FloorToInt(TimeRemainingSeconds - Minutes * 60);

        string TimerStr = string.Format("{0:0}:{1:00}", Minutes, Seconds);

        TimerText.text = TimerStr;
        

    }

    private void Halt()
    {
        Halted = true;
        TimerPanel.SetActive(false);
    }

    private void Resume()
    {
        Halted = false;
        TimerPanel.SetActive(true);
    }

    private void EndGame()
    {
        LoadingManager.instance.LoadLevel(EndTimerScene);
        // Stops the flash coroutines and removes the timer before the end scene is loaded.
        StopAllCoroutines();
        Destroy(this.gameObject);
    }

    IEnumerator LowTimeWarning()
    {
        // StartColor is captured so each flash returns to the colour in use when the warning
        // began.
        Color StartColor = TimerText.color;

        for (int i = 0; i < 3; ++i)
        {
            TimerText.color = LowTimeColor;
            yield return new WaitForSeconds(LowTimeFlashInterval);
            
            TimerText.color = StartColor;
            yield return new WaitForSeconds(LowTimeFlashInterval);
            
        }
    }

    IEnumerator CriticalTimeWarning()
    {
        Color StartColor = TimerText.color;

        // Loops until the countdown hits zero; EndGame also stops it through StopAllCoroutines.
        while (TimeRemainingSeconds > 0)
        {
            TimerText.color = LowTimeColor;
            yield return new WaitForSeconds(CriticalTimeFlashInterval);

            TimerText.color = StartColor;
            yield return new WaitForSeconds(CriticalTimeFlashInterval);
        }

        yield return null;
    }
}
