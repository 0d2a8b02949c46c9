/// <summary>
/// The button labels of one controller layout, shown by ControllerLayoutSelector.
/// </summary>
[System.Serializable]
public class ControllerLayout {
	public string blueShoot;
	public string redShoot;
	public string yellowShoot;
	public string respawn;
	public string jump;
}
