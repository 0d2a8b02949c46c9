/*
 * Exercises the database layer by hand and writes the results to the Unity log. Start runs
 * PrintMedalLevelNames, which logs each level key in MedalAwarder's medal-time dictionary.
 * TestTypeTest rebuilds a TestType table through DataService, inserts four rows, logs a query
 * result and drops the table. SectorDeleteTest saves and deletes sector times under the level name
 * "SQLTEST" through SQLInterface and checks the row counts after each step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SQLTest : MonoBehaviour
{
    private DataService _dataService;

    public SQLTest()
    {
    }

    // Use this for initialization
    private void Start () {
        PrintMedalLevelNames();
    }

    private void TestTypeTest()
    {
        _dataService = new DataService("WreckedAngle.db");
        // Dropping before creating gives each run an empty table, so rows from earlier runs do not
        // show up in the logged results.
        _dataService.DropTable<TestType>();
        _dataService.CreateTable<TestType>();

        TestType row = new TestType
        {
            Name = "pants"
        };

        _dataService.Insert(row);

        _dataService.InsertAll(new[]{
            new TestType{
                Name = "Fred"
            },
            new TestType{
                Name = "George"
            },
            new TestType{
                Name = "France"
            },
        });

        IEnumerable<TestType> tableWhereBeginningWithF = _dataService.GetTestTableWhereBeginningWithF();
        foreach (TestType type in tableWhereBeginningWithF)
        {
            Debug.Log(type.ToString());
        }
        _dataService.DropTable<TestType>();

        Debug.Log("Persistent data path: " + Application.persistentDataPath);
    }

    private void SectorDeleteTest()
    {
        Debug.Log("SQLTest.cs - Creating 3 sector times.");
        SQLInterface.SaveSingleSector(1, "SQLTEST", 3.06f);
        SQLInterface.SaveSingleSector(2, "SQLTEST", 5.12f);
        SQLInterface.SaveSingleSector(3, "SQLTEST", 9.75f);
        IEnumerable<SectorSaveType> Sectors = SQLInterface.LoadSectorTimes("SQLTEST");
        // The expected count of 3 holds only if no "SQLTEST" sector rows existed before this test,
        // since nothing deletes them first.
        if (Sectors.Count() == 3)
        {
            Debug.Log("SQLTest.cs - 3 sector times recorded correctly.");
        }
        else
        {
            Debug.LogError("SQLTest.cs - " + Sectors.Count() + " sector times recorded correctly. Expected 3.");
        }
        
        Debug.Log("SQLTest.cs - Deleting 3 sector times.");
        SQLInterface.DeleteOldSectorsForLevel("SQLTEST");

        Debug.Log("SQLTest.cs - Creating 2 sector times.");
        // Saving only sectors 1 and 3 after the delete means a count above 2 would show that old
        // rows survived DeleteOldSectorsForLevel.
        SQLInterface.SaveSingleSector(1, "SQLTEST", 3.01f);
        SQLInterface.SaveSingleSector(3, "SQLTEST", 8.22f);
        Sectors = SQLInterface.LoadSectorTimes("SQLTEST");
        if (Sectors.Count() == 2)
        {
            Debug.Log("SQLTest.cs - 2 sector times recorded correctly.");
        }
        else
        {
            Debug.LogError("SQLTest.cs - " + Sectors.Count() + " sector times recorded correctly. Expected 2.");
        }

        Debug.Log("SQLTest.cs - Cleaning up.");
        // The final delete removes the test rows so they do not stay in the saved sector data.
        SQLInterface.DeleteOldSectorsForLevel("SQLTEST");
    }

    private void PrintMedalLevelNames()
    {
        Debug.Log("Getting medal times");
        Dictionary<string, MedalTimeEnum> medalTimes = MedalAwarder.GetMedalTimesDictionary();
        Debug.Log("Printing all levels through medal times");
        foreach (KeyValuePair<string, MedalTimeEnum> item in medalTimes)
        {
            Debug.Log(item.Key);
        }
    }
}
