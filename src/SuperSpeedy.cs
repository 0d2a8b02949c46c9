/*
 * This blue ring, when the player enters it, deactivates through the base class, gives the
 * player's AlterSpeed a short supercharged pulse, and starts a blue bloom and its audio. Other
 * colliders are ignored.
 */
using UnityEngine;

public class SuperSpeedy : SuperChargedPower
{
    
    protected override void Start()
    {
        base.Start();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetEmissionColor()
    {
        // Blue at 4.2 is above 1, so the ring renders as an HDR glow.
        emissionColor = new Color(0f, 1f, 4.2f);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            base.OnTriggerEnter(other);                                                        
            // The player object must carry AlterSpeed, and repeated calls keep extending the
            // pulse.
            other.GetComponent<AlterSpeed>().SetSuperchargedSpeed();

            Camera.main.GetComponent<FilterController>().ActivateColorBloom(FilterController.VignetteColour.Blue, false);
            GameAudioManager.Instance.PlaySuperBlueAudio();
        }
    }

    protected override  void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        base.OnDrawGizmos();
    }
}
