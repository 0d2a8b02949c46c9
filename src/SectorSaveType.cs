/*
 * Row type storing one split time per sector of a level, keyed by fakeKey.
 */
using SQLite4Unity3d;

public class SectorSaveType
{
    public SectorSaveType()
    {

    }

    [PrimaryKey]
    public string fakeKey { get; set; }

    public int sectorId { get; set; }
    public string levelName { get; set; }
    public float splitTime { get; set; }
}
