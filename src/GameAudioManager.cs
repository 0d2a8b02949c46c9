using UnityEngine;

/// <summary>
/// Plays the level's sound effects from the AudioManagerBase pool. Blue is the speedy power, red
/// bouncy and yellow sticky.
/// </summary>
public class GameAudioManager : AudioManagerBase {
	public static GameAudioManager Instance;

	public AudioClip jump;
	public AudioClip bouncy;
	public AudioClip sticky;
	public AudioClip speedy;
	public AudioClip blueShoot;
	public AudioClip redShoot;
	public AudioClip yellowShoot;
	public AudioClip blueChange;
	public AudioClip redChange;
	public AudioClip yellowChange;
	public AudioClip superBlue;
	public AudioClip superRed;
	public AudioClip superYellow;
	public AudioClip checkpoint;
	public AudioClip zap;
	public AudioClip obstacleDeath;
	public AudioClip endPortal;
	public AudioClip switchClip;

	/// <summary>
	/// The sticky loop has its own source, outside the pool, so StopStickyAudioLooping stops only
	/// that loop.
	/// </summary>
	AudioSource stickySource;
	bool allowSpeedAudio = true;

	protected override void Awake() {
		base.Awake();
		Instance = this;
		stickySource = gameObject.AddComponent<AudioSource>();
		stickySource.outputAudioMixerGroup = mixerGroup;
		stickySource.playOnAwake = false;
		stickySource.loop = true;
		stickySource.volume = .7f;
	}

	public void PlayJumpAudio() {
		PlayAudio(jump, .7f);
	}

	public void PlayBouncyAudio() {
		PlayAudio(bouncy, .7f);
	}

	public void PlayStickyAudio() {
		stickySource.clip = sticky;
		stickySource.Play();
	}

	public void StopStickyAudioLooping() {
		stickySource.Stop();
	}

	/// <summary>
	/// Called on every contact frame with a speedy platform: plays once, then stays silent until
	/// EnableSpeedAudio(true) re-arms it.
	/// </summary>
	public void PlaySpeedyAudio() {
		if (allowSpeedAudio) {
			allowSpeedAudio = false;
			PlayAudio(speedy, .7f);
		}
	}

	public void EnableSpeedAudio(bool enable) {
		allowSpeedAudio = enable;
	}

	public void PlayBlueShootAudio() {
		PlayAudio(blueShoot, .7f);
	}

	public void PlayRedShootAudio() {
		PlayAudio(redShoot, .7f);
	}

	public void PlayYellowShootAudio() {
		PlayAudio(yellowShoot, .7f);
	}

	public void PlayBlueChangeAudio() {
		PlayAudio(blueChange, .7f);
	}

	public void PlayRedChangeAudio() {
		PlayAudio(redChange, .7f);
	}

	public void PlayYellowChangeAudio() {
		PlayAudio(yellowChange, .7f);
	}

	public void PlaySuperBlueAudio() {
		PlayAudio(superBlue, .7f);
	}

	public void PlaySuperRedAudio() {
		PlayAudio(superRed, .7f);
	}

	public void PlaySuperYellowAudio() {
		PlayAudio(superYellow, .7f);
	}

	public void PlayCheckpointClip() {
		PlayAudio(checkpoint, .7f);
	}

	public void PlayZapClip() {
		PlayAudio(zap, .7f);
	}

	public void PlayObstacleDeathClip() {
		PlayAudio(obstacleDeath, .7f);
	}

	public void PlayEndPortalClip() {
		PlayAudio(endPortal, .7f);
	}

	public void PlaySwitchAudio() {
		PlayAudio(switchClip, .7f);
	}
}
