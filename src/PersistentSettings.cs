using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Keeps one instance across scenes and loads the anti-aliasing choice from PlayerPrefs.
/// </summary>
public class PersistentSettings : MonoBehaviour 
{
	// Static singleton
	public static PersistentSettings instance { get; private set; }

	[SerializeField] PostProcessingProfile PPWithAntiAliasing;
	[SerializeField] PostProcessingProfile PPWithoutAntiAliasing;

	public bool AntiAliasingOn { get; private set; }

	void Start()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}

		// Each scene's copy refreshes the kept instance, so a setting changed since is read.
		instance.CheckPostProcessingProfile();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void CheckPostProcessingProfile()
	{
		if (PlayerPrefs.HasKey("antialiasing"))
		{
			AntiAliasingOn = PlayerPrefs.GetInt("antialiasing") != 0;
		}
		else
		{
			// First run stores 1 (on).
			AntiAliasingOn = true;
			PlayerPrefs.SetInt("antialiasing", 1);
		}
	}
}
