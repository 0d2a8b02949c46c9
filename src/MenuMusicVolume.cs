using UnityEngine;

public class MenuMusicVolume : MonoBehaviour
{
    void Start()
    {
        // Every object tagged "Music" gets the gain of the saved mixer level in dB (0 dB gives 1),
        // with 0.5 as the default when nothing is saved.
        float volume = PlayerPrefs.HasKey(Preferences.Preference.MusicVolume.ToString())
            ? Mathf.Pow(10f, Preferences.GetFloat(Preferences.Preference.MusicVolume) / 20f) : 0.5f;
        GameObject[] musicObj = GameObject.FindGameObjectsWithTag("Music");
        foreach (GameObject music in musicObj)
        {
            music.GetComponent<AudioSource>().volume = volume;
        }
    }
}
