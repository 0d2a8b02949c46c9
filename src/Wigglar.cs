/*
 * Lights an object's emission and shows its child objects when Activate is called. Awake takes the
 * renderer's material, fills particles with every direct child, hides them and sets the emission
 * black. On a ReloadManager reload (subscribed in Start, removed in OnDestroy), only the emission
 * returns to black; the children keep their state.
 */
using UnityEngine;

public class Wigglar : MonoBehaviour {
    Material mat;
    Color activatedColor;
    Color deactivatedColor;

    public GameObject[] particles;

    void Awake() {
        mat = GetComponent<MeshRenderer>().material;
        SetColors();
        InitWigglar();
    }

    void Start() {
        ReloadManager.Instance.OnReload += ResetWigglar;
    }

    void OnDestroy() {
        ReloadManager.Instance.OnReload -= ResetWigglar;
    }

    void InitWigglar() {
        SetParticleArray();
        ActivateParticles(false);
        DeactivateMaterial();
    }

    void ResetWigglar() {
        DeactivateMaterial();
    }

    void SetParticleArray() {
        // Overwrites any particles assigned in the Inspector with the current direct children.
        particles = new GameObject[transform.childCount];
        for(int i = 0; i < transform.childCount; ++i) {
            particles[i] = transform.GetChild(i).gameObject;
        }
    }
    
    void SetColors() {
        // Activated emission is a light grey; black emission gives no glow.
        activatedColor = new Color(0.8f,0.8f,0.8f);
        deactivatedColor = new Color(0, 0, 0);
    }

    void ActivateMaterial() {
        SetWigglarEmissionColor(activatedColor);
    }

    void DeactivateMaterial() {
        SetWigglarEmissionColor(deactivatedColor);
    }

    void SetWigglarEmissionColor(Color color) {
        if (mat != null) { //If material exists, no point setting it otherwise.
            mat.SetColor("_EmissionColor", color);
        }
    }

    void ActivateParticles(bool active = true) {
        for(int i = 0; i < particles.Length; ++i) {
            particles[i].SetActive(active);
        }
    }

    public void Activate() {
        ActivateMaterial();
        ActivateParticles(true);
    }

}
