/*
 * While enabled, answers PickUp.pickedUpItem: when the event's resource type matches Type, it
 * passes this GameObject to the event's callback.
 */
using UnityEngine;

public class UIPickUpHandler : MonoBehaviour {

	public ResourceManager.ResourceType Type;

	private void OnEnable()
	{
		PickUp.pickedUpItem += HandlepickedUpItem;
	}

	private void OnDisable()
	{
		PickUp.pickedUpItem -= HandlepickedUpItem;
	}

	private void HandlepickedUpItem (ResourceManager.ResourceType type , System.Action<GameObject> callback)
	{
		if(type == Type)
		{
			callback(gameObject);
		}
	}

}
