/*
 * Singleton exposing the OnRespawn delegate; a second instance destroys its whole GameObject.
 */
using UnityEngine;

public class RespawnManager : MonoBehaviour
{
	public static RespawnManager Instance;

	public delegate void TriggerReset();
	public TriggerReset OnRespawn;

	private void Awake()
	{
		if (Instance == null) {
			Instance = this;
		} else {
			Destroy(gameObject);
		}
	}
}
