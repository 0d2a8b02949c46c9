using UnityEngine;

public class MultiPlatformSetProperty : MonoBehaviour {

	GameObject platformChild;
	
	void Start()
	{
		//Platform properties such as speedy, bouncy and sticky will be set by the child object
		platformChild = transform.GetChild(0).gameObject;
	}
	
	void Update()
	{
		SetMultiPlatform();
	}

	void SetMultiPlatform()
	{
		//Check child object for property then set each platform in the group
		if(platformChild.GetComponent<PlatformProperties>().speedy == true)
		{
			foreach(Transform child in transform)
			{
				child.GetComponent<PlatformProperties>().SetSpeedy();
			}
		}
		else if(platformChild.GetComponent<PlatformProperties>().bouncy == true)
		{
			foreach(Transform child in transform)
			{
				child.GetComponent<PlatformProperties>().SetBouncy();
			}
		}
		else if(platformChild.GetComponent<PlatformProperties>().sticky == true)
		{
			foreach(Transform child in transform)
			{
				child.GetComponent<PlatformProperties>().SetSticky();
			}
		}
	}
}
