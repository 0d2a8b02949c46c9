using SQLite4Unity3d;

/// <summary>
/// Row of the developer test table used by SQLTest.
/// </summary>
public class TestType {
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	public string Name { get; set; }

	public override string ToString() {
		return string.Format("{0}: {1}", Id, Name);
	}
}
