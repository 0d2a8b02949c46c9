/*
 * Colours the second material (index 1) of the left and right strut renderers to match an obstacle
 * type, and remembers the last colour. A flicker blanks the emission to black for a while and then
 * restores that colour. SetStrutBlack cancels any pending flicker, so a late restore cannot
 * overwrite the black. Awake caches the renderers and fills in the colour values.
 */
using UnityEngine;
using System.Collections;

public class StrutColour : MonoBehaviour 
{
	public GameObject leftStrut; 
	public GameObject rightStrut; 

	public Texture speedyStrutMat;
	public Texture bouncyStrutMat;
	public Texture stickyStrutMat;




	/// <summary>
	/// Components above 1 give a brighter-than-white emission; alpha stays 0 because only r, g and
	/// b are assigned.
	/// </summary>
	private Color blue;
	private Color red;
	private Color yellow;
	private Color currentColor;
	private Renderer leftStrutRenderer;
	private Renderer rightStrutRenderer;

	void Awake()
	{
		leftStrutRenderer = leftStrut.GetComponent<Renderer>();
		rightStrutRenderer = rightStrut.GetComponent<Renderer>();
		SetColors();
	}
		
	void SetColors()
	{
		blue.r = 0.0f;
		blue.g = 0.0f;
		blue.b = 1.902882f;

		red.r = 1.902882f;
		red.g = 0.0f;
		red.b = 0.0f;

		yellow.r = 1.902882f;
		yellow.g = 1.692909f;
		yellow.b = 0.0f;
	}

	public void SetStrutSpeedy()
	{
		// Each renderer needs at least two materials, since index 1 is used.
		leftStrutRenderer.materials[1].SetTexture("_MainTex", speedyStrutMat);
		rightStrutRenderer.materials[1].SetTexture("_MainTex", speedyStrutMat);
		leftStrutRenderer.materials[1].SetColor("_EmissionColor", blue);
		rightStrutRenderer.materials[1].SetColor("_EmissionColor", blue);
		currentColor = blue;
	}

	public void SetStrutBouncy()
	{
		leftStrutRenderer.materials[1].SetTexture("_MainTex", bouncyStrutMat);
		rightStrutRenderer.materials[1].SetTexture("_MainTex", bouncyStrutMat);
		leftStrutRenderer.materials[1].SetColor("_EmissionColor", red);
		rightStrutRenderer.materials[1].SetColor("_EmissionColor", red);
		currentColor = red;
	}

	public void SetStrutSticky()
	{
		leftStrutRenderer.materials[1].SetTexture("_MainTex", stickyStrutMat);
		rightStrutRenderer.materials[1].SetTexture("_MainTex", stickyStrutMat);
		leftStrutRenderer.materials[1].SetColor("_EmissionColor", yellow);
		rightStrutRenderer.materials[1].SetColor("_EmissionColor", yellow);
		currentColor = yellow;
	}

	/// <summary>
	/// Unkillable obstacles hide their struts instead of recolouring them.
	/// </summary>
	public void SetStrutUnkillable()
	{
		leftStrut.SetActive(false);
		rightStrut.SetActive(false);
	}

	public void SetStrutBlack()
	{
		// Stops a running FlickerStruts, whose restore step would otherwise bring the colour back
		// after the wall went dark.
		StopAllCoroutines();
		leftStrutRenderer.materials[1].SetColor("_EmissionColor", Color.black);
		rightStrutRenderer.materials[1].SetColor("_EmissionColor", Color.black);
	}

	public void StartStrutFlicker(float duration)
	{
		StartCoroutine(FlickerStruts(duration));
	}

	IEnumerator FlickerStruts(float duration)
	{
		// Captured before the wait, so a Set call made during the flicker is overwritten by this
		// colour when the wait ends.
		Color initColor = currentColor;

		leftStrutRenderer.materials[1].SetColor("_EmissionColor", Color.black);
		rightStrutRenderer.materials[1].SetColor("_EmissionColor", Color.black);

		yield return new WaitForSeconds(duration);

		leftStrutRenderer.materials[1].SetColor("_EmissionColor", initColor);
		rightStrutRenderer.materials[1].SetColor("_EmissionColor", initColor);
	}
}
