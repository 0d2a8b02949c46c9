/*
 * This is the base for pickup rings that switch off when something enters their trigger and come
 * back on respawn or reload. Awake finds a particle system on this object or a child, asks the
 * subclass for its emission colour and lights the ring. Start subscribes to the respawn, state and
 * reload events, and OnDestroy unsubscribes. UpdateState copies active into allowReset, so a
 * respawn restores the ring only if it was active at the last state update, while a reload
 * restores it unconditionally.
 */
using UnityEngine;

public class SuperChargedPower : MonoBehaviour
{
    private BoxCollider     trigger;
    private ParticleSystem  visual;
    private bool            active;
    private bool            allowReset;
    public  GameObject      particleBurn;
    protected Color         emissionColor;

    protected virtual void Awake()
    {
        GetVisual();
        trigger = GetComponent<BoxCollider>();

        if (visual == null)
            Debug.LogError("Supercharged object does not have a visual. Please check that a particle system is attached to this object");

        active      = true;
        allowReset  = true;

        // SetEmissionColor must run before the ring is lit. The base version leaves emissionColor
        // at its default of all zero.
        SetEmissionColor();
        SetOuterRingEmission(emissionColor);
    }

    protected virtual void Start()
    {
        if (RespawnManager.Instance != null)
            RespawnManager.Instance.OnRespawn += Reactivate;

        if (ObjectStateManager.Instance != null)
            ObjectStateManager.Instance.OnUpdateState += UpdateState;

        // ReloadManager.Instance is not null-checked, so it must exist before Start runs.
        ReloadManager.Instance.OnReload += ResetRing;
    }

    private void SetOuterRingEmission(Color emission)
    {
        // Reading material gives this renderer its own instance, so only this ring's colour
        // changes. It uses the first MeshRenderer found on this object or its children.
        Material ringMaterial = GetComponentInChildren<MeshRenderer>().material;
        ringMaterial.SetColor("_EmissionColor", emission);
    }

    protected virtual void SetEmissionColor()
    {
    }

    private void GetVisual()
    {
        visual = GetComponent<ParticleSystem>();

        if (visual != null)
            return;

        visual = GetComponentInChildren<ParticleSystem>();
    }

    void OnDestroy()
    {
        if (RespawnManager.Instance != null)
            RespawnManager.Instance.OnRespawn -= Reactivate;

        if (ObjectStateManager.Instance != null)
            ObjectStateManager.Instance.OnUpdateState -= UpdateState;

        ReloadManager.Instance.OnReload -= ResetRing;
    }

    public void Reactivate()
    {
        if (!allowReset)
            return;

        ResetRing();
    }

    private void ResetRing()
    {
        trigger.enabled = true;
        visual.Play();
        // This also cancels coroutines a subclass started, such as SuperSticky's rotation.
        StopAllCoroutines();
        active = true;
        particleBurn.SetActive(true);
        SetOuterRingEmission(emissionColor);
    }

    public void Deactivate()
    {
        trigger.enabled = false;
        visual.Stop();
        visual.Clear();
        active = false;
        particleBurn.SetActive(false);
        SetOuterRingEmission(Color.black);
    }

    private void UpdateState()
    {
        allowReset = active;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // The base deactivates for any collider, and subclasses filter for the player before
        // calling it.
        Deactivate();
    }

    protected virtual void OnDrawGizmos()
    {
        // Draws a 3-unit sphere in the scene view, in whatever colour the subclass set first.
        Gizmos.DrawSphere(transform.position, 3f);
    }
}
