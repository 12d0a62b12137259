/*
 * Splits a reward count across two rows. Up to 4 items go in Part1 alone, which is shifted down
 * half a cell so it sits centred.
 */
using UnityEngine;
using System.Collections.Generic;

public class LUItemsContainer : MonoBehaviour {
	public LUContainerPart Part1;
	public LUContainerPart Part2;
	 
	private bool isOnePartShowed = false;
	
	private bool showOnePart {
		get {
			return isOnePartShowed;
		}
		set {
			// Shifting only when the value changes keeps repeated sets from piling up offsets.
			if (value == isOnePartShowed)
				return;
			isOnePartShowed = value;
			if (isOnePartShowed) {
				Part1.transform.localPosition += new Vector3(0, -Part1.CellWidth/2, 0);
			} else {
				Part1.transform.localPosition += new Vector3(0, Part1.CellWidth/2, 0);
			}
		}
	
	}
	
	public int numItems {
		get {
			return getItems().Count;
		}
		set {
			if (value > 4) {
				// Above 4 items, Part1 gets about half, rounded down: 5 gives 2 and 3, and 7 gives
				// 3 and 4.
				int v1 = Mathf.FloorToInt((float)value*0.51f);
				Part1.numItems = v1;
				Part2.numItems = value - v1;
				showOnePart = false;
			} else {
				Part1.numItems = value;
				Part2.numItems = 0;
				showOnePart = true;
			}
		}
	}
	
	public List<LUItem> getItems() {
		List<LUItem> res = Part1.getItems();
		res.AddRange(Part2.getItems());
		return res;
	}
}
