/*
 * Singleton holding OnUpdateState, the callback Checkpoint fires so subscribers save state.
 */
using UnityEngine;

public class ObjectStateManager : MonoBehaviour
{
	public static ObjectStateManager Instance;

	public delegate void UpdateState();
	public ObjectStateManager.UpdateState OnUpdateState;

	private void Awake()
	{
		if (Instance == null) {
			Instance = this;
		} else {
			Destroy(gameObject);
		}
	}
}
