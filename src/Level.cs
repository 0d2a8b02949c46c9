using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the level select: the scene name, its button and its screenshots.
/// </summary>
[System.Serializable]
public class Level {
	public string name;
	public Button button;
	public Texture smallScreenShot;
	public Texture largeScreenShot;
}
