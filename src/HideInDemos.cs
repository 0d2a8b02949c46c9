/*
 * Declares a component with no members, so it adds no behaviour of its own.
 */
using UnityEngine;

public class HideInDemos : MonoBehaviour {
}
