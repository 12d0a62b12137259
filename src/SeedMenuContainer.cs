using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu of items that can be used on the selected entity, built from itemPrefab by init.
/// </summary>
public class SeedMenuContainer : MonoBehaviour
{
	public GardenBedItem itemPrefab;
	List<GardenBedItem> items = new List<GardenBedItem>();

	/// <summary>
	/// The item tied to one object has reached it: the rest of the menu stays hidden while it is used.
	/// </summary>
	public void CheckDrag()
	{
		visibleChilds(false);
		if (Control.instance.activeItem)
		{
			Control.instance.activeItem.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Offers the harvest item (its state's icon) for a ready entity, or for an empty one an item per state it can be
	/// sown with whose first required item the player holds. Items for a factory or wild dock act on that object
	/// only. False when there is nothing to offer.
	/// </summary>
	public bool init(GameObject target)
	{
		foreach (GardenBedItem old in items)
		{
			Destroy(old.gameObject);
		}
		items.Clear();
		EntityBase entity = target.GetComponent<EntityBase>();
		if (entity == null || entity.currentState == null)
		{
			return false;
		}
		if (entity.ActionState() == PlaintState.READY)
		{
			Add(entity, entity.currentState.needIcon(), string.Empty, PlaintState.READY);
		}
		else if (entity.currentState.plaintState == PlaintState.EMPTY)
		{
			foreach (EntityStateType state in entity.states)
			{
				if (state.requiredItems.Length > 0 && PlayerItems.itemCount(state.requiredItems[0].typeName) > 0)
				{
					Add(entity, state.requiredItems[0].typeName, state.name, PlaintState.NONE);
				}
			}
		}
		return items.Count > 0;
	}

	void Add(EntityBase entity, string iconName, string sowName, PlaintState useInState)
	{
		if (string.IsNullOrEmpty(iconName))
		{
			return;
		}
		GardenBedItem item = (GardenBedItem)Instantiate(itemPrefab);
		item.name = iconName;
		item.transform.parent = transform;
		item.transform.localPosition = new Vector3(items.Count * 80, 0, 0);
		item.icon.spriteName = iconName;
		item.sowName = sowName;
		item.useInState = useInState;
		item.whoItem = entity.WhoAmI;
		item.myItem = entity.WhoAmI == EntityTypes.FACTORY || entity.WhoAmI == EntityTypes.WILD_DOCK ? entity.gameObject : null;
		items.Add(item);
	}

	public void visibleChilds(bool visible)
	{
		foreach (Transform child in GetComponentsInChildren<Transform>(true))
		{
			if (child.parent == transform)
				child.gameObject.SetActive(visible);
		}
	}
}
