/*
 * Fills a menu panel with the best recorded time for one scene and the medal that time earns.
 * Start asks SQLInterface for the top time of BestTimeScene and passes it to
 * MedalAwarder.GetMedalOf. It maps the medal to a texture through SelectMedalImage and writes the
 * time as minutes and seconds. When no time exists, the panel's parts are hidden instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BestTimeMenuUI : MonoBehaviour
{
    [SerializeField]
    private Texture BronzeMedalImage;
    [SerializeField]
    private Texture SilverMedalImage;
    [SerializeField]
    private Texture GoldMedalImage;
    [SerializeField]
    private Texture DevMedalImage;

    [SerializeField]
    [Space(10)]
    private GameObject BestTimeBackdrop;
    [SerializeField]
    private GameObject BestTimeTextObject;
    [SerializeField]
    private GameObject BestTimeTextValueObject;
    [SerializeField]
    private GameObject ReceivedMedalObject;
    [SerializeField]
    private string BestTimeScene;

    private void Start()
    {
        // A count of 1 fetches only the fastest entry; a null or empty result goes to the hiding
        // branch below.
        IEnumerable<HighScoreType> times = SQLInterface.GetTopTimes(BestTimeScene, 1);
        if (times != null && times.Count() > 0)
        {
            float bestTime = times.First().ScoreTime;

            MedalAwarder.Medal awardedMedal = MedalAwarder.GetMedalOf(BestTimeScene, bestTime);

            if (awardedMedal != MedalAwarder.Medal.None)
            {
                RawImage medalRawImage = ReceivedMedalObject.GetComponent<RawImage>();
                // If the medal object has no RawImage, it is left as it was set up in the scene.
                if (medalRawImage != null)
                {
                    Texture MedalImage = SelectMedalImage(awardedMedal);
                    // A medal whose texture field is unassigned is logged and hidden rather than
                    // shown with a blank image.
                    if (MedalImage != null)
                    {
                        medalRawImage.texture = MedalImage;
                    }
                    else
                    {
                        Debug.Log("No medal texture found for " + awardedMedal + " for level " + BestTimeScene);
                        ReceivedMedalObject.SetActive(false);
                    }
                }
            }
            else
            {
                ReceivedMedalObject.SetActive(false);
            }

            if (BestTimeTextValueObject != null)
            {
                Text bestTimeText = BestTimeTextValueObject.GetComponent<Text>();

                if (bestTimeText != null)
                {
                    // For 65.25 seconds, minutes is 1 and seconds is 5.25, which is padded to
                    // 05.25 and gives 1:05.25.
                    int minutes = Mathf.FloorToInt(bestTime / 60);
                    float seconds = (bestTime - (minutes * 60));

                    string secondsString;
                    if (seconds < 10)
                    {
                        secondsString = "0" + seconds.ToString("F2");
                    }
                    else
                    {
                        secondsString = seconds.ToString("F2");
                    }

                    string timeString = minutes + ":" + secondsString;

                    bestTimeText.text = timeString;
                }
            }
        }
        else
        {
            // With no recorded time, the labels and medal are hidden, and the backdrop too when
            // one is assigned.
            BestTimeTextObject.SetActive(false);
            BestTimeTextValueObject.SetActive(false);
            ReceivedMedalObject.SetActive(false);
            if (BestTimeBackdrop != null)
            {
                BestTimeBackdrop.SetActive(false);
            }
        }
    }

    private Texture SelectMedalImage(MedalAwarder.Medal AwardedMedal)
    {
        switch (AwardedMedal)
        {
            case MedalAwarder.Medal.Bronze:
                return BronzeMedalImage;
            case MedalAwarder.Medal.Silver:
                return SilverMedalImage;
            case MedalAwarder.Medal.Gold:
                return GoldMedalImage;
            case MedalAwarder.Medal.Dev:
                return DevMedalImage;
            // None and any unlisted value map to no texture, which the caller logs and hides.
            default:
                return null;
        }
    }
}
