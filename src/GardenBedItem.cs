using UnityEngine;

/// <summary>
/// An item of the seed menu picked up by the player: applying it sows sowName into entities of type whoItem in
/// state useInState (or into myItem only), or harvests those whose icon matches.
/// </summary>
public class GardenBedItem : MonoBehaviour
{
	public UISprite icon;
	public GameObject myItem;
	public string sowName;
	public PlaintState useInState;
	public EntityTypes whoItem;

	public void UpdatePosition()
	{
	}

	public void Hide()
	{
		if (Control.instance != null && Control.instance.activeItem == this)
		{
			Control.instance.activeItem = null;
		}
	}
}
