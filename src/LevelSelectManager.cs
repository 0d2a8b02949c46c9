/*
 * Pages through groups of level buttons in two sets, story and bonus, with one group shown at a
 * time. Groups slide with Go tweens between left, centre and right anchor points. Two arrow
 * buttons are rebound to whichever set is active, and each is shown only when there is a group on
 * its side. The transitioning flag blocks a new page move until the outgoing tween finishes,
 * except during the first 0.2 s after Start. Each move also focuses the first button of the new
 * group and shifts LoadingManager.instance.sectorNumber by one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectManager : MonoBehaviour
{
	public GameObject storyGroupParent;
	public GameObject bonusGroupParent;
	public GameObject[] storyLevelGroup;
	public GameObject[] bonusLevelGroup;

	[Header("Arrows")]
	public Button[] arrows;
	/// <summary>
	/// Moving forward sends the old group to leftPoint and brings the new one in from rightPoint;
	/// moving back does the reverse.
	/// </summary>
	public Transform rightPoint;
	public Transform leftPoint;
	public Transform centrePoint;

	/// <summary>
	/// These are indices into their group arrays; ResetGroupPositions sets both back to 0.
	/// </summary>
	int currentStoryGroup;
	int currentBonusGroup;
	/// <summary>
	/// Set when a slide starts and cleared only when the outgoing tween completes.
	/// </summary>
	bool transitioning = false;
	bool ignoreTransitioningDelay = false;
	float transitionDuration = 0.25f;
	/// <summary>
	/// Decides which handlers InitArrowButtons binds and which array SetArrowsActive measures.
	/// </summary>
	bool storyGroupActive = true;

	void Awake()
	{
		ShowFirstLevelGroup();
	}

	void Start()
	{
		StartCoroutine(IgnoreTransitionDelayAtStart());
	}

	IEnumerator IgnoreTransitionDelayAtStart()
	{
		// While this is true, arrow presses go through even mid-slide.
		ignoreTransitioningDelay = true;
		yield return new WaitForSeconds(0.2f);
		ignoreTransitioningDelay = false;
	}

	void OnDestroy()
	{
		RemoveArrowListeners();
	}

	void InitFirstWorld(GameObject[] levelGroup)
	{
		// Needs at least one group; an empty array throws here.
		levelGroup[0].SetActive(true);

		for (int i = 1; i < levelGroup.Length; i++)
		{
			levelGroup[i].SetActive(false);
		}
	}

	public void ActivateStoryLevels ()
	{
		// storyGroupActive is set before ResetArrows because both InitArrowButtons and
		// SetArrowsActive read it.
		ResetLevelGroupPositions(storyLevelGroup);
		InitFirstWorld(storyLevelGroup);
		storyGroupActive = true;
		storyGroupParent.SetActive(true);
		bonusGroupParent.SetActive(false);
		ResetArrows();
	}

	public void ActivateBonusLevels()
	{
		ResetLevelGroupPositions(bonusLevelGroup);
		InitFirstWorld(bonusLevelGroup);
		storyGroupActive = false;
		storyGroupParent.SetActive(false);
		bonusGroupParent.SetActive(true);
		ResetArrows();
	}

	void ResetArrows()
	{
		InitArrowButtons();
		// Both indices go back to 0, so switching sets always starts on the first group.
		ResetGroupPositions();
		SetArrowsActive(0);
	}

	void ResetLevelGroupPositions (GameObject[] levelGroup)
	{
		levelGroup[0].transform.position = centrePoint.position;

		for (int i = 1; i < levelGroup.Length; i++)
		{
			levelGroup[i].transform.position = rightPoint.position;
		}
	}

	void ShowFirstLevelGroup ()
	{
		if(storyLevelGroup.Length > 0)
		{
			storyLevelGroup[currentStoryGroup].transform.position = centrePoint.position;
			storyLevelGroup[currentStoryGroup].SetActive(true);
			// SetArrowsActive measures the set named by storyGroupActive, which is story at Awake;
			// the bonus call below runs last, so its result is the arrow state left.
			SetArrowsActive(currentStoryGroup);
		}

		if(bonusLevelGroup.Length > 0)
		{
			bonusLevelGroup[currentBonusGroup].transform.position = centrePoint.position;
			bonusLevelGroup[currentBonusGroup].SetActive(true);
			SetArrowsActive(currentBonusGroup);
		}
	}

	void InitArrowButtons()
	{
		// Clearing first keeps repeated set switches from stacking handlers.
		RemoveArrowListeners();

		if (storyGroupActive)
		{
			arrows[0].onClick.AddListener(SelectPreviousStoryLevelGroup);
			arrows[1].onClick.AddListener(SelectNextStoryLevelGroup);
		}
		else
		{
			arrows[0].onClick.AddListener(SelectPreviousBonusLevelGroup);
			arrows[1].onClick.AddListener(SelectNextBonusLevelGroup);
		}
	}

	public void ResetGroupPositions ()
	{
		currentStoryGroup = 0;
		currentBonusGroup = 0;
	}

	void RemoveArrowListeners ()
	{
		// Assumes the arrows array has at least two entries.
		for (int i = 0; i < 2; i++)
		{
			arrows[i].onClick.RemoveAllListeners();
		}
	}

	public void SelectNextStoryLevelGroup()
	{
		if (!transitioning || ignoreTransitioningDelay)
		{
			currentStoryGroup = SelectNextLevelGroup(storyLevelGroup, currentStoryGroup);
			SetArrowsActive(currentStoryGroup);
		}
	}

	public void SelectNextBonusLevelGroup()
	{
		if(!transitioning || ignoreTransitioningDelay)
		{
			currentBonusGroup = SelectNextLevelGroup(bonusLevelGroup, currentBonusGroup);
			SetArrowsActive(currentBonusGroup);
		}
	}

	int SelectNextLevelGroup(GameObject[] levelGroup, int currentLevelGroup)
	{
		// For example, with 3 groups, index 2 only logs a warning and the index comes back
		// unchanged.
		if (currentLevelGroup < levelGroup.Length - 1)
		{
			transitioning = true;
			ShiftLevelGroupOut(levelGroup[currentLevelGroup], leftPoint);
			currentLevelGroup++;
			ShiftLevelGroupIn(levelGroup[currentLevelGroup], rightPoint);

			// The first button is found as child 0 of the group's child 1, so every group needs
			// that hierarchy; focusing it keeps keyboard and controller navigation inside the new
			// group.
			GameObject buttonToSelect = levelGroup[currentLevelGroup].transform.GetChild(1).transform.GetChild(0).gameObject;
			MenuScreenManager.Instance.UpdateCurrentSelectedButton(buttonToSelect);
			EventSystem.current.SetSelectedGameObject(buttonToSelect);

			// Moves one step per group change; SelectPreviousLevelGroup takes it back by one.
			LoadingManager.instance.sectorNumber++;
		}
		else
		{
			Debug.LogWarning("The next button should not have been visible");
		}

		return currentLevelGroup;
	}

	public void SelectPreviousStoryLevelGroup()
	{
		if(!transitioning || ignoreTransitioningDelay)
		{
			currentStoryGroup = SelectPreviousLevelGroup(storyLevelGroup, currentStoryGroup);
			SetArrowsActive(currentStoryGroup);
		}
	}

	public void SelectPreviousBonusLevelGroup()
	{
		if (!transitioning || ignoreTransitioningDelay)
		{
			currentBonusGroup = SelectPreviousLevelGroup(bonusLevelGroup, currentBonusGroup);
			SetArrowsActive(currentBonusGroup);
		}
	}

	int SelectPreviousLevelGroup(GameObject[] levelGroup, int currentLevelGroup)
	{
		if (currentLevelGroup > 0)
		{
			transitioning = true;
			ShiftLevelGroupOut(levelGroup[currentLevelGroup], rightPoint);
			currentLevelGroup--;
			ShiftLevelGroupIn(levelGroup[currentLevelGroup], leftPoint);

			GameObject buttonToSelect = levelGroup[currentLevelGroup].transform.GetChild(1).transform.GetChild(0).gameObject;
			MenuScreenManager.Instance.UpdateCurrentSelectedButton(buttonToSelect);
			EventSystem.current.SetSelectedGameObject(buttonToSelect);

			LoadingManager.instance.sectorNumber--;
		}
		else
		{
			Debug.LogWarning("The previous button should not have been visible");
		}

		return currentLevelGroup;
	}

	void SetArrowsActive (int currentLevelGroup)
	{
		// The previous arrow hides on group 0.
		if(currentLevelGroup == 0)
		{
			arrows[0].gameObject.SetActive(false);
		}
		else
		{
			arrows[0].gameObject.SetActive(true);
		}

		// The next arrow hides on the last group of the set shown.
		if (currentLevelGroup == (storyGroupActive ? storyLevelGroup : bonusLevelGroup).Length - 1)
		{
			arrows[1].gameObject.SetActive(false);
		}
		else
		{
			arrows[1].gameObject.SetActive(true);
		}
	}

	void ShiftLevelGroupIn (GameObject levelGroup, Transform startPoint)
	{
		levelGroup.SetActive(true);
		levelGroup.transform.position = startPoint.position;
		// Goes to the centre over the same duration as the outgoing tween; only the outgoing tween
		// has a completion callback.
		levelGroup.transform.positionTo(transitionDuration, centrePoint.position, false);

	}

	void ShiftLevelGroupOut(GameObject levelGroup, Transform endPoint)
	{
		GoTweenConfig config = new GoTweenConfig()
			.position(endPoint.position, false)
			.onComplete(a => OnTransitionOutComplete(levelGroup));

		GoTween tween = new GoTween(levelGroup.transform, transitionDuration, config);
		Go.addTween(tween);
	}

	void OnTransitionOutComplete (GameObject levelGroup)
	{
		levelGroup.SetActive(false);
		transitioning = false;
	}
}
