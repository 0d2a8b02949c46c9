/*
 * Fills the pause menu's level-times panel for the active scene, once, in Start. It takes the
 * player's top saved time from SQLInterface and asks MedalAwarder which medal that time earns,
 * then shows the matching texture. It formats the best time and the bronze, silver, gold and dev
 * targets as minutes:seconds text. With no saved time the text reads No Time Set and the medal is
 * hidden. With no medal times for the level, all four rows are hidden and the no-times object is
 * shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelTimesPauseMenuDisplay : MonoBehaviour 
{
	/// <summary>
	/// Textures for the medal the player's best time earned, chosen by SelectMedalImage.
	/// </summary>
	[SerializeField]
	Texture BronzeMedalImage;
	[SerializeField]
	Texture SilverMedalImage;
	[SerializeField]
	Texture GoldMedalImage;
	[SerializeField]
	Texture DevMedalImage;
	[Space]
	[SerializeField]
	Texture MedalListNone;
	[SerializeField]
	Texture MedalListBronze;
	[SerializeField]
	Texture MedalListSilver;
	[SerializeField]
	Texture MedalListGold;
	[SerializeField]
	Texture MedalListDev;
	[Space]
	public GameObject DevTimeInfo;
	public GameObject DevTimeMedal;
	public GameObject DevTimeText;
	[Space]
	public GameObject GoldTimeInfo;
	public GameObject GoldTimeMedal;
	public GameObject GoldTimeText;
	[Space]
	public GameObject SilverTimeInfo;
	public GameObject SilverTimeMedal;
	public GameObject SilverTimeText;
	[Space]
	public GameObject BronzeTimeInfo;
	public GameObject BronzeTimeMedal;
	public GameObject BronzeTimeText;
	[Space]
	public GameObject NoTimesAvailable;
	public GameObject PlayerBestTimeTxt;

	[SerializeField]
	GameObject BestTimeTextValueObject;

	[SerializeField]
	GameObject ReceivedMedalObject;

	[SerializeField]
	GameObject MedalProgressionObject;

	/// <summary>
	/// The formatting in Start treats these values as seconds.
	/// </summary>
	float BestTime;
	float DevTime;
	float GoldTime;
	float SilverTime;
	float BronzeTime;

	string CurrentLevelName = string.Empty;

	void Start()
	{
		CurrentLevelName = SceneManager.GetActiveScene().name; //Get the name of the level the user is currently on.

        // Asks for one result, and only the first entry is used as the player's best time on this
        // level.
        IEnumerable<HighScoreType> times = SQLInterface.GetTopTimes(CurrentLevelName, 1);

        // A null or empty result is treated as no saved time.
        if(times != null && times.Count() > 0)
		{
			BestTime = times.First().ScoreTime;
			MedalAwarder.Medal AwardedMedal = MedalAwarder.GetMedalOf(CurrentLevelName, BestTime); //See if the user earned a medal.

			// Medal None hides the received-medal object, and any other medal is looked up as a
			// texture.
			if(AwardedMedal != MedalAwarder.Medal.None)
			{
				//Display the awarded medal.
				RawImage ReceivedImage = ReceivedMedalObject.GetComponent<RawImage>();

				// If the object has no RawImage, it stays active with whatever texture it already
				// had.
				if(ReceivedImage != null)
				{
					Texture AwardedMedalImage = SelectMedalImage(AwardedMedal);

					if(AwardedMedalImage != null)
					{
						ReceivedImage.texture = AwardedMedalImage;
					}
					else
					{
						Debug.Log("No medal texture found for " + AwardedMedal + " for level " + CurrentLevelName);
						ReceivedMedalObject.SetActive(false);
					}
				}
			}
			else
			{
				//User hasn't received a medal.
				ReceivedMedalObject.SetActive(false);
			}


			//Display the users best time.
			if(BestTimeTextValueObject != null)
			{
				Text BestTimeText = BestTimeTextValueObject.GetComponent<Text>();

				if(BestTimeText != null)
				{
					// Example: 125.5 gives Minutes 2 and Seconds 5.5, which is padded to 05.50, so
					// the text reads 2:05.50, while 75.25 reads 1:15.25 with no padding.
					int Minutes = Mathf.FloorToInt(BestTime / 60);
					float Seconds = BestTime - (Minutes * 60);

					while(Seconds > 60)
					{
						Seconds -= 60;
						Minutes += 1;
					}

					string SecondsString = "";
					// Seconds below ten get a leading zero so they still show two digits before
					// the point.
					if(Seconds < 10)
						SecondsString += ("0" + Seconds.ToString("F2"));
					else
						SecondsString = Seconds.ToString("F2");

					string TimeValue = Minutes + ":" + SecondsString;
					BestTimeText.text = TimeValue;
				}
			}	
		}
		else
		{
            //Display the users best time.
            BestTimeTextValueObject.GetComponent<Text>().text = "No Time Set";
			ReceivedMedalObject.SetActive(false);
        }




        // Medal targets are read separately from the saved time, so they are shown even when the
        // player has no time.
        MedalTimeEnum medalTimes = MedalAwarder.GetMedalsOfLevel(CurrentLevelName);

		if(medalTimes != null)
		{
			// The best time's minutes:seconds formatting is repeated for each of the four targets,
			// and each is skipped if its text object or Text component is missing.
			BronzeTime = medalTimes.Bronze;
			//Display the current times available.
			if(BronzeTimeText != null)
			{
				Text BronzeTimeTextBox = BronzeTimeText.GetComponent<Text>();

				if(BronzeTimeTextBox != null)
				{
					int Minutes = Mathf.FloorToInt(BronzeTime / 60);
					float Seconds = BronzeTime - (Minutes * 60);

					while(Seconds > 60)
					{
						Seconds -= 60;
						Minutes += 1;
					}

					string SecondsString = "";
					if(Seconds < 10)
						SecondsString += ("0" + Seconds.ToString("F2"));
					else
						SecondsString = Seconds.ToString("F2");

					string TimeValue = Minutes + ":" + SecondsString;
					BronzeTimeTextBox.text = TimeValue;
				}
			}	


			SilverTime = medalTimes.Silver;
			if(SilverTimeText != null)
			{
				Text SilverTimeTextBox = SilverTimeText.GetComponent<Text>();

				if(SilverTimeTextBox != null)
				{
					int Minutes = Mathf.FloorToInt(SilverTime / 60);
					float Seconds = SilverTime - (Minutes * 60);

					while(Seconds > 60)
					{
						Seconds -= 60;
						Minutes += 1;
					}

					string SecondsString = "";
					if(Seconds < 10)
						SecondsString += ("0" + Seconds.ToString("F2"));
					else
						SecondsString = Seconds.ToString("F2");

					string TimeValue = Minutes + ":" + SecondsString;
					SilverTimeTextBox.text = TimeValue;
				}
			}	


			GoldTime = medalTimes.Gold;
			if(GoldTimeText != null)
			{
				Text GoldTimeTextBox = GoldTimeText.GetComponent<Text>();
				
				if(GoldTimeTextBox != null)
				{
					int Minutes = Mathf.FloorToInt(GoldTime / 60);
					float Seconds = GoldTime - (Minutes * 60);
					
					while(Seconds > 60)
					{
						Seconds -= 60;
						Minutes += 1;
					}
					
					string SecondsString = "";
					if(Seconds < 10)
						SecondsString += ("0" + Seconds.ToString("F2"));
					else
						SecondsString = Seconds.ToString("F2");
					
					string TimeValue = Minutes + ":" + SecondsString;
					GoldTimeTextBox.text = TimeValue;
				}
			}	



			DevTime = medalTimes.Dev;
			if(DevTimeText != null)
			{
				Text DevTimeTextBox = DevTimeText.GetComponent<Text>();
				
				if(DevTimeTextBox != null)
				{
					int Minutes = Mathf.FloorToInt(DevTime / 60);
					float Seconds = DevTime - (Minutes * 60);
					
					while(Seconds > 60)
					{
						Seconds -= 60;
						Minutes += 1;
					}
					
					string SecondsString = "";
					if(Seconds < 10)
						SecondsString += ("0" + Seconds.ToString("F2"));
					else
						SecondsString = Seconds.ToString("F2");
					
					string TimeValue = Minutes + ":" + SecondsString;
					DevTimeTextBox.text = TimeValue;
				}
			}	



		}
		else
		{
			// Every medal row is hidden and the no-times message is shown instead.
			DevTimeInfo.SetActive(false);
			GoldTimeInfo.SetActive(false);
			SilverTimeInfo.SetActive(false);
			BronzeTimeInfo.SetActive(false);
			NoTimesAvailable.SetActive(true);
		}


	}



	/// <summary>
	/// Maps an awarded medal to its serialized texture. None or any unlisted value returns null,
	/// which Start logs before hiding the received-medal object.
	/// </summary>
	Texture SelectMedalImage(MedalAwarder.Medal AwardedMedal)
	{
		switch(AwardedMedal)
		{
		case MedalAwarder.Medal.Bronze:
			return BronzeMedalImage;

		case MedalAwarder.Medal.Silver:
			return SilverMedalImage;

		case MedalAwarder.Medal.Gold:
			return GoldMedalImage;

		case MedalAwarder.Medal.Dev:
			return DevMedalImage;

		default:
			return null;
		}
	}

	void ReturnMedalTimes()
	{
	}


}
