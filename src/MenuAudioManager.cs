/*
 * Plays menu sounds through a pool of 20 audio sources from the base class. Flags decide which
 * clips play: clicks are muted for 0.1 s after Start, a controller select sound is skipped once
 * after each reset, and keyboard select only plays without controller input.
 */
using System.Collections;
using UnityEngine;

public class MenuAudioManager : AudioManagerBase
{
	public static MenuAudioManager Instance;

	public AudioClip menuBack;
	public AudioClip menuHover;
	public AudioClip menuSelect;
	public AudioClip menuClick;
	Preferences preferencesManager;

	bool allowControllerSelectSound;
	bool allowClickSound = false;
	bool allowBackSound = true;

	protected override void Awake()
	{
		CreateAudioSourcePool(20, true);
		Instance = this;
		allowControllerSelectSound = false;
	}

	void Start()
	{
		preferencesManager = Preferences.Instance;
		StartCoroutine(DelayedAllowClickSound());
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

	IEnumerator DelayedAllowClickSound()
	{
		// Realtime, so the delay passes even when timeScale is zero.
		yield return new WaitForSecondsRealtime(0.1f);
		allowClickSound = true;
	}

	public void EnableClickSound(bool enable)
	{
		allowClickSound = enable;
	}

	public void PreventNextSelectAudio()
	{
		allowControllerSelectSound = false;
	}

	public void PlaySubmitClip()
	{
		PlayAudio(menuSelect, .7f);
	}

	public void PlayBackClip()
	{
		if (allowBackSound)
		{
			allowBackSound = false;
			PlayAudio(menuBack, .7f);
			allowControllerSelectSound = false;
			allowBackSound = true;
		}
	}

	public void PlayKeyboardHoverClip()
	{
		PlayAudio(menuHover, .7f);
	}

	public void PlayKeyboardSelectClip()
	{
		// Preferences.Instance is read in Start, so calling this earlier would find
		// preferencesManager unset.
		if(!preferencesManager.controllerInput)
		{
			PlayAudio(menuSelect, .7f);
		}
	}

	public void PlayClickClip ()
	{
		if(allowClickSound)
		{
			PlayAudio(menuClick, .7f);
		}
	}

	public void PlayControllerSelectClip ()
	{
		// The first call after a reset only rearms the flag, so the selection move that follows a
		// back press or PreventNextSelectAudio is silent.
		if (!allowControllerSelectSound)
		{
			allowControllerSelectSound = true;
			return;
		}

		if (preferencesManager.controllerInput)
		{
			PlayAudio(menuHover, .7f);
		}
	}
}
