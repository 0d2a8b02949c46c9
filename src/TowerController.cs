/*
 * Drives a tower's particle groups and lights from inspector flags. Awake applies every flag once.
 * For each particle group, emission is set to its flag and the systems play only when the flag is
 * true. The Activate methods switch a group on only if its flag is still false, and no method here
 * switches one off. Color changes affect the outer ring and lightning, and steam vents only when
 * UpdateTowerColor is called.
 */
using UnityEngine;

public class TowerController : MonoBehaviour {
	public bool enableSteamVents;
	public ParticleSystem[] steamVents;

	public bool enableOuterRingParticles;
	public ParticleSystem[] outerRingParticles;

	public bool enableLightningParticles;
	public ParticleSystem[] lightning;
	
	public Light[] towerLights;
	public bool enableTowerLights = true;

	/// <summary>
	/// Stays white, so ChangeParticleColorToDefault sets white rather than whatever colors the
	/// systems had in the inspector.
	/// </summary>
	private Color particleStartColor = Color.white;

	private void Awake() {
		// On game start, turn on all particles and lights in the scene.
		EnableParticleSystems();
		EnableLights();
	}

	private void EnableParticleSystems() {
		// Enable Particle systems in scene, which are initially off for performance.
		UpdateSteamVentParticles();
		UpdateOuterRingParticles();
		UpdateLightningParticles();
	}

	public void ChangeParticleColorGreen() {
		ChangeParticleColor(Color.green);
	}

	public void ChangeParticleColorToDefault() {
		ChangeParticleColor(particleStartColor);
	}

	public void UpdateTowerColor(Color color) {
		ChangeParticleColor(color);

		// Also change the steam vents when changing tower color
		for(int i = 0; i < steamVents.Length; i++) {
			// The main module is a struct, but Unity passes writes through it to the particle
			// system; startColor applies to particles emitted after the change.
			var main = steamVents[i].main;
			main.startColor = color;
		}
	}

	private void ChangeParticleColor(Color color) {
		for(int i = 0; i < outerRingParticles.Length; i++) {
			var main = outerRingParticles[i].main;
			main.startColor = color;
		}

		for(int i = 0; i < lightning.Length; i++) {
			var main = lightning[i].main;
			main.startColor = color;
		}
	}

	public void ActivateSteamVents() {
		if(!enableSteamVents) {
			enableSteamVents = true;
			UpdateSteamVentParticles();
		}
	}

	public void ActivateOuterRingParticles() {
		if(!enableOuterRingParticles) {
			enableOuterRingParticles = true;
			UpdateOuterRingParticles();
		}
	}

	public void ActivateLightning() {
		if(!enableLightningParticles) {
			enableLightningParticles = true;
			UpdateLightningParticles();
		}
	}

	private void UpdateSteamVentParticles() {
		UpdateParticleSystem(steamVents, enableSteamVents);
	}

	private void UpdateOuterRingParticles() {
		UpdateParticleSystem(outerRingParticles, enableOuterRingParticles);
	}

	private void UpdateLightningParticles() {
		UpdateParticleSystem(lightning, enableLightningParticles);
	}

	private void UpdateParticleSystem(ParticleSystem[] ps, bool enabled) {
		for(int i = 0; i < ps.Length; i++) {
			EnableParticleEffect(ps[i], enabled);
			// A false flag only turns emission off; Play is not called, and particles already
			// alive finish their lifetime.
			if (enabled) {
				ps[i].Play();
			}
		}
	}

	private void EnableParticleEffect(ParticleSystem ps, bool enabled) {
		var em = ps.emission;
		em.enabled = enabled;
	}

	public void ActivateTowerLights() {
		// This re-applies enableTowerLights without setting it, so the lights stay off while that
		// flag is false.
		EnableLights();
	}

	private void EnableLights() {
		for(int i = 0; i < towerLights.Length; i++) {
			towerLights[i].enabled = enableTowerLights;
		}
	}

	public void ChangeLightColor(Color color) {
		for(int i = 0; i < towerLights.Length; i++) {
			towerLights[i].color = color;
		}
	}
}
