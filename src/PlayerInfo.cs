/*
 * Keeps the player's name in PlayerPrefs under PlayerName, with Player as the fallback, and shows
 * it on a Text as Player Name: followed by the name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour
{
    public bool AllowStart;

    Text txtNameObject;

    // Use this for initialization
    void Start()
    {
        Init();
        if (AllowStart)
        {
            DisplayPlayerName(gameObject);
        }
    }

    public void Init()
    {
        if (txtNameObject == null)
        {
            txtNameObject = GetComponent<Text>();
        }
    }

    public static string GetPlayerName()
    {
        return PlayerPrefs.GetString("PlayerName", "Player");
    }

    public static void SetPlayerName(string NewName)
	{
        // An empty name is ignored, so the stored name stays as it was.
        if (NewName.Length != 0)
        {
            PlayerPrefs.SetString("PlayerName", NewName);
        }
	}

    /// <summary>
    /// Reads the new name from the given object's Text, and does nothing if that object has none.
    /// </summary>
    public void SetPlayerName(GameObject TextName)
    {
        Text nameText = TextName.GetComponent<Text>();
        if (nameText != null)
        {
            SetPlayerName(nameText.text);
        }
    }

    public void DisplayPlayerName(GameObject ObjectToDisplay)
    {
        Text nameText = ObjectToDisplay.GetComponent<Text>();
        
        nameText.text = "Player Name: " + GetPlayerName();
    }

	public void ResetPlayerName()
	{
		// Writes Player, the same value GetPlayerName falls back to.
		SetPlayerName("Player");
	}
}
