/*
 * Row type for the high score table, with an auto-incremented Id and either a time or a points
 * value.
 */
using SQLite4Unity3d;
using UnityEngine;

public class HighScoreType
{
    public HighScoreType()
    {

    }

    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string PlayerName { get; set; }
    public string LevelName { get; set; }
    public float ScoreTime { get; set; }
    public float ScorePoints { get; set; }
    public string RandomSeed { get; set; }

    public override string ToString()
    {
        string t;
        // A negative value, as stored for an unrecorded measurement, prints as ---.
        if (ScoreTime < 0)
        {
            t = "---";
        }
        else
        {
            t = ScoreTime.ToString();
        }
        string s;
        if (ScorePoints < 0)
        {
            s = "---";
        }
        else
        {
            s = ScorePoints.ToString();
        }
        return string.Format("{0}: Level: {1}, Time: {2}, Score: {3}", Id, LevelName, t, s);
    }
}
