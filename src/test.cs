/*
 * On Awake, sets each material's render queue from m_queues by index, stopping at the shorter
 * array; by default only the first material gets queue 3000.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class test : MonoBehaviour
{
	[SerializeField]
	protected int[] m_queues = new int[]{3000};

	protected void Awake()
	{
		var mats = GetComponent<Renderer>().materials;
		for (var i = 0; i < mats.Length && i < m_queues.Length; ++i)
		{
			mats[i].renderQueue = m_queues[i];
		}
	}
}
