using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This will be used to start the timer if the player moves more than a dist of X
/// </summary>
public class StartTimerOnMove : MonoBehaviour
{
    private float DistanceToStart = 0.25f;
    private Vector3 StartLocation;
    bool checkIfPlayerMoving = true;
    private EndLevelScoring levelTimer;
    private SpeedrunLevelOrderGenerator speedrun;
    // Start is called before the first frame update
    void Start()
    {
        levelTimer = FindObjectOfType<EndLevelScoring>();
        speedrun = FindObjectOfType<SpeedrunLevelOrderGenerator>();
        if (ShouldCheckForMovement())
        {
            // Waits 0.1s before recording the start point, so early placement or settling does not
            // count as the start position.
            Invoke("InitialiseStart", 0.1f);
        }
    }

    private void InitialiseStart()
    {
        this.StartLocation = GetComponent<Transform>().position;
        StartCoroutine(CheckIfPlayerHasMoved());
    }

    private bool ShouldCheckForMovement()
    {
        // Checks only if a level timer or a speedrun exists and has not started yet. With neither
        // present, no movement check runs.
        return (levelTimer != null && !levelTimer.TimerStarted()) || (speedrun != null && !speedrun.HasSpeedrunStarted());
    }

    IEnumerator CheckIfPlayerHasMoved()
    {
        // Waits a further 0.1s after recording the start point, then checks every frame.
        yield return new WaitForSeconds(0.1f);
        while(checkIfPlayerMoving) //check each frame until the player has met the condition to start the timer (after an initial 0.1s delay)
        {
            StartTimerIfMoving();
            yield return null;
        }
    }

    private void StartTimerIfMoving()
    {
        if (HasMovedFromStart())
        {
            if (levelTimer != null)
            {
                levelTimer.StartTimer();
            }

            if (speedrun != null)
            {
                speedrun.ActivateFirstTimer();
            }

            // Ends the coroutine loop so the timers are started only once.
            checkIfPlayerMoving = false;
        }
    }
    private bool HasMovedFromStart()
    {
        float dist = Vector3.Distance(StartLocation, this.GetComponent<Transform>().position);
        // Moving 0.25 units in any direction, including falling, counts as the first move.
        return dist >= DistanceToStart;
    }
}
