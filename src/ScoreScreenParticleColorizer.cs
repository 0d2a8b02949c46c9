/*
 * Colours and replays the end-of-level particle effects by medal. SetParticleColor maps a medal to
 * one of the serialized colours, and SetParticles applies it to the main system and four burst
 * systems, restarting each, while the two star systems are only restarted.
 * SetSpeedRunParticleColor follows the same path with its own colour, and OnlyPlayParticles
 * replays all seven systems without recolouring.
 */
using UnityEngine;

public class ScoreScreenParticleColorizer : MonoBehaviour {

    [SerializeField]
    Color noMedalParticleColor;
    [SerializeField]
    Color bronzeMedalParticleColor;
    [SerializeField]
    Color silverMedalParticleColor;
    [SerializeField]
    Color goldMedalParticleColor;
    [SerializeField]
    Color devMedalParticleColor;
    [SerializeField]
    Color speedRunMedalParticleColor;

    [Space(5)]
    [SerializeField]
    ParticleSystem particleMain;
    [SerializeField]
    ParticleSystem particleStars1;
    [SerializeField]
    ParticleSystem particleStars2;
    [Space(5)]
    [SerializeField]
    ParticleSystem particleExplosion;
    [SerializeField]
    ParticleSystem particleShockwave;
    [SerializeField]
    ParticleSystem particleFlare;
    [SerializeField]
    ParticleSystem particleFragments;

    void Awake() {
    }

    /// <summary>
    /// A medal value with no case here changes nothing and plays nothing.
    /// </summary>
    public void SetParticleColor(MedalAwarder.Medal medal) {
        // Choose the right color
        switch (medal) {
            // No medal and Complete (slower than bronze) both take the no-medal colour.
            case MedalAwarder.Medal.None:
            case MedalAwarder.Medal.Complete:
                SetParticles(noMedalParticleColor);
                break;
            case MedalAwarder.Medal.Bronze:
                SetParticles(bronzeMedalParticleColor);
                break;
            case MedalAwarder.Medal.Silver:
                SetParticles(silverMedalParticleColor);
                break;
            case MedalAwarder.Medal.Gold:
                SetParticles(goldMedalParticleColor);
                break;
            case MedalAwarder.Medal.Dev:
                SetParticles(devMedalParticleColor);
                break;
        }
    }

    public void SetSpeedRunParticleColor() {
        SetParticles(speedRunMedalParticleColor);
    }

    /// <summary>
    /// A quick function to change the colors (and reactivate) all the particles responsible
    /// for the win effects
    /// </summary>
    /// <param name="color">Color to modify for each particle in the win effect</param>
    private void SetParticles(Color color) {
        // Change all of them to the specified color
        SetSingleParticleColor(particleMain, color);

        // Start these
        particleStars1.Play();
        // The star systems keep their own colours and are only restarted.
        particleStars2.Play();

        // Change
        SetSingleParticleColor(particleExplosion, color);
        SetSingleParticleColor(particleShockwave, color);
        SetSingleParticleColor(particleFlare, color);
        SetSingleParticleColor(particleFragments, color);
    }

    public void OnlyPlayParticles() {
        particleMain.Play();
        particleStars1.Play();
        particleStars2.Play();
        particleExplosion.Play();
        particleShockwave.Play();
        particleFlare.Play();
        particleFragments.Play();
    }

    /// <summary>
    /// MainModule is a struct that writes through to its system. A single-colour start is replaced
    /// by c. A two-gradient start is replaced by one gradient from c to white that fades from
    /// opaque to clear. Any other mode is left unchanged with a warning. The system is played in
    /// every case except null.
    /// </summary>
    private void SetSingleParticleColor(ParticleSystem p, Color c) {
        if (null == p) {
            Debug.LogError("ScoreScreenParticleColorizer.cs - A particle system is null!");
            return;
        }
        ParticleSystem.MainModule main = p.main;
        switch (main.startColor.mode) {
            case ParticleSystemGradientMode.Color:
                main.startColor = c;
                break;
            case ParticleSystemGradientMode.TwoGradients:
                Gradient grad = new Gradient();
                grad.SetKeys(new GradientColorKey[] { new GradientColorKey(c, 0.0f), new GradientColorKey(Color.white, 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.0f, 1.0f) });
                main.startColor = grad;
                break;
                
            default:
                // Display which type of particle system it is using
                Debug.LogWarning("ScoreScreenParticleColorizer.cs - Particle system is using unexpected particle type: " + main.startColor.mode.ToString());
                break;
        }
        p.Play();
    }
}
