using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Fade : MonoBehaviour {
	//general variables 
	public float shortFadeTime = 0.5f;
	/// <summary>
	/// Fade durations in seconds; NewFade turns these into a speed of 1/time.
	/// </summary>
	public float longFadeTime = 0.75f;

    //alpha variable for the fade
    public float alpha = 1.0f;

	//changing alpha to change the fade
	public int fadeDirection = -1;
	/// <summary>
	/// Alpha units per second; overwritten by FadeNextFrame on each new fade.
	/// </summary>
	public float fadeSpeed = 1.333f;

    public Texture2D BlackFadeTexture;
    public Texture2D WhiteFadeTexture;

    public GameObject RawImageObject;
    RawImage fadeRawImage;

    private bool NextFadeWhite;

    /// <summary>
    /// One instance is kept across scene loads.
    /// </summary>
    public static Fade instance { get; protected set; }
	
	void Awake()
	{
        if (instance == null)
        {
            instance = this;   // In first scene, make us the singleton.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);    // On reload, singleton already set, so destroy duplicate.
        }

        // Duplicates subscribe here too, but they are destroyed and unsubscribe again in
        // OnDestroy.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;

        // RawImageObject must have a RawImage, or FixedUpdate will fail.
        fadeRawImage = RawImageObject.GetComponent<RawImage>();
	}

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }

        // Unsubscribe
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void Start()
    {
        // Fades out at start and after every scene load, so each scene is revealed from full
        // alpha.
        LongFadeTextureOut();
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        LongFadeTextureOut();
    }

    void FixedUpdate()
    {
        // Set the alpha by fading up or down (direction) multiplied by the speed (and time.deltatime since its in FixedUpdate - this makes sure its in real time not frame time)
        alpha += fadeDirection * fadeSpeed * Time.deltaTime;
        // Keeps alpha between 0 and 1 so a finished fade stays put.
        alpha = Mathf.Clamp01(alpha);

		// Colour channels clamp at 1, so these values show the texture at full brightness; only
		// alpha changes.
		Color newColour = new Color (255.0f, 255.0f, 255.0f, alpha);
		fadeRawImage.color = newColour;
    }

	float NewFade (int direction, float time){
        // The texture is only picked on fade-in; the white choice applies once and then falls back
        // to black.
        if (direction > 0)
        {
            if (NextFadeWhite)
            {
                fadeRawImage.texture = WhiteFadeTexture;
                NextFadeWhite = false;
            }
            else
            {
                fadeRawImage.texture = BlackFadeTexture;
            }
        }
        // The direction and speed change a frame later, so the returned wait adds one fixed step,
        // e.g. 0.75 + 0.02 = 0.77 s.
        StartCoroutine(FadeNextFrame(direction, time));
        return time + Time.fixedDeltaTime;
	}

    IEnumerator FadeNextFrame(int direction, float time)
    {
        yield return null;
        fadeDirection = direction;
        // Speed makes a full 0 to 1 fade last time seconds, e.g. 0.5 s means speed 2.
        fadeSpeed = 1.0f / time;
    }

    public float LongFadeTextureIn ()
	{
		return NewFade(1, longFadeTime); //go up over a long time
	}

	public float LongFadeTextureOut ()
	{
        return NewFade(-1, longFadeTime); //go down over a long time
    }

	public float ShortFadeTextureIn ()
	{
		return NewFade(1, shortFadeTime); //go up over a short time
	}

	public float ShortFadeTextureOut ()
	{
		return NewFade(-1, shortFadeTime); //go down over a short time
    }

    public void SetFadeWhite (bool Whiteness = false)
    {
        NextFadeWhite = Whiteness;
    }

    IEnumerator FadeOutThenSetBlack ()
    {
        yield return new WaitForSeconds(LongFadeTextureOut());
        SetFadeWhite();

    }
}
