/*
 * Component with only an empty constructor; it adds no behaviour.
 */
using UnityEngine;

public class LevelNamesCorrectnessTest : MonoBehaviour
{
    public LevelNamesCorrectnessTest()
    {
    }
}
