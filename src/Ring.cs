/*
 * A SuperChargedPower trigger that launches the player toward bounceTarget, which defaults to the
 * first child. On player entry it runs the base trigger handling and zeroes the player's velocity.
 * It then applies a velocity change of ringForce along the unit direction, sets
 * AlterSpeed.bounceSpeed for 1.5 seconds through a coroutine, shows a red camera bloom and plays
 * audio.
 */
using UnityEngine;
using System.Collections;

public class Ring : SuperChargedPower 
{
	[SerializeField]
	Transform bounceTarget;

	/// <summary>
	/// When true the direction runs from the player to the target, otherwise from the ring to the
	/// target.
	/// </summary>
	public bool playerToTarget;

	Vector3 direction;

	float ringForce = 150;

	/// <summary>
	/// Resolving the target in Awake has it ready before any trigger; with none assigned, the ring
	/// needs at least one child.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();

		if (bounceTarget == null)
		{
			SetChildAsTarget();
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void SetEmissionColor()
	{
		emissionColor = new Color(4.2f, 0, 0);
	}

	void SetChildAsTarget()
	{
		bounceTarget = transform.GetChild(0).transform;
	}

	//Calculate direction between the ring and the target
	void CalculateDirection(Transform origin)
	{
		direction = (bounceTarget.position - origin.position).normalized;
	}

	IEnumerator StopSuperBounceSpeed(AlterSpeed player)	
	{
		yield return new WaitForSeconds(1.5f);
		
		player.bounceSpeed = false;
	}

	void RedVignette()
	{
		FilterController cameraFilter = Camera.main.GetComponent<FilterController>();
		cameraFilter.ActivateColorBloom(FilterController.VignetteColour.Red, false);
	}

	protected override void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			base.OnTriggerEnter(other);

			GameObject player = other.gameObject;

			Transform objectToPull = playerToTarget ? other.gameObject.transform : transform;

			CalculateDirection(objectToPull);
			Rigidbody rb = player.GetComponent<Rigidbody>();
			// Zeroing first makes the launch speed exactly ringForce (150) whatever the incoming
			// speed, since VelocityChange also ignores mass.
			rb.velocity = new Vector3(0f, 0f, 0f);
			rb.AddForce(direction * ringForce, ForceMode.VelocityChange);

			player.GetComponent<AlterSpeed>().bounceSpeed = true;
			RedVignette();
			StartCoroutine(StopSuperBounceSpeed(player.GetComponent<AlterSpeed>()));
			
			GameAudioManager.Instance.PlaySuperRedAudio();
		}
	}

	protected override void OnDrawGizmos() 
	{
		Gizmos.color = Color.red;

		base.OnDrawGizmos();
	}
}
