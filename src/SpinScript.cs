using UnityEngine;

/// <summary>
/// Use to spin models e.g. for pickups.
/// USed to store gems and the lights at the start of levels.
/// </summary>
public class SpinScript : MonoBehaviour
{
    [SerializeField]
    private Vector3 RotationPerSecond = new Vector3(10, 10, 10);

    void Update()
    {
        //Multiply by deltaTime, so that it won't update based on framerate.
        Vector3 rotationThisFrame = RotationPerSecond * Time.deltaTime;

        //Rotate by the vector specified on the this.gameObject
        gameObject.GetComponent<Transform>().Rotate(rotationThisFrame);
    }
}
