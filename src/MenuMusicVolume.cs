using UnityEngine;

public class MenuMusicVolume : MonoBehaviour
{
    void Start()
    {
        // Every object tagged "Music" gets the saved volume, with 0.5 as the default when nothing
        // is saved.
        GameObject[] musicObj = GameObject.FindGameObjectsWithTag("Music");
        foreach (GameObject music in musicObj)
        {
            music.GetComponent<AudioSource>().volume = Preferences.GetFloat(Preferences.Preference.MusicVolume, 0.5f);
        }
    }
}
