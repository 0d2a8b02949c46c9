using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Fixed pool of AudioSources on this object. When every source is busy, the requested sound is
/// dropped.
/// </summary>
public class AudioManagerBase : MonoBehaviour {
	public AudioMixerGroup mixerGroup;
	List<AudioSource> audioPool;

	protected virtual void Awake() {
		// Create an audio source pool of size 20?
		CreateAudioSourcePool(20);
	}

	/// <summary>
	/// mixerGroup must already be set when this runs, or the sources use the default output.
	/// ignoreListenerPause lets sources play while AudioListener.pause is set.
	/// </summary>
	protected void CreateAudioSourcePool(int number, bool ignoreListenerPause = false) {
		audioPool = new List<AudioSource>();
		for(int i = 0; i < number; i++) {
			// Create new audio source on this object..
			AudioSource newAudioSrc = gameObject.AddComponent<AudioSource>();
			if(mixerGroup != null) {
				newAudioSrc.outputAudioMixerGroup = mixerGroup;
			}
			newAudioSrc.ignoreListenerPause = ignoreListenerPause;
			newAudioSrc.playOnAwake = false;
			audioPool.Add(newAudioSrc);
		}
	}

	/// <summary>
	/// Returns the first source not playing, or null when all are busy.
	/// </summary>
	private AudioSource GetUnusedAudioSource() {
		AudioSource unusedSource = null;
		// Find first unused audio source..
		for(int i = 0; i < audioPool.Count; i++) {
			if(!audioPool[i].isPlaying) {
				unusedSource = audioPool[i];
				break;
			}
		}
		return unusedSource;
	}

	protected void PlayAudio(AudioClip clip, float volume) {
		AudioSource source = GetUnusedAudioSource();
		if (source != null) {
			source.clip = clip;
			source.loop = false;
			source.volume = volume;
			source.PlayOneShot(clip, 1f);
		}
	}

	/// <summary>
	/// PlayScheduled takes an absolute time on the audio DSP clock, so the delay is added to the clock's present time.
	/// </summary>
	protected void PlayDelayedAudio(AudioClip clip, float volume, float delay) {
		AudioSource source = GetUnusedAudioSource();
		if(source != null) {
			source.clip = clip;
			source.loop = false;
			source.volume = volume;
			source.PlayScheduled(UnityEngine.AudioSettings.dspTime + delay);
		}
	}
}
