/*
 * Shows a coloured projection of a platform. Start copies the platform's rotation and hides the
 * mesh. SetColour, called by Switch, grows the mesh from zero scale, shows it, and tints the
 * material and both particle systems. The particles are shown while the mesh is hidden and hidden
 * while it shows. Awake caches the material and the authored scale before anything changes them.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SwitchPlatformProjection : MonoBehaviour 
{
	public Transform platformTransform;
	public MeshRenderer mesh;
	public GameObject particles;

	Color blueTint;
	Color redTint;
	Color yellowTint;
	Color blueEmission;
	Color redEmission;
	Color yellowEmission;

	Material mat;

	/// <summary>
	/// Taken in Awake, before ScaleUpProjection sets the scale to zero, so it holds the authored
	/// size.
	/// </summary>
	Vector3 finalScale;



	public enum ProjectionColor
	{
		blue,
		red,
		yellow
	}

	void Awake()
	{
		GetReferences();
		SetColors();
	}

	void Start()
	{
		Init();
	}

	void GetReferences()
	{
		mat = mesh.material;
		finalScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}
		
	void SetColors()
	{
		// The blue tint's green is 100/255 ≈ 0.39.
		blueTint = new Color(0.0f, 100.0f / 255.0f, 1.0f, 1.0f);
		redTint = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		yellowTint = new Color(1.0f, 1.0f, 0.0f, 1.0f);

		blueEmission = new Color(0.0f, 0.25f, 80.0f / 255.0f, 1.0f);
		yellowEmission = new Color(0.23529412f, 0.23529412f, 0.0f, 1.0f);
		redEmission = new Color(0.27058825f, 0.0f, 0.0f, 1.0f);
	}

	void Init()
	{
		SetInitRotation();
		// The particles are hidden only when the mesh starts enabled; otherwise the early return
		// in ActivateProjection leaves them unchanged.
		ActivateProjection(false, true);
	}

	void SetInitRotation()
	{
		transform.localRotation = platformTransform.localRotation;
	}

	public void ActivateProjection(bool activate, bool forceNoParticles = false)
	{
		// Does nothing when the mesh is already in the requested state, so repeated SetColour
		// calls do not restart the scale-up.
		if (mesh.enabled == activate) return;

		if (activate) ScaleUpProjection();

		mesh.enabled = activate;
		if (forceNoParticles) particles.SetActive(false);
		else particles.SetActive(!activate);
	}

	void ScaleUpProjection()
	{
		// Starting from zero lets scaleTo grow the projection to finalScale, with a time of 0.5
		// passed.
		transform.localScale = Vector3.zero;
		float time = 0.5f;
		transform.scaleTo(time, finalScale, false);
	}

	public void SetColour(ProjectionColor projectionColor)
	{
		ActivateProjection(true);

		Color tint = GetProjectionColor(projectionColor);
		Color emission = GetProjectionEmission(projectionColor);

		SetProjectionColor(tint, emission);
		SetParticleColors(tint, emission);
	}

	void SetProjectionColor(Color tintColor, Color emissionColor)
	{
		if (mat != null)
		{
			mat.SetColor("_Color", tintColor);
			mat.SetColor("_EmissionColor", emissionColor);
		}
	}

	void SetParticleColors(Color tintColor, Color emissionColor)
	{
		if (particles != null)
		{
			ParticleSystem particleSystem = particles.GetComponent<ParticleSystem>();
			// The secondary system must be the first child of the particles object.
			ParticleSystem secondaryParticles = particles.transform.GetChild(0).GetComponent<ParticleSystem>();

			ParticleSystem.MainModule main = particleSystem.main;
			ParticleSystem.MainModule secondaryMain = secondaryParticles.main;

			ParticleSystemRenderer renderer = particles.GetComponent<ParticleSystemRenderer>();
			Material particleMat = renderer.material;

			// Uses the emission's rgb at full alpha; blue gives (0, 0.25, about 0.31, 1).
			Color particleColour = new Color(emissionColor.r, emissionColor.g, emissionColor.b, 1.0f);

			main.startColor = particleColour;
			secondaryMain.startColor = particleColour;
			


			particleMat.SetColor("_Color", tintColor);
			particleMat.SetColor("_EmissionColor", emissionColor);
		}
	}

	Color GetProjectionColor(ProjectionColor projectionColor)
	{
		// White is returned for any value outside the three cases.
		Color color = Color.white;
		switch (projectionColor)
		{
		case ProjectionColor.blue:
			color = blueTint;
			break;
		case ProjectionColor.red:
			color = redTint;
			break;
		case ProjectionColor.yellow:
			color = yellowTint;
			break;
		}
		return color;
	}

	Color GetProjectionEmission(ProjectionColor projectionColor)
	{
		Color emission = Color.white;
		switch (projectionColor)
		{
		case ProjectionColor.blue:
			emission = blueEmission;
			break;
		case ProjectionColor.red:
			emission = redEmission;
			break;
		case ProjectionColor.yellow:
			emission = yellowEmission;
			break;
		}
		return emission;
	}
}
