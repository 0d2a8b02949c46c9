/*
 * Wraps Steamworks leaderboards behind static state that callers poll. Init starts a timer that
 * pumps Steam callbacks; FindLeaderboard then asynchronously finds or creates a board for a level
 * and sets initialized when the result arrives, which UploadScore and RetrieveTopScores both
 * require. Their results land in uploadedLeaderboardScore and leaderboardList, each paired with an
 * availability flag set once the result is stored. Finish stops the timer and clears these
 * results.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class SteamLeaderboards
{
    public static bool initialized { get; private set; }

    public static LeaderboardScoreUploaded_t uploadedLeaderboardScore { get; private set; }
    public static bool uploadedLeaderboardScoreAvailable { get; private set; }

    public static List<LeaderboardEntry_t> leaderboardList { get; private set; }
    public static bool leaderboardListAvailable { get; private set; }

    private static SteamLeaderboard_t currentLeaderboard;

    /// <summary>
    /// The handlers registered on these are invoked from SteamAPI.RunCallbacks, which the timer
    /// below pumps.
    /// </summary>
    private static CallResult<LeaderboardFindResult_t> findLeaderboardResult = new CallResult<LeaderboardFindResult_t>();
    private static CallResult<LeaderboardScoreUploaded_t> uploadScoreResult = new CallResult<LeaderboardScoreUploaded_t>();
    private static CallResult<LeaderboardScoresDownloaded_t> downloadScoreResult = new CallResult<LeaderboardScoresDownloaded_t>();

    private static Timer leaderboardCallbackTimer;

    public static void Init()
    {
        InitTimer();
        uploadedLeaderboardScoreAvailable = false;
        leaderboardListAvailable = false;
    }

    static void InitTimer()
    {
        if (leaderboardCallbackTimer != null)
        {
            Debug.Log("SteamLeaderboards.cs - Callback timer already exists.");
            return;
        }

        // Fires at once and then every 10 milliseconds on a thread-pool thread, so the result
        // handlers run off the Unity main thread.
        leaderboardCallbackTimer = new Timer(CallbackTick, null, 0, 10);
    }

    static void CallbackTick(object state)
    {
        SteamAPI.RunCallbacks();
    }

    public static void FindLeaderboard(string levelName)
    {
        // Cleared first so uploads and downloads are refused until the new board's lookup result
        // arrives.
        initialized = false;

        if (!SteamManager.Initialized)
        {
            Debug.LogError("SteamLeaderboards.cs - Can not use Steam Leaderboards: Steam API is not available.");
            return;
        }

        // Ascending order with millisecond display ranks lower times higher, matching the
        // millisecond scores UploadScore sends.
        var findLeaderboardHandle = SteamUserStats.FindOrCreateLeaderboard(levelName, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);
        findLeaderboardResult.Set(findLeaderboardHandle, OnLeaderboardFoundResult);
    }

    static void OnLeaderboardFoundResult(LeaderboardFindResult_t pCallback, bool failure)
    {
        // A zero flag means no board was found or created, so initialized stays false and the
        // previous board handle is kept.
        if (pCallback.m_bLeaderboardFound == 0)
        {
            initialized = false;
            Debug.LogError("SteamLeaderboards.cs - Did not find leaderboard.");
            return;
        }

        currentLeaderboard = pCallback.m_hSteamLeaderboard;
        initialized = true;
    }

    static int ConvertLevelTimeToMilliseconds(float levelTime)
    {
        // Seconds become whole milliseconds, e.g. 12.3456 s gives 12345.6 ms, which rounds to
        // 12346.
        return Mathf.RoundToInt((float)TimeSpan.FromSeconds(levelTime).TotalMilliseconds);
    }

    public static void UploadScore(float levelTime)
    {
        if (!initialized)
        {
            Debug.LogError("SteamLeaderboards.cs - Can not upload score because leaderboard is not initialized.");
            return;
        }

        int score = ConvertLevelTimeToMilliseconds(levelTime);
        // KeepBest leaves the player's existing entry in place when it is already better, here
        // meaning a lower time; no extra detail data is attached.
        var handle = SteamUserStats.UploadLeaderboardScore(currentLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
        uploadScoreResult.Set(handle, OnLeaderboardUploadResult);
    }

    static void OnLeaderboardUploadResult(LeaderboardScoreUploaded_t pCallback, bool failure)
    {
        if (pCallback.m_bSuccess != 1)
        {
            Debug.LogError("SteamLeaderboards.cs - Failed to upload leaderboard score.");
            return;
        }

        // A later failed upload leaves this stored result and its flag as they were.
        uploadedLeaderboardScore = pCallback;
        uploadedLeaderboardScoreAvailable = true;
    }

    public static void Finish()
    {
        initialized = false;

        // Init must have run first, since the timer is disposed directly; nulling it lets a later
        // Init create a new one.
        leaderboardCallbackTimer.Dispose();
        leaderboardCallbackTimer = null;

        uploadedLeaderboardScoreAvailable = false;
        leaderboardList = null;
        leaderboardListAvailable = false;
    }

    /// <summary>
    /// rangeStart and rangeEnd are handed to Steam unchanged and are read according to requestType.
    /// </summary>
    public static void RetrieveTopScores(int rangeStart, int rangeEnd, ELeaderboardDataRequest requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
    {
        if (!initialized)
        {
            Debug.LogWarning("SteamLeaderboards.cs - Attempted to retrieve scores, but we are not initialized!");
            return;
        }

        var handle = SteamUserStats.DownloadLeaderboardEntries(currentLeaderboard, requestType, rangeStart, rangeEnd);
        downloadScoreResult.Set(handle, OnLeaderboardDownloadResult);
    }

    static void OnLeaderboardDownloadResult(LeaderboardScoresDownloaded_t pCallback, bool failure)
    {
        if (failure)
        {
            Debug.LogError("SteamLeaderboards.cs - The leaderboard couldn't be downloaded!");
            return;
        }

        // A new list is built for each download, so a list obtained earlier is not changed by this
        // one.
        leaderboardList = new List<LeaderboardEntry_t>();

        for (int index = 0; index < pCallback.m_cEntryCount; index++)
        {
            LeaderboardEntry_t leaderboardEntry;

            var dataReceived = SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, index, out leaderboardEntry, null, 0);
            if (!dataReceived)
            {
                Debug.LogError("SteamLeaderboards.cs - Was unsuccessful getting leaderboard entry " + index);
                // Unreadable entries are skipped, so the list can hold fewer items than
                // m_cEntryCount.
                continue;
            }
            leaderboardList.Add(leaderboardEntry);
        }

        // Set only after the loop, once every readable entry has been added.
        leaderboardListAvailable = true;
    }
}
