/*
 * Picks the post-processing profile with or without anti-aliasing from the global setting when the
 * camera starts.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class CameraSettings : MonoBehaviour
{
    public PostProcessingProfile PPWithAntiAliasing;
    public PostProcessingProfile PPWithoutAntiAliasing;
    public PostProcessingBehaviour PPBehaviour;

    private void Start()
    {
        CheckAntiAliasing();
    }


    /// <summary>
    /// Being public, it can be called again after the setting changes to reapply the matching
    /// profile.
    /// </summary>
    public void CheckAntiAliasing()
    {
        if (PersistentSettings.instance.AntiAliasingOn)
        {
            PPBehaviour.profile = PPWithAntiAliasing;
        }
        else
        {
            PPBehaviour.profile = PPWithoutAntiAliasing;
        }
    }
}
