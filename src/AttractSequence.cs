/*
 * Plays an attract video after a stretch without input on the main menu, then fades back to the
 * menu when input arrives or the clip ends. Update tracks idle time and starts PlayMovie or
 * StopMovie as coroutines, which share the Playing flag. Both coroutines fade rawImage and
 * movieRawImage together through FadeMovie and swap the menu music for the video's own
 * AudioSource. Pressing F12 turns the sequence off and saves that choice in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class AttractSequence : MonoBehaviour
{
    [Tooltip("How long to wait after receiving no input to activate the attract video.")]
    public float WaitTime = 30;
    
    /// <summary>
    /// Seconds of unbroken idle time, serialized so it can be watched in the Inspector; input and
    /// StopMovie reset it to zero.
    /// </summary>
    [SerializeField] private float TimeSinceLastInput;
    private VideoPlayer videoPlayer;
    private bool Playing;
    private Coroutine PlayCoroutine;

    public GameObject MenuAudioObject;
    private AudioSource MenuAudioSource;

    public RawImage rawImage;
    public RawImage movieRawImage;
    /// <summary>
    /// Static, so an opt-out made by one instance carries over to later instances in the same
    /// session; it is read only when PlayerPrefs has no DisableAttract key.
    /// </summary>
    private static bool DisableAttract = false;
    public RenderTexture movieTexture;

    private GameObject mainMenu;
    
    private void Start()
    {
        videoPlayer = GetComponent<VideoPlayer>();

        if (videoPlayer == null)
        {
            Debug.LogWarning("AttractSequence.cs - Video player is null. Aborting.");
            gameObject.SetActive(false);
        }
        else if (videoPlayer.clip == null)
        {
            Debug.LogWarning("AttractSequence.cs - Video clip is null. Aborting.");
            gameObject.SetActive(false);
        }

        if (PlayerPrefs.HasKey("DisableAttract"))
        {
            // A saved value of 1 turns the sequence off, and any other saved value leaves it
            // running.
            if (PlayerPrefs.GetInt("DisableAttract") == 1)
            {
                DisableAttract = true;
                gameObject.SetActive(false);
            }
        }
        else if (DisableAttract)
        {
            gameObject.SetActive(false);
        }

        MenuAudioSource = MenuAudioObject.GetComponent<AudioSource>();

        // If the main menu cannot be found, mainMenu stays null and idle time then builds up on
        // every screen.
        MenuCanvasSelector canvasSelector = FindObjectOfType<MenuCanvasSelector>();
        if (canvasSelector != null)
        {
            MenuChanger menuChanger = canvasSelector.GetCurrentCanvas().GetComponentInChildren<MenuChanger>();
            if (menuChanger != null)
            {
                mainMenu = menuChanger.mainMenu;
            }
            else
            {
                Debug.LogWarning("AttractSequence.cs - menuChanger not found!");
            }
        }
        else
        {
            Debug.LogWarning("AttractSequence.cs - menuCanvasSelector not found!");
        }
    }

    private void Update()
    {
        if (AnyInput())
        {
            TimeSinceLastInput = 0;
            if (PlayCoroutine != null)
            {
                StopCoroutine(PlayCoroutine);
            }
            if (Playing)
            {
                StartCoroutine(StopMovie());
            }
        }
        else if ((mainMenu != null && mainMenu.activeSelf) || mainMenu == null)
        {
            // Idle time only grows while the main menu is active, or all the time when no main
            // menu was found.
            TimeSinceLastInput += Time.deltaTime;
        }

        // PlayMovie sets Playing before its first yield, so this starts one coroutine rather than
        // one each frame.
        if (!Playing && TimeSinceLastInput >= WaitTime)
        {
            PlayCoroutine = StartCoroutine(PlayMovie());
        }

        // Stops any running movie and saves the opt-out; disabling the component ends further
        // Update calls.
        if (Input.GetKeyDown(KeyCode.F12))
        {
            StartCoroutine(StopMovie());
            DisableAttract = true;
            enabled = false;
            PlayerPrefs.SetInt("DisableAttract", 1);
        }
    }

    /// <summary>
    /// Returns true if any key is pressed or the mouse, horizontal or
    /// vertical axes are non-zero.
    /// </summary>
    /// <returns>True if there is input, false otherwise.</returns>
    bool AnyInput()
    {
        return Input.anyKey ||
                Input.GetAxis("Mouse X") != 0 ||
                Input.GetAxis("Mouse Y") != 0 ||
                Input.GetAxis("Horizontal") != 0 ||
                Input.GetAxis("Vertical") != 0;
    }

    IEnumerator PlayMovie()
    {
        movieTexture.DiscardContents();
        Playing = true;
        videoPlayer.Play();
        GetComponent<AudioSource>().mute = false;
        yield return FadeMovie(1);
        movieRawImage.texture = movieTexture;

        if (!(MenuAudioSource == null))
        {
            MenuAudioSource.Stop();
        }

        // Polling starts one second in; after that the coroutine yields each frame until the
        // player stops, then fades out through StopMovie.
        yield return new WaitForSeconds(1);

        while (videoPlayer.isPlaying)
        {
            yield return null;
        }

        yield return StopMovie();
    }

    IEnumerator StopMovie()
    {
        // Resetting the timer means a clip that finishes on its own waits another full WaitTime
        // before it plays again.
        TimeSinceLastInput = 0;
        Playing = false;
        GetComponent<AudioSource>().mute = true;
        yield return FadeMovie(-1);
        videoPlayer.Stop();
        movieRawImage.texture = rawImage.texture;
        if (!(MenuAudioSource == null) && !MenuAudioSource.isPlaying)
        {
            MenuAudioSource.Play();
        }
    }

    IEnumerator FadeMovie(int direction)
    {
        // Alpha moves 0.1 per fixed update, so a full fade takes about ten steps. Starting from
        // 0.95, for example, 0.95 + 0.1 = 1.05 clamps to 1, which ends the loop; clamping makes
        // the exact end values reachable.
        float alphaStep = direction * 0.1f;
        bool exit = false;
        while (!exit)
        {
            // Both images take the alpha read from rawImage, so they fade in step.
            float NewAlpha = rawImage.color.a + alphaStep;
            NewAlpha = Mathf.Clamp01(NewAlpha);
            rawImage.color = new Color(255, 255, 255, NewAlpha);
            movieRawImage.color = new Color(255, 255, 255, NewAlpha);

            if (direction > 0 && NewAlpha == 1)
            {
                exit = true;
            }
            else if (direction < 0 && NewAlpha == 0)
            {
                exit = true;
            }
            yield return new WaitForFixedUpdate();
        }
    }
}
