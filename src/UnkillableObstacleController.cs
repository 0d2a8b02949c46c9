/*
 * Turns the animations and particles of its child obstacle pieces on or off by player distance.
 * Awake gathers the pieces. A self-restarting coroutine checks every 0.2 s whether the player,
 * found by tag, is within 110 units, and changes the pieces only when that state flips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnkillableObstacleController : MonoBehaviour 
{
	List<UnkillableObstacleBehaviour> obstaclePieces;
	Transform player;

	bool currentlyPlaying;

	void Awake()
	{
		InitPieceArray();
	}

	void Start()
	{
		StartCoroutine(ControlAnimationPlaying());
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}
		
	void InitPieceArray()
	{
		obstaclePieces = new List<UnkillableObstacleBehaviour>();
		for (int i = 0, length = transform.childCount; i < length; ++i)
		{
			UnkillableObstacleBehaviour piece = transform.GetChild(i).GetComponent<UnkillableObstacleBehaviour>();
			// Only pieces active at Awake are gathered; any enabled later are never controlled.
			if (piece != null && piece.gameObject.activeSelf)
			{
				obstaclePieces.Add(piece);
			}
		}
	}

	void GetPlayerTransform()
	{
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	bool PlayerIsInRange()
	{
		if (player == null) GetPlayerTransform();

		float maxDistance = 110.0f;
		float currentDistance = Vector3.Distance(transform.position, player.position);
		return (currentDistance <= maxDistance);
	}

	IEnumerator ControlAnimationPlaying()
	{
		bool inRange = PlayerIsInRange();

		// Acts only on a change; moving from 120 to 100 units starts playback once, not on every
		// check.
		if ((inRange && !currentlyPlaying) || (!inRange && currentlyPlaying))
		{
			PlayAnimation(inRange);
		}

		yield return new WaitForSeconds(0.2f);

		// Each run starts a fresh copy after the wait, so polling goes on until OnDestroy stops
		// all coroutines.
		StartCoroutine(ControlAnimationPlaying());
	}

	void PlayAnimation(bool play)
	{
		currentlyPlaying = play;
		for (int i = 0; i < obstaclePieces.Count; ++i)
		{
			obstaclePieces[i].ActivateVisualEffects(play);
		}
	}
}
