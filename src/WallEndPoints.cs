/*
 * This trigger zone turns off wall sticking for an object tagged "Player" while it is inside and
 * turns it back on when it leaves. The player must carry PlayerMovement.
 */
using UnityEngine;

public class WallEndPoints : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
            SetCanStick(false, other.gameObject);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
            SetCanStick(true, other.gameObject);
    }

    private void SetCanStick(bool value, GameObject player)
    {
        player.GetComponent<PlayerMovement>().canStick = value;
    }
}
