/*
 * Fills one reward cell with a sprite. A count of 0 shows "New" and the new badge, and any other
 * count shows "+count".
 */
using UnityEngine;

public class LUItem : MonoBehaviour {
	
	public UISprite sprite;
	public UILabel info;
	public UISprite newSprite;
	
	public void init(string pName, int pCount) {
		sprite.spriteName = pName;
		sprite.MakePixelPerfect();
		if (pCount == 0) {
			info.text = "New";
		}
		else {
			info.text = "+" + pCount.ToString();
		}
		newSprite.gameObject.SetActive(pCount == 0);
	}
}
