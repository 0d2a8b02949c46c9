/*
 * Tracks which story and bonus levels the player has unlocked, saves that in PlayerPrefs and
 * announces milestones with sliding popups. Start sizes the level array from LevelNames, then
 * loads or resets saved progress. UpdateLevelProgress marks a finished level and saves.
 * UpdatePlayerProgress works out bonus unlocks, level select and speedrun from that array and
 * queues messages. A coroutine shows the queued messages by taking inactive popups from the popups
 * pool, sliding them in with Go tweens and later sliding them all out, while notificationShowing
 * and notificationTransitionedIn report where that sequence is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerProgressManager : MonoBehaviour {

    /// <summary>
    /// Set by the first instance's Awake; later copies destroy their GameObject.
    /// </summary>
    public static PlayerProgressManager Instance;

    public bool notificationShowing { get; private set; }
    public bool notificationTransitionedIn { get; private set; }

    [Header("Popups")]
    public Transform popupShowPosition;
    public Transform popupHidePosition;
    public GameObject[] popups;

    /// <summary>
    /// Messages waiting to be shown, capped at popups.Length because each one needs its own popup.
    /// </summary>
    private List<string> scheduledNotifications;


    /// <summary>
    /// One slot per level: story levels at 0 to storyLevelCount-1, bonus levels after them, so with
    /// 20 story levels bonus level 3 sits at index 23.
    /// </summary>
    private bool[] levelsUnlocked;

    private int totalLevelCount;
    /// <summary>
    /// Number of bonus levels granted so far, always a multiple of 4, saved under its own key apart
    /// from the array.
    /// </summary>
    private int bonusLevelsUnlocked;

    private bool levelSelectUnlocked;
    private bool speedRunUnlocked;

    private bool skipNotifications;

    /// <summary>
    /// Seconds each popup slide takes.
    /// </summary>
    private float transitionDuration = 0.5f;
    /// <summary>
    /// Gap in seconds between successive popups sliding in or out.
    /// </summary>
    private float notificationDelay = 0.2f;

    /// <summary>
    /// Replaced in InitLevelCounts by the counts that LevelNames reports.
    /// </summary>
    private int storyLevelCount = 20;
    private int bonusLevelCount = 20;

    private string bonusLevelsUnlockedKey = "bonusLevelsUnlocked";
    private string progressKey = "Player Data";

    // ***** INITIALISATION ***** //
    void Awake() {

        Singleton();

        scheduledNotifications = new List<string>();

        notificationShowing = false;
        notificationTransitionedIn = false;
    }

	// Use this for initialization
	void Start () {
        // Must come before loading, because totalLevelCount sizes a fresh array and is the size an
        // older saved array is resized to.
        InitLevelCounts();

        levelSelectUnlocked = Preferences.GetBool(Preferences.Preference.levelSelectUnlocked);
        speedRunUnlocked = Preferences.GetBool(Preferences.Preference.speedRunUnlocked);

        LoadLevelProgress();

        // Runs after loading so bonus unlocks follow the saved story progress.
        UpdateBonusLevelProgress();
    }

    // ***** LEVEL PROGRESS ***** //
    public void UpdatePlayerProgress() {
        
        UpdateBonusLevelProgress();

        if (LevelSelectUnlocked()) {
            UnlockLevelSelect();
        }

        if (SpeedRunUnlocked()) {
            UnlockSpeedRun();
        }

        //Show notification popups
        if (scheduledNotifications.Count > 0 && !skipNotifications) {
            StartCoroutine(ShowAllNotifications());
        }
    }

    void UnlockLevelSelect() {
        // The guard means a repeat call neither rewrites the preference nor queues a second
        // message.
        if (!levelSelectUnlocked) {
            levelSelectUnlocked = true;
            Preferences.SetBoolPreference(Preferences.Preference.levelSelectUnlocked, levelSelectUnlocked);

            ScheduleNotification("Level select unlocked");
        }
    }

    bool LevelSelectUnlocked() {
        // Level select opens as soon as the first story level's slot is set.
        return levelsUnlocked[0];
    }

    void UnlockSpeedRun() {
        if (!speedRunUnlocked) {
            speedRunUnlocked = true;
            Preferences.SetBoolPreference(Preferences.Preference.speedRunUnlocked, speedRunUnlocked);

            ScheduleNotification("Speedrun Unlocked");
        }
    }

    bool SpeedRunUnlocked() {
        // Compared with the granted bonus count, which grows in steps of 4, so this holds once 20
        // have been granted.
        return bonusLevelsUnlocked >= 20;
    }

    [ContextMenu("Test notifications")]
    void TestNotifications() {
        ScheduleNotification("Level Select Unlocked");
        ScheduleNotification("Bonus Levels Unlocked");
        ScheduleNotification("Speedrun Unlocked");
    }

    IEnumerator TestTransitionOut() {
        yield return new WaitForSeconds(5);
    }

    public void SkipNextNotifications() {
        skipNotifications = true;
        Debug.Log("skipping next notification " + skipNotifications);
    }

    /// <summary>
    /// One-shot read: returns whether a skip was requested and clears the request, so only the
    /// first caller sees true.
    /// </summary>
    public bool CheckSkipNotifications() {
        bool skipped = skipNotifications;
        if(skipNotifications) {
            skipNotifications = false;
        }

        return skipped;
    }

    void ScheduleNotification(string message) {
        if (scheduledNotifications.Count < popups.Length) {
            Debug.Log(message + " notification scheduled");
            scheduledNotifications.Add(message);
        } else {
            Debug.LogError("Too many notifications are scheduled");
        }
    }

    /// <summary>
    /// Timeline: wait 1 s, slide each queued popup in 0.2 s apart, set notificationTransitionedIn
    /// 0.25 s later, then after 3 s slide every popup in the pool out 0.2 s apart, shown or not,
    /// before both flags drop.
    /// </summary>
    IEnumerator ShowAllNotifications() {

        notificationShowing = true;

        yield return new WaitForSeconds(1f);

        for(int i = 0; i < scheduledNotifications.Count; i++) {
            ShowPopup(scheduledNotifications[i]);
            yield return new WaitForSeconds(notificationDelay);
        }

        // Emptied once shown so a later UpdatePlayerProgress does not show the same messages
        // again.
        scheduledNotifications.Clear();

        yield return new WaitForSeconds(0.25f);
        notificationTransitionedIn = true;

        yield return new WaitForSeconds(3f);
        for (int i = 0; i < popups.Length; i++) {
            TransitionOutPopup(popups[i]);
            yield return new WaitForSeconds(notificationDelay);
        }

        notificationShowing = false;
        notificationTransitionedIn = false;
        
    }

    void InitLevelCounts() {
        storyLevelCount = LevelNames.GetStoryLevelCount();
        bonusLevelCount = LevelNames.GetBonusLevelCount();
        totalLevelCount = storyLevelCount + bonusLevelCount;
    }

    /// <summary>
    /// A scene that is neither a story nor a bonus level changes nothing, but progress is still
    /// saved.
    /// </summary>
    public void UpdateLevelProgress(string sceneName) {

        //Check if the scene is a story level
        if(LevelNames.CheckStoryLevelName(sceneName)) {
            UnlockStoryLevel(LevelNames.GetStoryLevelIndex(sceneName));
        } else if(LevelNames.CheckBonusLevelName(sceneName)) { //Check if the scene is a bonus level
            UnlockBonusLevel(LevelNames.GetBonusLevelIndex(sceneName));
        }

        SaveProgress();
    }

    void LoadLevelProgress() {

        // On a first run an all-locked array is created and saved.
        if(!PlayerPrefs.HasKey(progressKey)) {
            ResetPlayerProgress();
        } else {
            // Progress is a bool array written by BinaryFormatter into a string; an array saved
            // with fewer levels grows to the level count, the added levels locked.
            BinaryFormatter bf = new BinaryFormatter();
            string stringData = PlayerPrefs.GetString(progressKey);
            levelsUnlocked = ExtensionMethods.DeserializeFromString<bool[]>(bf, stringData);
            if (levelsUnlocked.Length < totalLevelCount) {
                Array.Resize(ref levelsUnlocked, totalLevelCount);
            }

            // Falls back to 0 when only the array key exists.
            bonusLevelsUnlocked = PlayerPrefs.GetInt(bonusLevelsUnlockedKey, 0);
        }
    }

    void Singleton() {
        if(Instance == null) {
            Instance = this;
        } else {
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
    }

    public void ResetPlayerProgress() {
        // Sized by totalLevelCount, so InitLevelCounts must already have run.
        levelsUnlocked = new bool[totalLevelCount];

        for(int i = 0; i < levelsUnlocked.Length; i++) {
            levelsUnlocked[i] = false;
        }

        bonusLevelsUnlocked = 0;

        SaveProgress();

        levelSelectUnlocked = false;
        Preferences.SetBoolPreference(Preferences.Preference.levelSelectUnlocked, levelSelectUnlocked);
    }

    /// <summary>
    /// Stores the array as a BinaryFormatter string under progressKey and the bonus count as an
    /// int.
    /// </summary>
    void SaveProgress() {
        BinaryFormatter bf = new BinaryFormatter();
        string stringData = ExtensionMethods.SerializeToString<bool[]>(bf, levelsUnlocked);
        PlayerPrefs.SetString(progressKey, stringData);

        PlayerPrefs.SetInt(bonusLevelsUnlockedKey, bonusLevelsUnlocked);
    }



    // ***** PUBLIC ****** ///
    public bool CheckLevelUnlocked(int levelNumber) {
        try {
            return levelsUnlocked[levelNumber];
        } catch(Exception ex) {
            Debug.LogError("PlayerProgressManager.cs - Attempted to check if level id " + levelNumber + " was unlocked, but failed.\n"
                + "levelsUnlocked size: " + levelsUnlocked.Length + "\n" + ex);
            // An out-of-range index is treated as unlocked.
            return true;
        }
    }

    /// <summary>
    /// Counts story and bonus slots alike.
    /// </summary>
    int LevelsUnlockedCount() {
        int count = 0;

        for (int i = 0; i < levelsUnlocked.Length; i++) {
            if(levelsUnlocked[i]) {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Looks only at the first storyLevelCount slots, the story levels.
    /// </summary>
    int StoryLevelsUnlockedCount() {
        int count = 0;

        for (int i = 0; i < storyLevelCount; i++) {
            if (levelsUnlocked[i]) {
                count++;
            }
        }

        return count;
    }

    void UnlockStoryLevel(int levelNumber) {
        // Takes a zero-based story index; an index outside the array throws
        // IndexOutOfRangeException.
        levelsUnlocked[levelNumber] = true;
    }

    void UnlockBonusLevel(int levelNumber) {
        levelsUnlocked[levelNumber + storyLevelCount] = true;
    }

    void UpdateBonusLevelProgress() {
        // Rounds story unlocks down to a multiple of 4: with 11 story levels, 11 / 4 is 2 in
        // integer division, so 8 bonus levels.
        float bonusLevelsShouldHave = Mathf.Floor(StoryLevelsUnlockedCount() / 4) * 4;
        if(bonusLevelsShouldHave > bonusLevelsUnlocked) {
            // Sets every bonus slot from 0 upward, and queues the message only when the granted
            // count grows.
            for(int i = 0; i < bonusLevelsShouldHave; i++) {
                UnlockBonusLevel(i);
            }
            ScheduleNotification("Bonus Levels Unlocked");
            bonusLevelsUnlocked = (int)bonusLevelsShouldHave;
            SaveProgress();
        }
    }

    void UnlockAllBonusLevels() {
        for(int i = 0; i < bonusLevelCount; i++) {
            UnlockBonusLevel(i);
        }

        SaveProgress();
    }

    void UnlockAllStoryLevels() {
        for(int i = 0; i < storyLevelCount; i++) {
            UnlockStoryLevel(i);
        }

        SaveProgress();
    }

    void UnlockStoryLevels(int numberToUnlock) {
        // A count above storyLevelCount is refused with an error; this method does not save.
        if(numberToUnlock > storyLevelCount) {
            Debug.LogError("We don't have "+ numberToUnlock +" story levels in the game");
            return;
        }

        for(int i = 0; i < numberToUnlock; i++) {
            UnlockStoryLevel(i);
        }
    }

    public bool[] GetUnlockedLevels() {
        // Returns the live array, so changes made by the caller change progress here too.
        return levelsUnlocked;
    }



    //***** POPUPS ****** //

    GameObject GetUnusedPopup() {
        // Activating the chosen popup marks it as used, so the next call picks another; returns
        // null with an error when all are active.
        GameObject output = null;

        for(int i = 0; i < popups.Length; i++) {
            if(!popups[i].activeSelf) {
                output = popups[i];
                output.SetActive(true);
                break;
            }
        }

        if(output == null) {
            
            Debug.LogError("We have created more than "+ popups.Length +". Either add more or look at how many popups are being created");
        }

        return output;
    }

    void ShowPopup(string message) {
        GameObject popup = GetUnusedPopup();
        if(popup != null) {
            SetUpPopup(popup, message);
            TransitionInPopup(popup);
        }
    }

    public void ClosePopup(GameObject popup) {
        TransitionOutPopup(popup);
    }

    void SetUpPopup(GameObject popup, string message) {
        Text messageText = popup.GetComponentInChildren<Text>();
        messageText.text = message;
    }

    void SetPopupPosition(GameObject popup, Transform point) {
        // Only x moves; y is kept and z becomes 0.
        Vector3 startPosition = new Vector3(point.position.x, popup.transform.position.y);
        popup.transform.position = startPosition;
    }

    void TransitionInPopup(GameObject popup) {
        // The target keeps the popup's height, and the popup is first snapped to the hide x so
        // every slide-in starts from there.
        Vector3 newPosition = new Vector3(popupShowPosition.position.x, popup.transform.position.y);

        SetPopupPosition(popup, popupHidePosition);

        // BackOut overshoots a little past the target before settling.
        GoTweenConfig tweenConfig = new GoTweenConfig().position(newPosition, false).setEaseType(GoEaseType.BackOut);
        var tween = new GoTween(popup.transform, transitionDuration, tweenConfig);
        
        Go.addTween(tween);
    }

    void TransitionOutPopup(GameObject popup) {
        Vector3 newPosition = new Vector3(popupHidePosition.position.x, popup.transform.position.y);

        // Deactivating on completion returns the popup to the pool that GetUnusedPopup draws from.
        GoTweenConfig tweenConfig = new GoTweenConfig().position(newPosition, false).setEaseType(GoEaseType.BackIn).onComplete( (tween) => { 
            OnPopupTransitionOutComplete(popup);
        });
        var goTween = new GoTween(popup.transform, transitionDuration, tweenConfig);

        Go.addTween(goTween);
    }

    void OnPopupTransitionOutComplete(GameObject popup) {
        popup.SetActive(false);
    }


    // ***** CLEAR PREFERENCES (DEBUG) ***** //
    [ContextMenu("Clear player prefs")]
    public void ClearPlayerPreferences() {
        // Removes every PlayerPrefs key, including the settings stored through Preferences.
        PlayerPrefs.DeleteAll();
    }

    void Update() {
        // Debug shortcut: with GameDebug.isDebug set, U unlocks everything, saves, queues the
        // level select and speedrun messages, and loads the Menu scene.
        if(Input.GetKeyDown(KeyCode.U) && GameDebug.isDebug) {
            UnlockLevelSelect();
            UnlockAllStoryLevels();
            UnlockAllBonusLevels();
            UnlockSpeedRun();
            SceneManager.LoadScene("Menu");
        }
    }
}
