/*
 * Plays the credits clips through the shared clip player, then returns to the menu once they
 * finish or are skipped.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class Credits : PlayVideoClips
{
    // Use this for initialization
    protected override void Start () 
    {
        base.Start();
    }

    protected override void EndClipEvent() 
    {
        base.EndClipEvent();
        LoadingManager.instance.LoadMenu();
    }
}
