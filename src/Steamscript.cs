/*
 * Logs the Steam user's persona name at start, but only when SteamManager reports Steam
 * initialized.
 */
using UnityEngine;

public class SteamScript : MonoBehaviour {
	
	// Use this for initialization
	private void Start () {
        if (SteamManager.Initialized)
        {
            string Name = Steamworks.SteamFriends.GetPersonaName();
            Debug.Log("Your name is " + Name);
        }

	}
}
