using UnityEngine;

public class MultiCollider : MonoBehaviour {
	public PhysicMaterial playerMaterial;
	public PhysicMaterial joinedMaterial;
	
	void Start()
	{
		// Keeps the joined trigger volume from blocking raycasts aimed at the platforms inside it.
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
	}

	void Update()
	{
		//Set the same platform property for all joined platforms
		foreach(Transform child in transform)
		{
			if(child.gameObject.GetComponent<PlatformProperties>().speedy == true)
			{
				foreach(Transform obj in transform)
				{
					obj.gameObject.GetComponent<PlatformProperties>().speedy = true;
				}
				break;
			}
			else if(child.gameObject.GetComponent<PlatformProperties>().bouncy == true)
			{
				foreach(Transform obj in transform)
				{
					obj.gameObject.GetComponent<PlatformProperties>().bouncy = true; 
				}
				break;
			}
			else if(child.gameObject.GetComponent<PlatformProperties>().sticky == true)
			{
				foreach(Transform obj in transform)
				{
					obj.gameObject.GetComponent<PlatformProperties>().sticky = true;
				}
				break;
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			// Set globally, not per object, so it affects every collider until the player leaves
			// the trigger.
			Physics.defaultContactOffset = 0.00000001f; //this is needed so that the bounce and jump forces stay at maximum when colliding between joined platforms
			other.material = joinedMaterial;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			Physics.defaultContactOffset = 0.01f;
			other.material = playerMaterial;
		}
	}
}
