/*
 * Pulls the player toward a "Pull Destination" object under the parent's "EndLevelPortal" while
 * the player is inside this trigger. Entering sets onPullTrigger, flags the player's
 * FilterController, plays a clip when the audio manager exists and remembers the player. Update
 * then pushes that player every frame until it exits or its object is gone, and PlayerExitsTrigger
 * clears both flags.
 */
using UnityEngine;

public class PlayerSuction : MonoBehaviour {

	bool onPullTrigger;
    Transform player;
    Transform portalDestination;

    GameObject collidingPlayer;

    public float pullForce = 25;

    void Start()
    {
        portalDestination = transform.parent.Find("EndLevelPortal").Find("Pull Destination").transform;
    }
	
	void Update()
	{
        if (onPullTrigger == true)
        {
            if (collidingPlayer != null)
            {
                if (onPullTrigger == true)
                {
                    // The direction is not normalized, so the force grows with distance: a player
                    // 2 units away gets 25 * 2 = 50 with the default pullForce.
                    Vector3 direction = portalDestination.position - collidingPlayer.transform.position;
                    collidingPlayer.GetComponent<Rigidbody>().AddForce(pullForce * direction);
                }
            }
            else
            {
                // A destroyed player compares equal to null in Unity, so the pull flags are
                // cleared here instead of waiting for an exit event.
                PlayerExitsTrigger();
            }
        }
	}


    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            onPullTrigger = true;
            collider.GetComponentInChildren<FilterController>().onPortalPull = true;
            
			if (GameAudioManager.Instance != null)
			{
				GameAudioManager.Instance.PlayEndPortalClip();
			}

            collidingPlayer = collider.gameObject;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            PlayerExitsTrigger();
        }
    }

    void PlayerExitsTrigger()
    {
        onPullTrigger = false;

        if (collidingPlayer != null)
        {
            collidingPlayer.GetComponentInChildren<FilterController>().onPortalPull = false;
        }
    }
}
