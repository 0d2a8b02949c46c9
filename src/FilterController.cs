/*
 * Drives post effects on this camera and its child GunCamera each frame from player movement and
 * from flags other scripts set. These effects are a hexagon reveal at tutorial start-up, quake
 * shakes for bouncing, landing, obstacles, sway and the ending, speed blur, a portal fisheye,
 * pause blur and coloured bloom flashes. Checkpoints and power arches request the flashes. Callers
 * set public flags or call ActivateColorBloom and StartObstacleEffect, and Update acts on them.
 * Quake strength goes through static ChangeValue2 and ChangeValue3, so the last effect to write
 * them in a frame sets the shake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public class FilterController : MonoBehaviour {
	public enum VignetteColour {
		Blue,
		Red,
		Yellow
	}

	/// <summary>
	/// Static copy refreshed in Awake and every Update so the SetTouchingObstacle coroutine reads
	/// the current inspector value.
	/// </summary>
	public static float _obstacleDelayDuration = 0;
	[Tooltip("How long should the effect run after touching the obstacle? 0 of the effect to stop right after touching")]
	public float obstacleDelayDuration;
	private GameObject mainCamera;
	private GameObject gunCamera;
	private PlayerMovement playerMovement;
	private AudioSource musicSource;

	[Header("Start up")]
	public float startUpSpeedMultiplier = 5f;
	/// <summary>
	/// When true, music starts once the start-up radius reaches 0.8; set false when the music
	/// source already plays on awake.
	/// </summary>
	private bool startBgmAfterStartup = true;

	[Header("Bounce & Obstacle Filter")]
	public float bounceShakeDuration = 0.125f;
	public float xBounceItensity;
	public float yBounceItensity;
	public float xObstacleIntensity;
	public float yObstacleIntensity;
	public float xSwayIntensity;
	public float ySwayIntensity;
	public bool shakeOnLanding;

	[Header("Blur Filter")]
	public bool allowBlur = true;
	[Tooltip("Max blur intensity")]
	public float blurIntensity = 0.05f;
	[Tooltip("Flat speed blur increase. Will Always increase by this value. Value will be multiplied by Fade's Speed")]
	public float flatBlurValue = 0.005f;
	[Tooltip("Time it takes to fade in to blurry vision")]
	public float blurFadeInSpeed = 4f;
	[Tooltip("Time it takes to fade back to normal vision (no blur)")]
	public float blurFadeOutSpeed = 4f;
	[Tooltip("Should the blur activate to its Blur Intensity immediately? True = instant blur, false = gradual blur")]
	public bool fadeInBlur;

	[Header("Suction Filter")]
	[Tooltip("Maximum fish distortion value")]
	public float maxFishDistortion = 0.13f;
	[Tooltip("Fish Distortion Speed")]
	public float fishDistortSpeed = 5f;

	private CameraFilterPack_AAA_SuperHexagon superHexagon;
	private CameraFilterPack_FX_EarthQuake mainQuake;
	private CameraFilterPack_FX_EarthQuake gunQuake;
	private CameraFilterPack_Blur_Radial_Fast gunBlur;
	private CameraFilterPack_Distortion_FishEye mainFish;
	private CameraFilterPack_Distortion_FishEye gunFish;
	private CameraFilterPack_TV_VHS_Rewind mainRewind;
	private CameraFilterPack_TV_VHS_Rewind gunRewind;

	[HideInInspector]
	public Bloom bloom;
	private Blur gunPauseBlur;

	/// <summary>
	/// These flags track which stage of the red, yellow, blue all-powers sequence runs; the Reset
	/// flags let each later stage reseed intensity only once.
	/// </summary>
	private bool bloom1Rdy = true;
	private bool bloom2Reset;
	private bool bloom3Reset;
	private bool bloom2Rdy;
	private bool bloom3Rdy;
	private bool beenOnBouncy;
	private bool allowZap = true;

	[HideInInspector]
	public bool startUpComplete;
	[HideInInspector]
	public bool startUpStarted;
	[HideInInspector]
	public bool onPortalPull;
	[HideInInspector]
	public bool touchingObstacle;
	[HideInInspector]
	public bool onCheckPoint;

	[Header("Bloom Colour Filter")]
	[Tooltip("Activate this if you want 3 consecutive blooms for all power's arches.")]
	public bool threeAllPowerBloom;
	[Space(10)]
	public Color redPowerUpColor;
	public Color bluePowerUpColor;
	public Color yellowPowerUpColor;
	public Color greenCheckpointColor;
	public Color allPowersColor;
	public float checkpointIntensity = 1f;
	public float singlePowerIntensity = 1f;
	public float AllPowerIntensity = 1f;
	[Space(10)]
	public float checkpointDuration = 1.5f;
	public float singlePowerDuration = 1.5f;
	public float allPowerDuration = 1.5f;
	public float allPowerIntervalTime = 3.25f;
	[HideInInspector]
	public bool collidedAllPower;
	[HideInInspector]
	public bool inPowerUpArch;
	[HideInInspector]
	public string powerString = string.Empty;
	[HideInInspector]
	public bool activatedAllPower;

	/// <summary>
	/// Set by StartObstacleEffect and cleared with touchingObstacle once the obstacle delay
	/// elapses.
	/// </summary>
	public static GameObject wallBoxCollider;
	private bool isBounceShakeRunning;
	/// <summary>
	/// Limits the landing shake to one per landing; any airborne frame clears it.
	/// </summary>
	private bool bounceShakeOneTime;
	private Preferences preferencesManager;
	private bool endingSequenceActivated;

	[HideInInspector]
	public bool swayDownShake;

	private void Awake() {
		_obstacleDelayDuration = obstacleDelayDuration;
		onPortalPull = false;
		InitReferences();

		if (SceneManager.GetActiveScene().name == "Tutorial_Level_1") {
			GameObject music = GameObject.FindGameObjectWithTag ("Music");

			if (music != null) {
				musicSource = music.GetComponent<AudioSource> ();

				if (musicSource.playOnAwake) {
					startBgmAfterStartup = false;
				} else {
					startBgmAfterStartup = true;
				}
			}
		} else {
			musicSource = null;
		}
	}

	private void Start() {
		preferencesManager = Preferences.Instance;
		InitBlur();
	}

	private void InitReferences() {
		playerMovement = GetComponentInParent<PlayerMovement>();
		mainCamera = gameObject;
		// Requires a direct child named GunCamera; without it Find returns null and reading
		// gameObject throws.
		gunCamera = transform.Find("GunCamera").gameObject;

		superHexagon = GetComponent<CameraFilterPack_AAA_SuperHexagon>();
		mainQuake = mainCamera.GetComponent<CameraFilterPack_FX_EarthQuake>();
		gunQuake = gunCamera.GetComponent<CameraFilterPack_FX_EarthQuake>();
		gunBlur = gunCamera.GetComponent<CameraFilterPack_Blur_Radial_Fast>();
		mainFish = mainCamera.GetComponent<CameraFilterPack_Distortion_FishEye>();
		gunFish = gunCamera.GetComponent<CameraFilterPack_Distortion_FishEye>();
		mainRewind = mainCamera.GetComponent<CameraFilterPack_TV_VHS_Rewind>();
		gunRewind = gunCamera.GetComponent<CameraFilterPack_TV_VHS_Rewind>();
		gunPauseBlur = gunCamera.GetComponent<Blur>();
		// Bloom sits on the gun camera and is public so Checkpoint can set its intensity.
		bloom = gunCamera.GetComponent<Bloom>();
	}

	private void InitShakeValues() {
		mainQuake.Speed = 10;
		gunQuake.Speed = 10;
	}

	private void InitBlur() {
		if (preferencesManager != null) { 
			// Registration is undone in OnDestroy through ClearBlurController.
			preferencesManager.InitBlurController(this);
			preferencesManager.SetPlayerBlur();
        }
	}

	public void SetAllowBlur(bool value) {
		allowBlur = value;
	}

	private void Update() {
		_obstacleDelayDuration = obstacleDelayDuration;
		StartUpFilter();


		if (playerMovement.bouncing)
			beenOnBouncy = true;

		// BounceShake clears beenOnBouncy as soon as it starts, so one bounce followed by
		// grounding starts a single shake.
		if (beenOnBouncy && playerMovement.grounded)
			StartCoroutine(BounceShake());

		if (!playerMovement.grounded) {
			bounceShakeOneTime = false;
		}

		if (shakeOnLanding && playerMovement.grounded && !bounceShakeOneTime) {
			StartCoroutine (BounceShake ());
			bounceShakeOneTime = true;
		}

		ActivateBlur();
		PortalPull();

		// Runs after the bounce shake may have started, so sway or obstacle values written here
		// override the bounce intensities in the same frame.
		ShakeEffect();

		if (Pause.paused) {
			gunPauseBlur.enabled = true;
		} else {
			gunPauseBlur.enabled = false;
		}

		// Runs each frame until ActivateBloom finishes and clears onCheckPoint.
		if (onCheckPoint) {
			ActivateBloom(greenCheckpointColor, checkpointIntensity, checkpointDuration);
		}

		// The all-powers sequence takes precedence over a single power string. If a checkpoint
		// bloom is also pending, both run this frame and the later call's colour stays on the
		// bloom.
		if (collidedAllPower && !activatedAllPower) {
			if (threeAllPowerBloom) {
				Activate3Blooms();
			} else {
				ActivateBloom(allPowersColor, AllPowerIntensity, allPowerDuration);
			}
		} else {
			if (powerString == "Speedy") {
				ActivateBloom(bluePowerUpColor, singlePowerIntensity, singlePowerDuration);
			}
			if (powerString == "Sticky") {
				ActivateBloom(yellowPowerUpColor, singlePowerIntensity, singlePowerDuration);
			}
			if (powerString == "Bouncy") {
				ActivateBloom(redPowerUpColor, singlePowerIntensity, singlePowerDuration);
			}
		}
	}

	private void OnDestroy() {
		ShowHiddenStartupObjects();

		// In the tutorial, music that never started during start-up is started as this controller
		// goes away.
		if (musicSource != null && !musicSource.isPlaying && LevelManager.CurrentLevelName() == "Tutorial_Level_1")
			musicSource.Play();

		if (preferencesManager != null) { 
			preferencesManager.ClearBlurController();
		}
	}

	private void ShowHiddenStartupObjects() {
		HideDuringStartup[] objectsToBeHidden = FindObjectsOfType<HideDuringStartup>();

		for (int i = 0; i < objectsToBeHidden.Length; i++) {
			objectsToBeHidden[i].StartupEnd();
		}
	}

	/// <summary>
	/// While bloomIntensity lies between 0 and intensity, it drops by deltaTime times duration and
	/// false is returned. Otherwise, whether it fell below 0 or started above intensity, the bloom
	/// is disabled, onCheckPoint and powerString are cleared and true is returned. Example:
	/// intensity 1, duration 1.5 at 60 fps removes 0.025 per frame, so the flash ends after about
	/// 41 frames, roughly 0.7 s. A larger duration ends it sooner.
	/// </summary>
	bool ActivateBloom(Color bloomColor, float intensity, float duration) {
		bloom.bloomThresholdColor = bloomColor;
		bloom.enabled = true;


		if (bloom.bloomIntensity <= intensity && bloom.bloomIntensity >= 0) {
			bloom.bloomIntensity -= 1 * Time.deltaTime * duration;
			return false;
		}
		else {
			onCheckPoint = false;
			bloom.enabled = false;

			powerString = string.Empty;
			return true;
		}
	}

	/// <summary>
	/// Stages are checked in sequence within one call, so the yellow stage can start in the same
	/// frame the red one ends. Each stage fades at allPowerDuration times allPowerIntervalTime,
	/// 4.875 per second by default, which makes a flash from intensity 1 last about 0.2 s.
	/// </summary>
	private void Activate3Blooms() {
		if (bloom1Rdy)
			if (ActivateBloom(redPowerUpColor, AllPowerIntensity, allPowerDuration * allPowerIntervalTime)) {
				bloom1Rdy = false;
				bloom2Rdy = true;
				bloom3Rdy = false;
			}
		if (bloom2Rdy) {
			if (!bloom2Reset) {
				bloom.bloomIntensity = singlePowerIntensity;
				bloom2Reset = true;
			}
			if (ActivateBloom(yellowPowerUpColor, AllPowerIntensity, allPowerDuration * allPowerIntervalTime)) {
				bloom1Rdy = false;
				bloom2Rdy = false;
				bloom3Rdy = true;
			}
		}
		if (bloom3Rdy) {
			if (!bloom3Reset) {
				bloom.bloomIntensity = singlePowerIntensity;
				bloom3Reset = true;
			}
			if (ActivateBloom(bluePowerUpColor, AllPowerIntensity, allPowerDuration * allPowerIntervalTime)) {
				// Re-armed for the next all-powers arch.
				bloom1Rdy = true;
				bloom2Rdy = false;
				bloom3Rdy = false;
				bloom2Reset = false;
				bloom3Reset = false;
				// Clearing this ends the all-powers branch in Update and returns it to the single
				// power checks.
				collidedAllPower = false;
			}
		}
	}

	/// <summary>
	/// Maps the colour to the power name Update matches and reseeds intensity so a new fade starts.
	/// While activatedAllPower is true, only the intensity and inPowerUpArch change.
	/// </summary>
	public void ActivateColorBloom(VignetteColour color, bool allPowers = false) {

		string powerChecker = string.Empty;
		switch(color) {
		case VignetteColour.Blue:
			powerChecker = "Speedy";
			break;
		case VignetteColour.Red:
			powerChecker = "Bouncy";
			break;
		case VignetteColour.Yellow:
			powerChecker = "Sticky";
			break;
		}

		inPowerUpArch = true;
		bloom.bloomIntensity = singlePowerIntensity;
		if (!activatedAllPower) {
			collidedAllPower = allPowers;
			powerString = powerChecker;
		}
	}

	/// <summary>
	/// Reads Distortion and steps ChangeDistortion by 0.05 times deltaTime times fishDistortSpeed,
	/// 0.25 per second at the default of 5. Pulling lowers it while it is at or above
	/// maxFishDistortion. Otherwise it rises back to 0.5, where it is pinned and the effect is
	/// switched off.
	/// </summary>
	private void PortalPull() {
		if (onPortalPull) {
			if (mainFish.Distortion >= maxFishDistortion) {
				mainFish.enabled = true;
				mainFish.ChangeDistortion -= 0.05f * Time.deltaTime * fishDistortSpeed;
			}
			if (gunFish.Distortion >= maxFishDistortion) {
				gunFish.enabled = true;
				gunFish.ChangeDistortion -= 0.05f * Time.deltaTime * fishDistortSpeed;
			}
			}
			else {
				if (mainFish.Distortion <= 0.5f) {
				mainFish.enabled = true;
				mainFish.ChangeDistortion += 0.05f * Time.deltaTime * fishDistortSpeed;
				}
			if (mainFish.Distortion >= 0.5f) {
				mainFish.ChangeDistortion = 0.5f;
				mainFish.enabled = false;
			}
				if (gunFish.Distortion <= 0.5f) {
				gunFish.enabled = true;
				gunFish.ChangeDistortion += 0.05f * Time.deltaTime * fishDistortSpeed;
				}
			if (gunFish.Distortion >= 0.5f) {
				gunFish.ChangeDistortion = 0.5f;
				gunFish.enabled = false;
			}
		}
	}

	/// <summary>
	/// In the tutorial, ChangeRadius grows by 0.1 times deltaTime times startUpSpeedMultiplier, 0.5
	/// per second by default. Radius 0.8 marks start-up complete, starting music and revealing
	/// hidden objects, and radius 1.0 turns the hexagon off. Other scenes mark start-up complete at
	/// once.
	/// </summary>
	private void StartUpFilter() {
		if (SceneManager.GetActiveScene().name == "Tutorial_Level_1") {
			// Runs on after the start-up is complete until this start-up's hexagon has opened to 1.0.
			if (!startUpComplete || (startUpStarted && superHexagon.enabled)) {
				superHexagon.enabled = true;
				if (!startUpComplete && superHexagon.Radius >= 0.8) {

					if (startBgmAfterStartup && musicSource != null) {
						musicSource.Play();
					}

					startUpComplete = true;
					ShowHiddenStartupObjects();
				}
				if (superHexagon.Radius >= 1.0f) {
					superHexagon.enabled = false;
				}
				else {
					if (!startUpStarted) {
						// Objects are hidden only on the first start-up frame;
						// ShowHiddenStartupObjects reverses this at radius 0.8 or on destroy.
						HideStartupObjects();
					}
					superHexagon.ChangeRadius += 0.1f * Time.deltaTime * startUpSpeedMultiplier;
					startUpStarted = true;
				}
			}
		}
		else {
			startUpComplete = true;
			superHexagon.enabled = false;
		}
	}

	private void HideStartupObjects() {
		HideDuringStartup[] objectsToBeHidden = FindObjectsOfType<HideDuringStartup>(); 

		for (int i = 0; i < objectsToBeHidden.Length; i++) {
			objectsToBeHidden[i].StartupBegin();
		}
	}

	/// <summary>
	/// isBounceShakeRunning stops ObstacleRewind from switching the quake off before
	/// bounceShakeDuration has passed.
	/// </summary>
	private IEnumerator BounceShake() {
		isBounceShakeRunning = true;
		beenOnBouncy = false;
		mainQuake.enabled = true;
		gunQuake.enabled = true;
		CameraFilterPack_FX_EarthQuake.ChangeValue2 = xBounceItensity;
		CameraFilterPack_FX_EarthQuake.ChangeValue3 = yBounceItensity;
		yield return new WaitForSeconds(bounceShakeDuration);

		mainQuake.enabled = false;
		gunQuake.enabled = false;
		isBounceShakeRunning = false;
	}

	private IEnumerator SetTouchingObstacle() {
		yield return new WaitForSeconds(_obstacleDelayDuration);
		touchingObstacle = false;
		wallBoxCollider = null;
	}

	// For external scripts to use. Stop effect after touch
	public void StopObstacleEffect() {
		// Stopping by name and restarting makes the effect end _obstacleDelayDuration after the
		// latest call.
		StopCoroutine("SetTouchingObstacle");
		StartCoroutine("SetTouchingObstacle");
	}

	public void StartObstacleEffect(GameObject wall) {
		wallBoxCollider = wall;
		touchingObstacle = true;
		StartCoroutine("SetTouchingObstacle");
	}

	private void ShakeEffect() {
		if (endingSequenceActivated) {
			return;
		}

		if (swayDownShake && !playerMovement.onSticky) {
			mainQuake.enabled = true;
			gunQuake.enabled = true;
			CameraFilterPack_FX_EarthQuake.ChangeValue2 = xSwayIntensity;
			CameraFilterPack_FX_EarthQuake.ChangeValue3 = ySwayIntensity;
		} else {
			ObstacleRewind();
		}
		

		if (!touchingObstacle) {
			mainRewind.enabled = false;
			gunRewind.enabled = false;
		} else {
			ObstacleRewind();
		}
	}

	private void ObstacleRewind() {
		if (touchingObstacle) {
			mainRewind.enabled = true;
			gunRewind.enabled = true;
			mainQuake.enabled = true;
			gunQuake.enabled = true;
			CameraFilterPack_FX_EarthQuake.ChangeValue2 = xObstacleIntensity;
			CameraFilterPack_FX_EarthQuake.ChangeValue3 = yObstacleIntensity;
			// Limits the zap clip to once per 0.39 s while the obstacle contact lasts.
			if (allowZap) {
				allowZap = false;

				if (GameAudioManager.Instance != null) {
					GameAudioManager.Instance.PlayZapClip();
					StartCoroutine (DelayNextZap ());
				}
			}
		} else {
			mainRewind.enabled = false;
			gunRewind.enabled = false;
			// Leaves the quake on while a bounce shake is still timing out.
			if (!isBounceShakeRunning) {
				mainQuake.enabled = false;
				gunQuake.enabled = false;
			}
		}
	}

	private IEnumerator DelayNextZap() {
		yield return new WaitForSeconds(0.39f);
		allowZap = true;
	}

	/// <summary>
	/// Blur builds only while player particles emit and onSpeedy holds. With fadeInBlur false it
	/// jumps straight to blurIntensity. With it true it climbs by flatBlurValue times
	/// blurFadeInSpeed, 0.02 per second by default, reaching 0.05 in 2.5 s.
	/// </summary>
	private void ActivateBlur() {
		if (!allowBlur || endingSequenceActivated) {
			ResetFadeOutBlur();
			return;
		}

		if (playerMovement.particleEmission.enabled) {
			if (playerMovement.onSpeedy) {
				if (!fadeInBlur) {
					gunBlur.ChangeValue = blurIntensity;
					gunBlur.enabled = true;
				} else {
					gunBlur.enabled = true;
					gunBlur.ChangeValue += flatBlurValue * Time.deltaTime * blurFadeInSpeed;
					if (gunBlur.Intensity >= blurIntensity) {
						gunBlur.ChangeValue = blurIntensity;
					}
				}
			}
			else {
				ResetFadeOutBlur();
			}
		}
		else {
			ResetFadeOutBlur();
		}
	}

	/// <summary>
	/// Runs every frame the blur is not active. At defaults it removes 0.02 per second, so 0.05
	/// fades out in 2.5 s, then it clamps at 0 and disables the effect.
	/// </summary>
	private void ResetFadeOutBlur() {
		gunBlur.ChangeValue -= flatBlurValue * Time.deltaTime * blurFadeOutSpeed;
		if (gunBlur.ChangeValue <= 0) {
			gunBlur.ChangeValue = 0;
			gunBlur.enabled = false;
		}
	}

	public void ActivateEndingSequenceShake() {
		// This flag also stops ShakeEffect and blur growth, and this class does not clear it.
		endingSequenceActivated = true;
		SetCameraQuakeSpeed(0f);
		// Ramps quake speed from 0 to 100 over 5 s, holds for 0 s, then drops from 20 to 0 over
		// 0.5 s.
		StartCoroutine(EndingCameraShake(5f, 0.5f, 0f, 100f, 20f));
    }

	private IEnumerator EndingCameraShake(float shakeInDuration, float shakeOutDuration, float maxSpeedDuration, float maxSpeed, float shakeOutStartValue) {
		mainQuake.enabled = true;
		gunQuake.enabled = true;
		yield return LerpQuakeSpeed(maxSpeed, shakeInDuration);
		yield return new WaitForSeconds(maxSpeedDuration);
		yield return LerpQuakeSpeed(0f, shakeOutDuration, shakeOutStartValue);

		mainQuake.enabled = false;
		gunQuake.enabled = false;
    }

	/// <summary>
	/// Starts from startValue, not the current speed, and snaps to the target after the loop.
	/// Example: target 100 over 5 s gives speed 50 at t 2.5.
	/// </summary>
	private IEnumerator LerpQuakeSpeed(float targetSpeed, float duration, float startValue = 0f) {
		float t = 0;
		float startQuakeSpeed = startValue;
		float currentQuakeSpeed = startQuakeSpeed;
		mainQuake.Speed = startQuakeSpeed;
		gunQuake.Speed = startQuakeSpeed;
		while (t < duration) {
			currentQuakeSpeed = Mathf.Lerp(startQuakeSpeed, targetSpeed, t / duration);
			SetCameraQuakeSpeed(currentQuakeSpeed);
			t += Time.deltaTime;
			yield return null;
		}

		SetCameraQuakeSpeed(targetSpeed);
    }

	private void SetCameraQuakeSpeed(float speed) {
		mainQuake.Speed = speed;
		gunQuake.Speed = speed;
	}
}
