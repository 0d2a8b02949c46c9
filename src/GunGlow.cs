/*
 * This sets the emission colour on the teeth renderer's shared material, and the public methods
 * pick white or one of three inspector colours. Because the material is shared, the change reaches
 * every renderer using it and, in the editor, stays on the material asset, so destroy and quit
 * reset it to white.
 */
using UnityEngine;

public class GunGlow : MonoBehaviour
{
    public GameObject teeth;
    Material sharedMat;

    /// <summary>
    /// HDR colour pickers without alpha, allowing brightness from 0 to 8 so the glow can exceed 1.
    /// </summary>
    [ColorUsage(false, true, 0, 8, 0.125f, 3)]
    public Color blueGlow;
    [ColorUsage(false, true, 0, 8, 0.125f, 3)]
    public Color redGlow;
    [ColorUsage(false, true, 0, 8, 0.125f, 3)]
    public Color yellowGlow;

    void Awake()
    {
        sharedMat = teeth.GetComponent<Renderer>().sharedMaterial;
    }

    void OnDestroy()
    {
        BarrelGlowWhite();
    }

    void OnApplicationQuit()
    {
        BarrelGlowWhite();
    }

    public void BarrelGlowWhite()
    {
        ChangeGunGlowColor(Color.white);
    }

    public void BarrelGlowBlue()
    {
        ChangeGunGlowColor(blueGlow);
    }

    public void BarrelGlowRed()
    {
        ChangeGunGlowColor(redGlow);
    }

    public void BarrelGlowYellow()
    {
        ChangeGunGlowColor(yellowGlow);
    }

    private void ChangeGunGlowColor(Color color)
    {
        sharedMat.SetColor("_EmissionColor", color);
    }    
}
