using UnityEngine;

/// <summary>
/// An item of the seed menu. Pressed, it becomes Control's active item: the menu's other items hide and it follows
/// the pointer while it is held, sowing sowName into entities of type whoItem in state useInState, or harvesting
/// those whose icon matches. Let go, it leaves the menu: an item tied to one object (myItem, a factory or wild dock)
/// starts its job there, any other closes the menus and clears the target.
/// </summary>
public class GardenBedItem : MonoBehaviour
{
	public UISprite icon;
	public GameObject myItem;
	public string sowName;
	public PlaintState useInState;
	public EntityTypes whoItem;

	void OnPress(bool pressed)
	{
		if (!pressed)
		{
			if (Control.instance.activeItem == this)
			{
				Control.instance.leaveMenu();
				Hide();
			}
			return;
		}
		Control.GUIClick = true;
		GUID.SeedMenu.visibleChilds(false);
		gameObject.SetActive(true);
		Control.instance.activeItem = this;
	}

	public void UpdatePosition()
	{
		transform.position = Input.mousePosition;
	}

	public void Hide()
	{
		if (Control.instance != null && Control.instance.activeItem == this)
		{
			Control.instance.activeItem = null;
		}
	}
}
