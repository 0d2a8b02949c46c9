/*
 * Builds the level select buttons and the popup they open. After a short delay it reads the
 * unlocked flags from the progress manager and renames each Level entry from LevelNames. It then
 * wires every button: an unlocked button gets a click listener that fills the shared popup (large
 * screenshot, title, best times and medal) and tells the play button which level to load. A locked
 * button keeps its visuals but has its Button component disabled. The unlocked flags hold the
 * story levels first, with the bonus levels following them.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButtonManager : MonoBehaviour
{
	/// <summary>
	/// Story level i reads unlocked flag i.
	/// </summary>
	public Level[] levels;
	/// <summary>
	/// Bonus level i reads unlocked flag i + levels.Length, so the flag array must hold at least
	/// levels.Length + bonusLevels.Length entries.
	/// </summary>
	public Level[] bonusLevels;
	[Space(20f)]
	public RawImage largeImageHolder;
	public TextMeshProUGUI popupTitle;
	public Texture levelNotUnlockedImage;
	public LevelNames nameDatabase;
	public LevelSelectPlayButton playButton;
	public Image playerMedalImage;
	/// <summary>
	/// timeManager comes from this GameObject in Awake; progressManager is set only in LateStart,
	/// so nothing may use it before then.
	/// </summary>
	BestTimeManager timeManager;
	PlayerProgressManager progressManager;

	[Header("Medal Images")]
	public Sprite devMedal;
	public Sprite goldMedal;
	public Sprite silverMedal;
	public Sprite bronzeMedal;
	public Sprite completeMedal;

	[Header("Medal Overlays")]
	public Sprite devMedalOverlay;
	public Sprite goldMedalOverlay;
	public Sprite silverMedalOverlay;
	public Sprite bronzeMedalOverlay;
	public Sprite completeMedalOverlay;

	bool[] unlockedLevels;

	void Awake()
	{
		timeManager = GetComponent<BestTimeManager>();
	}

	void Start()
	{
		// the delay is here to ensure that PlayerProgressManager has loaded all the level info.
		StartCoroutine(LateStart());
	}

	IEnumerator LateStart()
	{
		// Uses scaled time, so a timeScale of zero would stall the button setup.
		yield return new WaitForSeconds(0.1f);
		progressManager = PlayerProgressManager.Instance;
		// Renaming must come first: the names are later used for medal lookup, popup titles and
		// the level to load.
		UpdateButtonNames();
		AssignAllButtons();
	}

	void OnDestroy()
	{
		RemoveAllListenersFromButtons();
	}

	[ContextMenu("Update button names from database")]
	void UpdateButtonNames ()
	{
		// The bounds come from LevelNames and not from the arrays, so levels and bonusLevels must
		// each be at least as long as their name counts.
		for (int i = 0; i < LevelNames.GetStoryLevelCount(); i++) {
			levels[i].name = LevelNames.GetStoryLevelName(i);
		}
		for (int i = 0; i < LevelNames.GetBonusLevelCount(); i++) {
			bonusLevels[i].name = LevelNames.GetBonusLevelName(i);
		}
	}

	void AssignAllButtons()
	{
		unlockedLevels = progressManager.GetUnlockedLevels();

		// story levels
		for (int i = 0; i < levels.Length; i++)
		{
			Level level = levels[i];
			bool unlocked = unlockedLevels[i];
			AssignButton(level, unlocked);
		}

		// bonus levels
		for (int i = 0; i < bonusLevels.Length; i++)
		{
			Level level = bonusLevels[i];
			bool unlocked = unlockedLevels[i + levels.Length];
			AssignButton(level, unlocked);
		}
	}

	void AssignButton(Level level, bool unlocked)
	{
		string convertedLevelName = ConvertStringToTitle(level.name);

		if(unlocked)
		{
			// The lambda captures this level and its title; OnDestroy removes every listener, so
			// each setup pass adds exactly one.
			level.button.onClick.AddListener(
				() => OnClickBehaviour(level.largeScreenShot, level.name, level.button.gameObject, convertedLevelName)
			);
			// Medal overlays are added only to unlocked buttons.
			AssignMedalImage(level.button.GetComponent<LevelSelectButton>(), level.name);
		}
		else
		{
			// Only the Button component is disabled, so the locked button stays visible and still
			// gets its screenshot, title and lock below.
			level.button.enabled = false;
		}

		SetButtonVisuals(level, unlocked, convertedLevelName);
	}

	MedalAwarder.Medal GetBestMedal(string levelName)
	{
		return MedalAwarder.GetMedalOf(levelName);
	}

	Sprite GetBestMedalImage(MedalAwarder.Medal medal, bool getOverlay)
	{
		// This is the default for None or for any medal not matched below.
		Sprite image = getOverlay ? completeMedalOverlay : completeMedal;

		switch (medal)
		{
			case MedalAwarder.Medal.Bronze:
			{
				image = getOverlay ? bronzeMedalOverlay : bronzeMedal;
				break;
			}
			case MedalAwarder.Medal.Silver:
			{
				image = getOverlay ? silverMedalOverlay : silverMedal;
				break;
			}
			case MedalAwarder.Medal.Gold:
			{
				image = getOverlay ? goldMedalOverlay : goldMedal;
				break;
			}
			case MedalAwarder.Medal.Dev:
			{
				image = getOverlay ? devMedalOverlay : devMedal;
				break;
			}
		}

		return image;
	}

	void AssignMedalImage(LevelSelectButton button, string levelName)
	{
		MedalAwarder.Medal medal = GetBestMedal(levelName);

		// With no medal, ActivateMedal is never called and the button shows no overlay.
		if(medal != MedalAwarder.Medal.None)
		{
			Sprite image = GetBestMedalImage(medal, true);
			button.ActivateMedal(image);
		}
	}

	string ConvertStringToTitle(string levelName)
	{
		string title = levelName;
		// Split() with no arguments splits on whitespace. For example, "Level 1 The Start" gives
		// four words and the title "1 The Start", while "Level 3 Two" has only three words and is
		// returned unchanged.
		string[] words = levelName.Split();

		if(words[0] == "Level" && words.Length >= 4)
		{
			title = words[1] + " " + words[2] + " " + words[3];

			for (int i = 4; i < words.Length; i++)
			{
				title = title + " " + words[i];
			}
		}

		return title;
	}

	void SetButtonVisuals(Level level, bool unlocked, string convertedLevelName)
	{
		// The LevelSelectButton must sit on the same GameObject as the Button.
		LevelSelectButton button = level.button.GetComponent<LevelSelectButton>();
		button.SetScreenshot(level.smallScreenShot);
		button.SetTitle(convertedLevelName);
		button.EnableLock(!unlocked);
	}

	void EnableLockImage(Level level, bool enable)
	{
		level.button.transform.GetChild(2).gameObject.SetActive(enable);
	}

	void SetButtonScreenshot(Level level, Texture image)
	{
		level.button.transform.GetChild(0).GetComponent<RawImage>().texture = image;
	}

	void RemoveAllListenersFromButtons()
	{
		for (int i = 0; i < levels.Length; i++)
		{
			levels[i].button.onClick.RemoveAllListeners();
		}

		for (int i = 0; i < bonusLevels.Length; i++)
		{
			bonusLevels[i].button.onClick.RemoveAllListeners();
		}
	}

    /// <summary>
    /// Runs on each click of an unlocked button. It refreshes every part of the popup, so whatever
    /// the previous click showed is overwritten.
    /// </summary>
    void OnClickBehaviour (Texture largeScreenshot, string levelName, GameObject button, string convertedLevelName)
	{
		timeManager.UpdateTimesDisplay(levelName);
		largeImageHolder.texture = largeScreenshot;
		popupTitle.text = convertedLevelName;
		ActivateLevelSelectPopup(button);
		// Only this name decides what the play button loads.
		playButton.UpdateCurrentSelectedLevelName(levelName);
		// The full sprite is used here, and None falls back to the complete sprite, unlike the
		// button, which shows nothing.
		playerMedalImage.sprite = GetBestMedalImage(MedalAwarder.GetMedalOf(levelName), false);
		Debug.Log(levelName);
		// The click sound only plays once MenuAudioManager allows clicks.
		MenuAudioManager.Instance.PlayClickClip();
	}

	void ActivateLevelSelectPopup(GameObject button)
	{
		MenuScreenManager.Instance.ActivateLevelSelectPopup(button);
	}
}
