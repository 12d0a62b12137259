/*
 * Holds one row of reward cells. Setting numItems grows a pool of instantiated items, shows the
 * first N, hides the rest and centres the shown ones, and getItems returns only the shown items.
 */
using UnityEngine;
using System.Collections.Generic;

public class LUContainerPart : MonoBehaviour {
	public LUItem LUItemPrefab;
	public float CellWidth = 200;
	
	private List<LUItem> itemsList = new List<LUItem>();
	
	public int numItems {
		get {
			return getItems().Count;
		}
		set {
			int len = itemsList.Count;
			// New items are created only past the old count, and the loop below toggles only the
			// items that already existed.
			if (value > itemsList.Count) {
				for (int i = len; i<value; i++) {
					AddNewItem();
				}
			}
			for (int i = 0; i<len; i++) {
				if (i<value) {
					itemsList[i].gameObject.SetActive(true);
				} else {
					itemsList[i].gameObject.SetActive(false);
				}
			}
			Reposition();
		}
	}
	
	private void Reposition() {
		float len = numItems;
		// Centres the row: for 3 items the offset is -1, which places them at -1, 0 and 1 cell
		// widths. This relies on the shown items being first in the list, which the setter keeps.
		float offset = 0.5f - len/2;
		for (int i = 0; i<len; i++) {
			itemsList[i].transform.localPosition = new Vector3((i + offset)*CellWidth, 0, -5);
			itemsList[i].transform.localRotation = Quaternion.identity;
		}
	}
	
	public List<LUItem> getItems() {
		List<LUItem> res = new List<LUItem>();
		int len = itemsList.Count;
		for (int i = 0; i<len; i++) {
			if (itemsList[i].gameObject.activeSelf)
				res.Add(itemsList[i]);
		}
		return res;
	}
	
	private void AddNewItem() {
		LUItem bItem = Instantiate(LUItemPrefab) as LUItem;
		bItem.transform.parent = transform;
		bItem.transform.localScale = Vector3.one;
		bItem.transform.localPosition = Vector3.zero;
		bItem.transform.localRotation = Quaternion.identity;
		itemsList.Add(bItem);
	}
}
