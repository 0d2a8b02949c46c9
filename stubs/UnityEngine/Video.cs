// Stand-in for the engine's UnityEngine.Video: VideoClip and VideoPlayer. Nothing is shown: a player
// counts as playing until its clip's length has passed on the audio clock (AudioSettings.dspTime).
using System;

namespace UnityEngine.Video {
	/// <summary>A blank video of a given length; only the host makes these (Host.Video).</summary>
	public sealed class VideoClip : Object {
		internal float length;

		internal VideoClip() { }
	}

	public sealed class VideoPlayer : Behaviour {
		VideoClip videoClip;
		[NonSerialized] bool prepared;
		[NonSerialized] bool playing;
		[NonSerialized] double startedAt;
		[NonSerialized] double position;

		public VideoClip clip {
			get { return videoClip; }
			set {
				if (videoClip == value) return;
				Stop();
				videoClip = value;
			}
		}

		public bool waitForFirstFrame { get; set; } = true;

		public bool isPrepared {
			get { return prepared; }
		}

		public bool isPlaying {
			get { return playing && AudioSettings.dspTime - startedAt < videoClip.length; }
		}

		/// <summary>Ready at once when there is a clip.</summary>
		public void Prepare() {
			prepared = videoClip != null;
		}

		public void Play() {
			if (videoClip == null || isPlaying) return;
			if (playing) position = 0;
			prepared = true;
			playing = true;
			startedAt = AudioSettings.dspTime - position;
		}

		public void Pause() {
			if (!playing) return;
			position = AudioSettings.dspTime - startedAt;
			playing = false;
		}

		public void Stop() {
			playing = false;
			prepared = false;
			position = 0;
		}

		internal override void EngineEnabledChanged(bool enabled) {
			if (!enabled) Stop();
		}
	}
}
