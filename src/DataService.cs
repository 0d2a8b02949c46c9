/*
 * Wraps one SQLite connection to a database file in the app's persistent data folder and runs the
 * table setup, inserts and queries for high scores and sector split times. Query methods return
 * TableQuery results built from chained Where and OrderBy calls, and the rank lookup reuses the
 * same filters as the top-times query.
 */
using System.Collections.Generic;
using SQLite4Unity3d;
using UnityEngine;
using System.Linq;

public class DataService
    {
    private SQLiteConnection dbConnection;

    public DataService(string dbName)
    {
        var dbPath = string.Format (@"{0}/{1}", Application.persistentDataPath, dbName);
        // ReadWrite with Create opens the file, creating it on first use.
        dbConnection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false);
        dbFileName = dbName;
    }

    public string dbFileName { get; protected set; }

    /// <summary>
    /// The connection is closed here, when the garbage collector finalizes this object, not by any
    /// other member of this class.
    /// </summary>
    ~DataService()
    {
        dbConnection.Close();
    }

    public void DropTable<T>()
    {
        dbConnection.DropTable<T>();
    }

    public void CreateTable<T>()
    {
        dbConnection.CreateTable<T>(CreateFlags.None);
    }

    public int Insert(object obj)
    {
        return dbConnection.Insert(obj);
    }

    public int InsertAll(System.Collections.IEnumerable objects)
    {
        return dbConnection.InsertAll(objects);
    }

    public IEnumerable<TestType> GetTestTableWhereBeginningWithF()
    {
        var table = dbConnection.Table<TestType>();
        var query = table.Where(x => x.Name.StartsWith("F"));

        return query;
    }

    public IEnumerable<HighScoreType> GetTopTimes(string aLevelName, int amount)
    {
        TableQuery<HighScoreType> tab = dbConnection.Table<HighScoreType>();
        // Rows with a ScoreTime of zero or below, such as points-only entries saved with -1, are
        // left out; ascending order puts the fastest time first, and Take caps the count at
        // amount.
        tab = tab.Where (x => x.LevelName.Equals (aLevelName));
        tab = tab.Where (y => y.ScoreTime > 0);
        tab = tab.OrderBy (score => score.ScoreTime);
        return tab.Take (amount);
    }

    public IEnumerable<HighScoreType> GetTopScores(string aLevelName, int amount)
    {
        TableQuery<HighScoreType> tab = dbConnection.Table<HighScoreType>();
        tab = tab.Where (x => x.LevelName.Equals (aLevelName));
        tab = tab.Where (y => y.ScorePoints > 0);
        tab = tab.OrderByDescending (score => score.ScorePoints);
        return tab.Take (amount);
    }

    public int GetLastAddedHighScoreId()
    {
        // The largest AutoIncrement Id is the newest row; the table must hold at least one row for
        // First to return one.
        return dbConnection.Table<HighScoreType>().OrderByDescending(x => x.Id).First().Id;
    }

    public HighScoreType GetLastAddedHighScoreByLevel(string levelName)
    {
        var table = dbConnection.Table<HighScoreType>();
        var query = table.Where(x => x.LevelName.Equals(levelName));

        // Returns null when the level has no scores instead of calling First on an empty query.
        if (query.Count() > 0)
        {
            return query.OrderByDescending(x => x.Id).First();
        }
        else
        {
            return null;
        }

    }

    public IEnumerable<HighScoreType> GetScoreById(int id)
    {
        return dbConnection.Table<HighScoreType>().Where(x => x.Id.Equals(id)).Take(1);
    }

    /// <summary>
    /// Walks the same filtered, time-ordered list as GetTopTimes and returns a 1-based rank, or -1
    /// if the id is absent or has no positive time; for times 30, 45, 50 the row with 45 sits at
    /// index 1 and ranks 2.
    /// </summary>
    public int GetScoreRankById(int id, string aLevelName)
    {
        TableQuery<HighScoreType> tab = dbConnection.Table<HighScoreType>();
        tab = tab.Where (x => x.LevelName.Equals (aLevelName));
        tab = tab.Where (y => y.ScoreTime > 0);
        tab = tab.OrderBy (score => score.ScoreTime);

        int i = 0;
        bool found = false;
        while (found == false && i < tab.Count())
        {
            HighScoreType curScore = tab.ElementAt(i);
            if (curScore.Id == id)
            {
                found = true;
                return i + 1;
            }
            i++;
        }
        return -1;
    }



    public int DeleteOldSectorsForLevel(string aLevelName)
    {
        // The ? placeholder is bound to aLevelName, and Execute returns the number of rows
        // removed.
        string query = @"DELETE FROM SectorSaveType 
WHERE levelName = ? 
;";
        return dbConnection.Execute(query, aLevelName);
    }

    public int SaveSector(SectorSaveType sec)
    {
        // Replaces any row sharing the same fakeKey, so saving a sector again overwrites its
        // earlier time.
        return dbConnection.InsertOrReplace(sec);
    }

    public IEnumerable<SectorSaveType> LoadSectorTimes(string aLevelName)
    {
        var table = dbConnection.Table<SectorSaveType>();
        var query = table.Where(x => x.levelName.Equals(aLevelName));

        return query;
    }

}
