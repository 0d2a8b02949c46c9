/*
 * Plays a flipbook animation on a UI Image from the sprites sliced out of a sheet in Resources. It
 * steps through the first Frames of them at FramesPerSecond, timed with real time so playback
 * continues while Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManuallyPlayVideo : MonoBehaviour
{
    public Texture2D SpriteSheet; // Spritesheet to use (don't need to save a reference to the sheet after the objects are extracted)
    int currentFrame;
    Sprite[] images;
    Image image;
    public int Frames;

    public int FramesPerSecond = 1;
    float TimeAtNextFrame;
    // Use this for initialization
    void Start()
    {
        // Sprites are found by the sheet's asset name under Resources/Textures/VideoSpriteSheets.
        images = Resources.LoadAll<Sprite>("Textures/VideoSpriteSheets/" + SpriteSheet.name);
  
        if (Frames == 0)
        {
            Debug.Log("No frames in ManuallyPlayVideo script");
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        currentFrame = 0;
        // A zero due time makes the first Update after enabling show frame 0 at once.
        TimeAtNextFrame = 0;
    }

    void OnDisable()
    {
        if (image != null)
        {
            // Returns the image to the first sprite when playback stops.
            image.sprite = images[0];
        }
    }

    void Update()
    {
        image = GetComponent<Image>();
        if (currentFrame >= Frames) 
		{
            currentFrame = 0;
        }
        if (TimeAtNextFrame <= Time.realtimeSinceStartup)
        {
            image.sprite = images[currentFrame++];
            // Example: at 4 frames per second the next frame is due 0.25 s later.
            TimeAtNextFrame = Time.realtimeSinceStartup + (1f / FramesPerSecond);

        }
    }
}
