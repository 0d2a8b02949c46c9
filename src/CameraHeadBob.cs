/*
 * This moves the object's local Y along a sine wave around midpoint while horizontal or vertical
 * is non-zero, and returns it to midpoint when both are zero. The phase advances by bobbingSpeed
 * each frame rather than by elapsed time, so the bob rate follows the frame rate, and the phase
 * wraps at 2π.
 */
using UnityEngine;

public class CameraHeadBob : MonoBehaviour
{       
    private float       timer;
    public  float       horizontal;
    public  float       vertical;
    public  float       bobbingSpeed = 0.18f;
    public  float       bobbingAmount = 0.2f;
    public  float       midpoint = 2.0f;

    private float       waveslice;

    void Update()
    {
        waveslice           = 0f;
        Vector3 cameraPos   = transform.localPosition;        

        if (Mathf.Abs(horizontal) == 0 && Mathf.Abs(vertical) == 0)
            timer = 0.0f;
        else
        {
            // The sine is sampled before the timer advances, so the first moving frame gives
            // sin(0) = 0 and the object stays at midpoint.
            waveslice = Mathf.Sin(timer);
            timer = timer + bobbingSpeed;

            if (timer > Mathf.PI * 2)
                timer = timer - (Mathf.PI * 2);            
        }

        if (waveslice != 0)
        {
            float   updatePos   = waveslice * bobbingAmount;
            float   totalAxes   = Mathf.Abs(horizontal) + Mathf.Abs(vertical);

            // Keeping the bobbing amount constant regardless if the speed changes or not
            totalAxes           = Mathf.Clamp(totalAxes, 5, 5);
            // With the clamp fixed at 5, the offset is sin * 0.2 * 5 with the defaults, which
            // swings between -1 and +1 around midpoint.
            updatePos           = totalAxes * updatePos;
            cameraPos.y         = midpoint + updatePos;
        }
        else
        {
            cameraPos.y = midpoint;
        }

        transform.localPosition = cameraPos;
    }
}
