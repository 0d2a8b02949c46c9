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
		// Disabled until the player is near; the Reverse flag is set now and kept for when it is
		// enabled.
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
	}


	void EnableParticles(bool enable)
	{
		for (int i = 0; i < particles.Length; ++i)
		{
			particles[i].SetActive(enable);
		}
	}
}
