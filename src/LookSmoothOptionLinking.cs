/*
 * Holds one shared instance and a delegate that other code can subscribe to for look-smoothing
 * updates.
 */
using UnityEngine;

public class LookSmoothOptionLinking : MonoBehaviour 
{
    public static LookSmoothOptionLinking Instance;

    public delegate void UpdateLookSmooth();
    public UpdateLookSmooth OnUpdateLookSmooth;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second copy removes its whole GameObject, not just this component.
            Destroy(gameObject);
        }
    }


}
