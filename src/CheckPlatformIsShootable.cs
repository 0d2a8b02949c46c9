/*
 * Each frame this casts a ray from the main camera along its view, up to PlayerShooting's
 * maxDistance, and sets the crosshair's look. An unlocked modifiable platform shows bright, a
 * locked one grey, and any other hit or no hit faded. Start caches the camera, the distance and
 * the Crosshair component of the object named "Crosshair", so that object must exist when Start
 * runs.
 */
using UnityEngine;

public class CheckPlatformIsShootable : MonoBehaviour
{          
    Camera                      cameraObject;
    float                       maxDistance;
    RaycastHit                  hit;
    GameObject                  crosshair;
    int                         layerMask;

    private Crosshair           crosshairScript;

    void Start()
    {
        maxDistance         = GetComponent<PlayerShooting>().maxDistance;
        crosshair           = GameObject.Find("Crosshair");
        crosshairScript     = crosshair.GetComponent<Crosshair>();
        cameraObject        = Camera.main;

        SetupLayerMask();        
    }

    void SetupLayerMask()
    {
        // The mask covers every layer except layer 8, so the ray passes through objects on that
        // layer.
        layerMask   = 1 << 8;
        layerMask   = ~layerMask;
    }

    void Update()
    {
        if (crosshair != null && crosshairScript != null)
            RaycastCheck();          
    }

    void RaycastCheck()
    {
        Ray ray = new Ray(cameraObject.transform.position, cameraObject.transform.forward);
        if (Physics.Raycast(ray, out hit, maxDistance, layerMask))
        {           
            if (hit.collider.tag == "Modifiable" || 
                hit.collider.tag == "ModifiableWall" || 
                hit.collider.tag == "MultiPlatform")
            {
                GameObject platform = hit.transform.gameObject;

                if (platform.tag == "MultiPlatform")
                {
                    // A MultiPlatform's PlatformProperties is read from its child at index 1, so
                    // it needs at least two children.
                    platform = platform.transform.GetChild(1).gameObject;
                }

                // Every object with one of the three tags must carry PlatformProperties, or this
                // lookup yields null.
                if (!platform.GetComponent<PlatformProperties>().Locked)
                    crosshairScript.SetBright();
                else
                    crosshairScript.SetGrey();
            }
            else
            {
                crosshairScript.SetFaded();
            }
        }
        else
        {
            crosshairScript.SetFaded();
        }   
     
    }
}
