using UnityEngine;

/// <summary>
/// Test component that only triggers a player-name read at start.
/// </summary>
public class TestPlayerPrefs : MonoBehaviour {
    public TestPlayerPrefs()
    {
    }

	// Use this for initialization
	void Start () {
    PlayerInfo.GetPlayerName();
    }
}
