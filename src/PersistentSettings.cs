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

		CheckPostProcessingProfile();
	}

	void OnDestroy()
	{
		instance = null;
	}

	void CheckPostProcessingProfile()
	{
		if (PlayerPrefs.HasKey("antialiasing"))
		{
			AntiAliasingOn = PlayerPrefs.GetInt("antialiasing") != 0;
		}
		else
		{
			// First run stores 1 (on) but AntiAliasingOn stays false until the next load.
			PlayerPrefs.SetInt("antialiasing", 1);
		}
	}
}
