/*
 * Fills the standard speedrun best-time display through a BestTimeManager on the same GameObject,
 * then sets the player's medal image from the medal MedalAwarder reports for that run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StandardSpeedrunBestTimes : MonoBehaviour
{
    [SerializeField]
    private Sprite bronzeMedalTexture;
    [SerializeField]
    private Sprite silverMedalTexture;
    [SerializeField]
    private Sprite goldMedalTexture;
    [SerializeField]
    private Sprite devMedalTexture;

    [SerializeField]
    private Image YouMedalImage;

    /// <summary>
    /// Returns null for any medal other than the four named ones, including None and Complete.
    /// </summary>
    private Sprite SelectMedalTexture()
    {
        switch (MedalAwarder.GetMedalOf(LevelNames.standardSpeedrunName))
        {
            case MedalAwarder.Medal.Bronze:
                return bronzeMedalTexture;
            case MedalAwarder.Medal.Silver:
                return silverMedalTexture;
            case MedalAwarder.Medal.Gold:
                return goldMedalTexture;
            case MedalAwarder.Medal.Dev:
                return devMedalTexture;
            default:
                return null;
        }
    }

    void Start ()
    {
        BestTimeManager bestTimeManager = GetComponent<BestTimeManager>();

        if (bestTimeManager != null)
        {
            bestTimeManager.UpdateTimesDisplay(LevelNames.standardSpeedrunName);

            // A null sprite leaves the image's current sprite in place.
            Sprite newTexture = SelectMedalTexture();
            if (newTexture != null)
            {
                YouMedalImage.sprite = newTexture;
            }
        }
        else
        {
            Debug.LogError("StandardSpeedrunBestTimes.cs - bestTimeManager is null!");
        }
    }
}
