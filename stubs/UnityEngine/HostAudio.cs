// The host's controls for the audio and video stand-ins: blank clips and mixer assets to hand to the game.
using UnityEngine.Audio;
using UnityEngine.Video;

namespace UnityEngine {
	public static partial class Host {
		/// <summary>A blank sound that lasts length seconds.</summary>
		public static AudioClip Clip(string name, float length) {
			return new AudioClip { name = name, length = length };
		}

		public static AudioMixer Mixer(string name) {
			return new AudioMixer { name = name };
		}

		public static AudioMixerGroup MixerGroup(string name) {
			return new AudioMixerGroup { name = name };
		}

		public static AudioMixerSnapshot Snapshot(AudioMixer mixer, string name) {
			return new AudioMixerSnapshot { name = name, mixer = mixer };
		}

		/// <summary>The snapshot last transitioned to on the mixer, or null.</summary>
		public static AudioMixerSnapshot CurrentSnapshot(AudioMixer mixer) {
			return mixer.current;
		}

		/// <summary>A blank video that lasts length seconds.</summary>
		public static VideoClip Video(string name, float length) {
			return new VideoClip { name = name, length = length };
		}
	}
}
