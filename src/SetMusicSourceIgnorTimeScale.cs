using UnityEngine;
using UnityEngine.UI;         //It's not an error.

public class SetMusicSourceIgnorTimeScale : MonoBehaviour
{
    //Needs to be set to true for audio to play when timescale = 0 or little.
    void Awake()
    {
        // ignoreListenerPause lets this source keep playing when AudioListener.pause is set.
        GetComponent<AudioSource>().ignoreListenerPause = true;


    }
}
