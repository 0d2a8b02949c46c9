/*
 * Holds one static debug flag, false by default and shared by all code.
 */
using UnityEngine;

public class GameDebug : MonoBehaviour {
	public static bool isDebug = false;
}
