using UnityEngine;

/// <summary>
/// Destroying ScoreSystem here means the next load finds no score to show unless the new level
/// creates one.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	void Awake()
	{
		// Gets the score object if it exists
		GameObject scoreObject = GameObject.Find("ScoreSystem");
		if (scoreObject != null)
		{
			// Destroy the object if it has been found, releasing the screen count from the last level to prevent future counts being added
			Destroy(scoreObject);
		}
	}
}
