/*
 * Recolours a platform. SetPlatformMaterial swaps the material of a child named "platColour" and
 * does nothing when there is no such child. ClearPlatform does the same and also sets the emission
 * colour of the optional rim and wall-beam objects to white.
 */
using UnityEngine;

public class NewPlatformMaterial : MonoBehaviour 
{
    public GameObject unlockedRim;
    public GameObject unlockedRim2;
    public GameObject unlockedWallBeam;

    public void SetPlatformMaterial(Material material)
    {
        Transform colourChild = transform.Find("platColour");

        if (colourChild != null)
            colourChild.GetComponent<MeshRenderer>().material = material;
    }

    public void ClearPlatform(Material material)
    {
        SetPlatformMaterial(material);

        // Both rims must be assigned; with only one of them set, neither rim is whitened.
        if (unlockedRim != null && unlockedRim2 != null)
        {
            unlockedRim.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
            unlockedRim2.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
        }

        if (unlockedWallBeam != null)
        {
            unlockedWallBeam.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
        }
    }
}
