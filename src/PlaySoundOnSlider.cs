/*
 * Plays the attached AudioSource when an active slider calls PlaySound, then blocks further plays
 * for 0.05 seconds of real time, so dragging a slider gives short clicks rather than overlapping
 * sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaySoundOnSlider : MonoBehaviour {

    AudioSource source;

    bool allowPlay = true;

    void Awake () {
        source = GetComponent<AudioSource>();

        if (source == null) {
            Debug.LogError("Audio source has not been attached to " + gameObject);
        }
	}

    public void PlaySound(GameObject slider) {
        if (allowPlay && slider.activeInHierarchy) {
            allowPlay = false;
            // Lets the sound play even while the AudioListener is paused.
            source.ignoreListenerPause = true;
            source.Play();
            StartCoroutine(DelayedAllowPlay());
        }
    }

    public void DisableAllowSound() {
        allowPlay = false;
        StartCoroutine(DelayedAllowPlay());
    }

    IEnumerator DelayedAllowPlay() {
        yield return new WaitForSecondsRealtime(0.05f);
        allowPlay = true;
    }
	
}
