using UnityEngine;

/// <summary>
/// One animated piece of an unkillable obstacle; animation and particles are off until the
/// controller enables them.
/// </summary>
public class UnkillableObstacleBehaviour : MonoBehaviour 
{
	Animator anim;
	public bool reverseAnimation; 
	public GameObject[] particles;

	void Awake()
	{
		anim = GetComponent<Animator>();
		// Disabled until the player is near. A disabled animator does not keep the Reverse flag, so
		// PlayAnimation sets it again each time it enables the animator.
		anim.enabled = false;
		SetReverse();
	}

	void SetReverse()
	{
		anim.SetBool("Reverse", reverseAnimation);
	}

	public void ActivateVisualEffects(bool activate)
	{
		PlayAnimation(activate);
		EnableParticles(activate);
	}

	void PlayAnimation(bool play)
	{
		anim.enabled = play;
		if (play) SetReverse();
	}


	void EnableParticles(bool enable)
	{
		for (int i = 0; i < particles.Length; ++i)
		{
			particles[i].SetActive(enable);
		}
	}
}
