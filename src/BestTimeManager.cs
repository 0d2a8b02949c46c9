/*
 * Fills a row of labels for one level: the player's best time comes from a top-1 query, and the
 * bronze, silver, gold and dev thresholds come from the level's medal data. A placeholder is shown
 * wherever a value is missing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BestTimeManager : MonoBehaviour {
	public Text playerText;
	public Text bronzeText;
	public Text silverText;
	public Text goldText;
	public Text devText;

	/// <summary>
	/// Placeholder shown when there is no stored time or no medal data.
	/// </summary>
	string defaultTime = "-:--.--";

	private string GetTime(float medalTime) {
		// Read as the score screen and the top list show it, e.g. 125.456 gives "2:05.46".
		return ScoreList.ToMinuteSecondsFromSeconds(medalTime);
	}

	public void UpdateTimesDisplay(string levelName) {
		SetPlayerTime(levelName);
		SetMedalTimes(levelName);
	}

	private void SetPlayerTime(string levelName) {
		IEnumerable<HighScoreType> highscores = SQLInterface.GetTopTimes(levelName, 1);
		float time = 0;
		// A null result and an empty one are treated alike. First() is the single entry the top-1
		// query asked for.
		if (highscores != null && highscores.Count() > 0) {
			time = highscores.First().ScoreTime;
			playerText.text = GetTime(time);
		} else {
			playerText.text = defaultTime;
		}
	}

	private void SetMedalTimes(string levelName) {
		MedalTimeEnum mte = MedalAwarder.GetMedalsOfLevel(levelName);
		// Without medal data, all four medal labels get the placeholder and the missing level is
		// logged.
		if (mte != null) {
			bronzeText.text = GetTime(mte.Bronze);
			silverText.text = GetTime(mte.Silver);
			goldText.text = GetTime(mte.Gold);
			devText.text = GetTime(mte.Dev);
		} else {
			bronzeText.text = defaultTime;
			silverText.text = defaultTime;
			goldText.text = defaultTime;
			devText.text = defaultTime;
			Debug.Log("No medal times available for " + levelName);
		}
	}
}
