/*
 * Moves an object at a constant speed along one local direction. Movement starts after a delay and
 * can be reversed or stopped by other objects, such as MovingTarget.
 */
using UnityEngine;

public class MovingObstacle : MonoBehaviour
{
    public bool xAxis = false;
    public bool yAxis = false;
    public bool zAxis = false;
    public float speed = 50f;
    public float movementDelay = 0f;
    public bool reverse = false;
    /// <summary>
    /// Starts true, so nothing moves until Invoke calls StartMovement after movementDelay.
    /// </summary>
    private bool stopMoving = true;

    private void Awake()
    {
        //Ignore obstacles, as they're unmovable for objects 
        if(gameObject.tag != "Obstacle")
        {
            // MovingTarget reverses or stops only objects with this tag, or objects whose parent
            // is tagged Obstacle.
            gameObject.tag = "MovingObject";
        }
    }

    private void Start()
    {
        Invoke("StartMovement", movementDelay);
    }

    // Update is called once per frame
    void Update()
    {
        if(stopMoving)
        {
            return;
        }
        // Only the first set flag, in the order x, y, z, is used; the xAxis flag moves along local
        // forward and zAxis along local right. Speed is scaled by Time.deltaTime, so it is
        // distance per second.
        if(xAxis)
        {
            if(!reverse)
            {
                transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
            } else
            {
                transform.Translate(Vector3.back * speed * Time.deltaTime, Space.Self);
            }
        }
        else if(yAxis)
        {
            if (!reverse)
            {
                transform.Translate(Vector3.up * speed * Time.deltaTime, Space.Self);
            }
            else
            {
                transform.Translate(Vector3.down * speed * Time.deltaTime, Space.Self);
            }
        }
        else if(zAxis)
        {
            if (!reverse)
            {
                transform.Translate(Vector3.right * speed * Time.deltaTime, Space.Self);
            }
            else
            {
                transform.Translate(Vector3.left * speed * Time.deltaTime, Space.Self);
            }
        }
    }

    public void ReverseMovement()
    {
        reverse = !reverse;
    }

    public void StopMovement()
    {
        stopMoving = true;
    }

    public void StartMovement()
    {
        stopMoving = false;
    }
}
