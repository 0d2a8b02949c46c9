/*
 * Static entry point that lazily opens one cached DataService and makes sure the needed table
 * exists before each high score or sector operation. Most public methods call UseHighScoresTable
 * or UseSectorSaveTable first, then pass on to the DataService method of the same name.
 * GetLastAddedHighScoreId, GetScoreById and GetScoreRankById skip that step, so an earlier call
 * must have opened the database.
 */
using System.Collections.Generic;
using SQLite4Unity3d;
using UnityEngine;


public static class SQLInterface
{
    private static DataService _dataService;

    /// <summary>
    /// Keeps the cached service unless none exists or a different file name is requested, which
    /// opens a new connection.
    /// </summary>
    private static void OpenDatabase(string dbName = "WreckedAngle.db")
    {
        if (_dataService == null || _dataService.dbFileName != dbName)
        {
            _dataService = new DataService(dbName);
        }
    }

    public static void Close()
    {
        // Only drops the reference; the old connection is closed when its DataService is
        // finalized.
        _dataService = null;
    }

    private static bool UseHighScoresTable()
    {
        OpenDatabase();
        _dataService.CreateTable<HighScoreType>();

        return true;
    }

    private static bool UseSectorSaveTable()
    {
        OpenDatabase();
        _dataService.CreateTable<SectorSaveType>();

        return true;
    }

    /// <summary>
    /// Unused measurements default to -1, which the top-time and top-score queries filter out and
    /// ToString prints as ---. Returns true when Insert reports exactly one row added.
    /// </summary>
    private static bool AddHighScore(string aPlayerName, string aLevelName, float aScoreTime = -1, float aScorePoints = -1, string aRandomSeed = null)
    { 
        UseHighScoresTable ();

        HighScoreType highScore = new HighScoreType
        {
            PlayerName = aPlayerName,
            LevelName = aLevelName,
            ScoreTime = aScoreTime,
            ScorePoints = aScorePoints,
            RandomSeed = aRandomSeed
        };

        int insCount = _dataService.Insert(highScore);
        return insCount == 1;
    }

    public static bool AddHighScoreTime(string aPlayerName, string aLevelName, float aLevelTime, string aRandomSeed = null)
    {
        return AddHighScore (aPlayerName, aLevelName, aScoreTime: aLevelTime, aRandomSeed: aRandomSeed);
    }

    public static bool AddHighScorePoints(string aPlayerName, string aLevelName, float aLevelPoints)
    {
        return AddHighScore (aPlayerName, aLevelName, aScorePoints: aLevelPoints);
    }

    /// <summary>
    /// Returns a query over the fastest positive times for the level, ten by default.
    /// </summary>
    public static IEnumerable<HighScoreType> GetTopTimes(string aLevelName, int amount = 10)
    {
        UseHighScoresTable ();
        return _dataService.GetTopTimes (aLevelName, amount);
    }

    [System.Obsolete ("We aren't using high scores, only best times.")]
    public static IEnumerable<HighScoreType> GetTopScores(string aLevelName, int amount = 10)
    {
        UseHighScoresTable ();
        return _dataService.GetTopScores (aLevelName, amount);
    }

    public static void DropTable<T>()
    {
        OpenDatabase();
        _dataService.DropTable<T>();
    }

    public static int GetLastAddedHighScoreId()
    {
        return _dataService.GetLastAddedHighScoreId();
    }

    public static HighScoreType GetLastAddedHighScoreByLevel(string levelName)
    {
        UseHighScoresTable ();
        return _dataService.GetLastAddedHighScoreByLevel (levelName);
    }

    public static IEnumerable<HighScoreType> GetScoreById(int id)
    {
        return _dataService.GetScoreById(id);
    }

    public static int GetScoreRankById(int id, string aLevelname)
    {
        return _dataService.GetScoreRankById(id, aLevelname);
    }

    public static int DeleteOldSectorsForLevel(string aLevelName)
    {
        UseSectorSaveTable();
        return _dataService.DeleteOldSectorsForLevel(aLevelName);
    }

    public static bool SaveSingleSector(int aSectorId, string aLevelName, float time)
    {
        UseSectorSaveTable();

        SectorSaveType ssType = new SectorSaveType()
        {
            fakeKey = aLevelName + aSectorId.ToString(),
            sectorId = aSectorId,
            levelName = aLevelName,
            splitTime = time
        };

        int insCount = _dataService.SaveSector(ssType);
        return insCount == 1;
    }

    public static bool SaveSingleSector(SectorSaveType sectorSave)
    {
        UseSectorSaveTable();

        int insCount = _dataService.SaveSector(sectorSave);
        return insCount == 1;
    }

    /// <summary>
    /// Returns every saved split for the level, one row per fakeKey.
    /// </summary>
    public static IEnumerable<SectorSaveType> LoadSectorTimes(string aLevelName)
    {
        UseSectorSaveTable();

        return _dataService.LoadSectorTimes(aLevelName);
    }
}
