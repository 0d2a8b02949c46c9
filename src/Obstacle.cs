/*
 * Runs a wall that stays hidden, unless visible is set, until Activate shows its barrier; if
 * randomise is set, it then keeps cycling its type. Type changes go through SwitchType and
 * SetChildType, which push the type to the child ObstacleWallBehaviour and to the StrutColour.
 * Respawn, reload and object-state events from the managers drive resets. UpdateObstacleState
 * copies active into allowReset, SetInactive clears active, and Reload forces allowReset back on.
 * As a result, an obstacle marked inactive before a state update ignores later respawns until a
 * reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public enum obstacleType
    {
        speedy,
        bouncy,
        sticky,
        unkillable
    }

    private bool activated = false;
    private bool allowReset = false;
    private bool active = false;
    public bool visible = false;
    public obstacleType type = obstacleType.speedy;

    public bool randomise = false;
    private float randomiseTime = 1.5f;
    private float randomisedGracePeriodTime = 0.35f;

    [Header("Start Up Particles")]
    public GameObject startSpeedy;
    public GameObject startBouncy;
    public GameObject startSticky;
    public GameObject destroySpeedy;
    public GameObject destroyBouncy;
    public GameObject destroySticky;

    private obstacleType startingType;
    private GameObject barrier;
    private ObstacleWallBehaviour wallBehaviour;
    private StrutColour strut;

    private void Awake()
    {
        GetReferences();
    }

    void Start()
    {
        InitObstacle();
        RespawnManager.Instance.OnRespawn += Reset;
        ReloadManager.Instance.OnReload += Reload;
        ObjectStateManager.Instance.OnUpdateState += UpdateObstacleState;
    }

    void GetReferences()
    {
        wallBehaviour = GetComponentInChildren<ObstacleWallBehaviour>();
        // The barrier is the object carrying the first ObstacleWallBehaviour found on this object
        // or its children; without one, this line throws.
        barrier = wallBehaviour.gameObject;
        
        strut = GetComponent<StrutColour>();
    }

    void InitObstacle()
    {
        allowReset = true;

        // The type set in the Inspector is kept so that every Reset returns a randomised obstacle
        // to it.
        startingType = type;
        SetChildType();
        Reset();
    }

    void OnDestroy()
    {
        // Removing the handlers stops the managers' events from calling Reset, Reload or
        // UpdateObstacleState on a destroyed obstacle.
        RespawnManager.Instance.OnRespawn -= Reset;
        ReloadManager.Instance.OnReload -= Reload;
        ObjectStateManager.Instance.OnUpdateState -= UpdateObstacleState;
    }

    // Update is called once per frame for EVERY OBSTACLE
    // I can't imagine doing anything computationally heavy is a good idea
    void Update()
    {
        // If this wall is why the player can't use their filters, set them free
        if (FilterController.wallBoxCollider == gameObject && !transform.GetChild(0).gameObject.activeSelf) {
            StartCoroutine(SetTouchingObstacle());
        }
    }

    /// <summary>
    /// After FilterController's delay, clears the player's touchingObstacle flag and the shared
    /// wallBoxCollider, so the wall whose child vanished no longer counts as touched.
    /// </summary>
    IEnumerator SetTouchingObstacle() {
        yield return new WaitForSeconds(FilterController._obstacleDelayDuration);
        FilterController filterController = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<FilterController>();
        filterController.touchingObstacle = false;
        FilterController.wallBoxCollider = null;
    }

    public void SetInactive()
    {
        active = false;
    }

    void Reload()
    {
        allowReset = true;
        Reset();
    }

    public void Reset()
    {
        if (!allowReset) return;
        // Ends a running randomise cycle and any pending SetTouchingObstacle before the type is
        // restored.
        StopAllCoroutines();
        activated = false;
        SwitchType(startingType);
        active = true;
        
        if (randomise) {
            // Clears a grace period left on by a cycle that was stopped between its
            // SetGracePeriod(true) and SetGracePeriod(false) calls.
            wallBehaviour.SetGracePeriod(false);
        }
        SetBarrierActive(visible);
        ResetParticles();
    }

    void ResetParticles()
    {
        startSpeedy.SetActive(false);
        startBouncy.SetActive(false);
        startSticky.SetActive(false);
        destroyBouncy.SetActive(false);
        destroySpeedy.SetActive(false);
        destroySticky.SetActive(false);
    }

    void UpdateObstacleState()
    {
        allowReset = active;
    }

    public void Activate()
    {
        SetBarrierActive(true);
        activated = true;

        if (randomise) {
            StartCoroutine(RandomiseObstacleType());
        }
    }

    public bool IsActivated()
    {
        return activated;
    }

    void SetBarrierActive(bool active)
    {
        barrier.SetActive(active);
    }

    public void SetStrutBlack()
    {
        strut.SetStrutBlack();
    }

    void SetChildType()
    {
        if (type == obstacleType.speedy)
        {
            wallBehaviour.SetSpeedy();
            strut.SetStrutSpeedy();
        }
        else if (type == obstacleType.bouncy)
        {
            wallBehaviour.SetBouncy();
            strut.SetStrutBouncy();
        }
        else if (type == obstacleType.sticky)
        {
            wallBehaviour.SetSticky();
            strut.SetStrutSticky();
        }
        else if (type == obstacleType.unkillable)
        {
            // Forcing visible here makes Reset show an unkillable barrier from the start instead
            // of waiting for activation.
            visible = true;
            wallBehaviour.SetUnkillable();
            strut.SetStrutUnkillable();
        }
    }

    void SwitchType(obstacleType newType)
    {
        type = newType;
        // Child 0 is reactivated on every type change, which undoes the inactive state that Update
        // watches for.
        transform.GetChild(0).gameObject.SetActive(true);
        SetChildType();
    }

    /// <summary>
    /// Each cycle waits 1.5, flickers the strut, waits 0.5, switches type, then holds a 0.35 grace
    /// period before the next cycle. The first switch therefore comes 2 seconds of scaled time
    /// after Activate, and each later one 2.35 seconds after the previous, running speedy to bouncy
    /// to sticky and back to speedy.
    /// </summary>
    IEnumerator RandomiseObstacleType()
    {
        if (type == obstacleType.unkillable) {
            yield break;
        }

        yield return new WaitForSeconds(randomiseTime);
        strut.StartStrutFlicker(0.2f);
        yield return new WaitForSeconds(0.5f);

        float randomNumber = UnityEngine.Random.value;

        obstacleType nextType = obstacleType.unkillable; // Random.Range wasn't truly random. Need more specific conditions

        switch (type) {
            case obstacleType.speedy:
                nextType = obstacleType.bouncy;
                break;
            case obstacleType.sticky:
                nextType = obstacleType.speedy;
                break;
            case obstacleType.bouncy:
                nextType = obstacleType.sticky;
                break;
            default:
                Debug.LogError("Unknown obstacle type");
                break;
        }

        SwitchType(nextType);
        wallBehaviour.SetGracePeriod(true);
        yield return new WaitForSeconds(randomisedGracePeriodTime);
        wallBehaviour.SetGracePeriod(false);
        // The chain only ends through StopAllCoroutines, called from Reset or StopRandomisation.
        StartCoroutine(RandomiseObstacleType());
    }

    public void StopRandomisation()
    {
        StopAllCoroutines();
    }
}
