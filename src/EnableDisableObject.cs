/*
 * Activates or deactivates whichever GameObject is passed in; a null argument throws.
 */
using UnityEngine;

public class EnableDisableObject : MonoBehaviour
{
    public void EnableObject(GameObject ObjectToEnable)
    {
        ObjectToEnable.SetActive(true);
    }

    public void DisableObject(GameObject ObjectToDisable)
    {
        ObjectToDisable.SetActive(false);
    }
}
