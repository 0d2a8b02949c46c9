/*
 * Plays the switch visual's particles and Activate animation; Reset hides the particles and
 * rebinds the animator to StartUp.
 */
using UnityEngine;

public class SwitchPiece : MonoBehaviour 
{
	public ParticleSystem activationParticles;
	public Animator anim;

	public void Activate()
	{
		activationParticles.gameObject.SetActive(true);
		anim.SetTrigger("Activate");
	}

	public void Reset()
	{
		activationParticles.gameObject.SetActive(false);
		anim.Rebind();
		anim.Play("StartUp");
	}
}
