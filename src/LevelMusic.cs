/*
 * Keeps a single music object across scene loads: an instance persists only if the tag lookup
 * returns it, and otherwise destroys itself.
 */
using UnityEngine;

public class LevelMusic : MonoBehaviour {
	private GameObject otherSound;
	static bool AudioBegin = false;

    private void Awake()
    {
		otherSound = GameObject.FindGameObjectWithTag("LevelMusic");
		if(otherSound == gameObject){
			if (!AudioBegin)
			{
				DontDestroyOnLoad(gameObject);
				AudioBegin = true;
			}
		} else {
			Destroy(this.gameObject);
		}
    }
}
