/*
 * Plays the intro clips, then loads the story level at index 0 of the story level names once
 * playback finishes or is skipped.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class IntroSequence : PlayVideoClips {

    // Use this for initialization
    protected override void Start () 
    {
        base.Start();
    }

    protected override void EndClipEvent() 
    {
        base.EndClipEvent();
        LoadingManager.instance.LoadLevel(LevelNames.GetStoryLevelName(0));            
    }
}
