// Stand-in for the engine's audio: AudioSource, AudioClip, AudioListener, AudioSettings and the mixer types
// (UnityEngine.Audio). Nothing is heard: a source counts as playing until its clip's length has passed on the
// audio clock (unscaled frame time), and a mixer keeps the values set on it. The host makes the assets (Host).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
	/// <summary>A blank sound of a given length; only the host makes these (Host.Clip).</summary>
	public sealed class AudioClip : Object {
		internal float length;

		internal AudioClip() { }
	}

	public static class AudioSettings {
		/// <summary>The audio clock: seconds of frame time, not slowed by Time.timeScale.</summary>
		public static double dspTime { get { return Time.realtimeSinceStartup; } }
	}

	public sealed class AudioListener : Behaviour {
		static bool paused;
		static double pausedSince, pausedTotal;

		static AudioListener() {
			EngineHooks.WorldReset += () => {
				paused = false;
				pausedSince = 0;
				pausedTotal = 0;
			};
		}

		public static bool pause {
			get { return paused; }
			set {
				if (paused == value) return;
				paused = value;
				if (value) pausedSince = AudioSettings.dspTime;
				else pausedTotal += AudioSettings.dspTime - pausedSince;
			}
		}

		/// <summary>The clock of the sources the pause holds: it stands still while paused.</summary>
		internal static double PausableTime {
			get { return (paused ? pausedSince : AudioSettings.dspTime) - pausedTotal; }
		}
	}

	public sealed class AudioSource : Behaviour {
		[NonSerialized] bool playing;
		[NonSerialized] double endsAt;
		[NonSerialized] double oneShotsEndAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerPause { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		double Now {
			get { return ignoreListenerPause ? AudioSettings.dspTime : AudioListener.PausableTime; }
		}

		public bool isPlaying {
			get {
				double now = Now;
				return playing && (loop || now < endsAt) || now < oneShotsEndAt;
			}
		}

		public void Play() {
			PlayAt(Now);
		}

		/// <summary>Starts at the given time of AudioSettings.dspTime, or at once when that has passed.</summary>
		public void PlayScheduled(double time) {
			PlayAt(Now + Math.Max(0.0, time - AudioSettings.dspTime));
		}

		void PlayAt(double start) {
			if (!isActiveAndEnabled) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (clip == null) return;
			playing = true;
			endsAt = start + clip.length;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip == null || !isActiveAndEnabled) return;
			oneShotsEndAt = Math.Max(oneShotsEndAt, Now + clip.length);
		}

		public void Stop() {
			playing = false;
			oneShotsEndAt = 0;
		}

		internal override void EngineEnabledChanged(bool enabled) {
			if (!enabled) Stop();
			else if (playOnAwake && clip != null) Play();
		}
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		internal readonly Dictionary<string, float> values = new Dictionary<string, float>();
		internal AudioMixerSnapshot current;

		internal AudioMixer() { }

		public bool SetFloat(string name, float value) {
			values[name] = value;
			return true;
		}

		/// <summary>The value last set under that name; false when none was.</summary>
		public bool GetFloat(string name, out float value) {
			return values.TryGetValue(name, out value);
		}
	}

	public class AudioMixerGroup : Object {
		internal AudioMixerGroup() { }
	}

	public class AudioMixerSnapshot : Object {
		internal AudioMixer mixer;

		internal AudioMixerSnapshot() { }

		/// <summary>Makes this the mixer's current snapshot at once.</summary>
		public void TransitionTo(float timeToReach) {
			mixer.current = this;
		}
	}
}
