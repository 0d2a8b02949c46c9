#define USE_BRIGHT_CROSSHAIRS

using System.Collections;
using UnityEngine;

public class Crosshair : MonoBehaviour
{
	public Texture2D blueCrosshair;
	public Texture2D blueHitMarker;

    // blue to
	public Texture2D blueToRed;
	public Texture2D blueToYellow;

	public Texture2D redCrosshair;
	public Texture2D redHitMarker;

    // red to
    public Texture2D redToBlue;
    public Texture2D redToYellow;

	public Texture2D yellowCrosshair;
	public Texture2D yellowHitMarker;

    // yellow to
	public Texture2D yellowToBlue;
	public Texture2D yellowToRed;

	public Texture2D greyTriangle;
	public Texture2D greyCircle;
	public Texture2D greySquare;
	
    private Texture2D crosshairTexture;
	private Rect position;

	private bool originalOn = true;

	float morphDelayTime;
	Coroutine ColorRoutine;

	void Start()
	{
		UpdateCrosshairPosition();
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		morphDelayTime = 45f / 1000.0f;
	}

    public void UpdateCrosshairPosition()
    {
        position = new Rect(
            (Screen.width - (blueCrosshair.width / 2)) / 2,
            (Screen.height - (blueCrosshair.height / 2)) / 2,
            blueCrosshair.width / 2,
            blueCrosshair.height / 2
        );
    }

	public enum CrosshairColor { Red, Yellow, Blue, Clear };

	void OnGUI()
	{
		if (Time.timeScale != 0 && originalOn)
		{
			if (crosshairTexture != null) { GUI.DrawTexture(position, crosshairTexture); }
		}
	}

	public void SetGrey()
	{
		// Executes with mouseover
		// if 'freeze on mouseover' is enabled
		SetFaded();
	}

	public void SetFaded()
	{
		// Executes to cancel SetBright()
		// executes with mouseout
		// if 'freeze on mouseover' is enabled
		if (crosshairTexture == blueHitMarker || crosshairTexture == greySquare) {
			crosshairTexture = blueCrosshair;
		} else if (crosshairTexture == redHitMarker || crosshairTexture == greyCircle) {
			crosshairTexture = redCrosshair;
		} else if (crosshairTexture == yellowHitMarker || crosshairTexture == greyTriangle) {
			crosshairTexture = yellowCrosshair;
		}
	}

	public void SetBright()
	{
		// executes with fire input
		// case 'freeze on mouseover' is enabled
		// and Mouse0 is pressed down
#if USE_BRIGHT_CROSSHAIRS
		if (crosshairTexture == blueCrosshair || crosshairTexture == greySquare)		
		{
			crosshairTexture = blueHitMarker;
		}
		else if (crosshairTexture == redCrosshair || crosshairTexture == greyCircle)
		{
			crosshairTexture = redHitMarker;
		}
		else if (crosshairTexture == yellowCrosshair || crosshairTexture == greyTriangle)
		{
			crosshairTexture = yellowHitMarker;
		}
#endif // USE_BRIGHT_CROSSHAIRS
	}

	public IEnumerator SetBlue()
	{
		// Executes after pressing the blue button or 
		// with mouseout if 'freeze on mouseover' is disabled
		if (crosshairTexture == redCrosshair || crosshairTexture == redHitMarker)
		{
			crosshairTexture = redToBlue;
			yield return new WaitForSeconds(morphDelayTime);
		}
		else if (crosshairTexture == yellowCrosshair || crosshairTexture == yellowHitMarker)
		{
			crosshairTexture = yellowToBlue;
			yield return new WaitForSeconds(morphDelayTime);
		}
		crosshairTexture = blueCrosshair;
	}

	public IEnumerator SetRed()
	{
		// Executes after pressing the red button or 
		// with mouseout if 'freeze on mouseover' is disabled
		if (crosshairTexture == blueCrosshair || crosshairTexture == blueHitMarker)
		{
			crosshairTexture = blueToRed;
			yield return new WaitForSeconds(morphDelayTime);
		}
		else if (crosshairTexture == yellowCrosshair || crosshairTexture == yellowHitMarker)
		{
			crosshairTexture = yellowToRed;
			yield return new WaitForSeconds(morphDelayTime);
		}
		crosshairTexture = redCrosshair;
	}

	public IEnumerator SetYellow()
	{
		// Executes after pressing the yellow button or 
		// with mouseout if 'freeze on mouseover' is disabled
		if (crosshairTexture == blueCrosshair || crosshairTexture == blueHitMarker)
		{
			crosshairTexture = blueToYellow;
			yield return new WaitForSeconds(morphDelayTime);
		}
		else if (crosshairTexture == redCrosshair || crosshairTexture == redHitMarker)
		{
			crosshairTexture = redToYellow;
			yield return new WaitForSeconds(morphDelayTime);
		}
		crosshairTexture = yellowCrosshair;
	}

	public void SetColor(CrosshairColor NewColor)
	{
		if(ColorRoutine != null) { StopCoroutine(ColorRoutine); }

		switch (NewColor)
		{
			case CrosshairColor.Blue:
				ColorRoutine = StartCoroutine(SetBlue());
				break;

			case CrosshairColor.Yellow:
				ColorRoutine = StartCoroutine(SetYellow());
				break;

			case CrosshairColor.Red:
				ColorRoutine = StartCoroutine(SetRed());
				break;

			default:
				SetClear();
				break;
		}
	}

	public void SetClear()
	{
		crosshairTexture = null;
	}
}
