/*
 * Plays a list of video clips in order into a render texture shown on a UI image, then calls an
 * overridable end hook that subclasses extend to load the next scene. Start launches a coroutine
 * that prepares each clip, waits a bounded time for it, plays it, and waits until it stops or the
 * skip flag set from Update is raised. With no clips, the image is blacked out and the hook runs
 * once the loading manager is idle. Losing focus pauses the player, and the pause flag keeps the
 * wait loop from treating a paused clip as finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using InControl;

public class PlayVideoClips : MonoBehaviour 
{
    public VideoClip[] clips;
    public RenderTexture renderTexture;

    public VideoPlayer videoPlayer;
    public RawImage image;

    bool pause;
    bool skipCurrent;

    void Awake()
    {
	    Cursor.visible = false;
	    Cursor.lockState = CursorLockMode.Locked;
    }

    // Use this for initialization
    protected virtual void Start () 
    {
        if(clips.Length > 0) 
        {
            PlayClips();
        }
        else 
        {
            image.color = Color.black;
            // Even with nothing to play, the end hook still runs, but only after any load in
            // progress has finished.
            StartCoroutine(DelayedEndClipEvent());
        }
    }

    void PlayClips() 
    {
        QualitySettings.vSyncCount = 0; //depending on your needs
        Application.targetFrameRate = -1;

        // Releasing the texture drops the previous contents so no stale frame shows before the
        // first clip frame arrives.
        renderTexture.Release();
        image.texture = renderTexture;
        videoPlayer.waitForFirstFrame = true;

        StartCoroutine(PlayMovieTilFinished());
    }

    void OnApplicationFocus(bool focus)
    {
        pause = !focus;

        if (pause && videoPlayer.isPlaying)
        {
            videoPlayer.Pause();
        }
        else if (!pause && !videoPlayer.isPlaying)
        {
            videoPlayer.Play();
        }
    }

    IEnumerator DelayedEndClipEvent()
    {
        while (LoadingManager.instance.isLoading)
            yield return null;

        EndClipEvent();
    }

    IEnumerator PlayMovieTilFinished() 
    {
        int currentClip = 0;

        while(currentClip < clips.Length) 
        {
            // Reset for each clip, so one skip press ends only the current clip.
            skipCurrent = false;
                
            videoPlayer.clip = clips[currentClip]; 
            videoPlayer.Prepare();
            float currentWaitTime = 0;
            float maxWaitTime = 5;
            // Playback starts after five seconds of frame time even if the clip is still not
            // prepared.
            while(!videoPlayer.isPrepared && currentWaitTime < maxWaitTime) 
            {
                currentWaitTime += Time.deltaTime;
                yield return null;
            }
            videoPlayer.Play();
            // A paused player reports isPlaying as false, so the pause check keeps the loop from
            // moving on to the next clip.
            while((videoPlayer.isPlaying || pause) && !skipCurrent)
            {
                yield return null;
            }
            if(skipCurrent) 
            {
                videoPlayer.Stop();
            }
            currentClip++;
            yield return null;
        }

        EndClipEvent();
    }

    void SkipCheck() 
    {
        // The Escape key, the active device's Action2 button or its command button each count, on
        // release.
        if (Input.GetKeyUp(KeyCode.Escape) || InputManager.ActiveDevice.Action2.WasReleased || InputManager.ActiveDevice.CommandWasReleased) 
        {
            skipCurrent = true;
        }
    }


    protected virtual void EndClipEvent() 
    {
        // Restores the vSync setting that PlayClips turned off; overrides call this before loading
        // their next scene.
        QualitySettings.vSyncCount = 1; //depending on your needs
    }

    void Update()
    {        
        SkipCheck();
    }
}
