using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a level button's medal, screenshot, title and lock on the button's own child elements.
/// </summary>
public class LevelSelectButton : MonoBehaviour {
	public RawImage screenshotImage;
	public TextMeshProUGUI titleText;
	public Image medalImage;
	public GameObject lockImage;

	public void ActivateMedal(Sprite medal) {
		medalImage.sprite = medal;
		medalImage.gameObject.SetActive(true);
	}

	public void SetScreenshot(Texture screenshot) {
		screenshotImage.texture = screenshot;
	}

	public void SetTitle(string title) {
		titleText.text = title;
	}

	public void EnableLock(bool enable) {
		lockImage.SetActive(enable);
	}
}
