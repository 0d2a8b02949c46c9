/*
 * A trigger that turns back or halts moving obstacles that enter it, depending on stopOnArrival.
 */
using UnityEngine;

public class MovingTarget : MonoBehaviour
{
    public bool stopOnArrival = false;

    private void OnTriggerEnter(Collider other)
    {
        //If object is a movable object (or a wall), reverse it
        if (other.gameObject.tag == "MovingObject" || (other.gameObject.transform.parent != null && other.gameObject.transform.parent.gameObject.tag == "Obstacle"))
        {
            if(!stopOnArrival)
            {
                other.gameObject.GetComponentInParent<MovingObstacle>().ReverseMovement();
            } else
            {
                // SendMessageUpwards reaches StopMovement on the entering object or on any of its
                // parents.
                other.gameObject.SendMessageUpwards("StopMovement");
            }
            
        }
    }
}
