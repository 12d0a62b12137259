/*
 * Fills one price row with the item's sprite, the required count and the player's owned count, as
 * "/owned".
 */
using UnityEngine;

public class HintItem : MonoBehaviour
{
	public UISprite sprite;
	public UILabel reqCount;
	public UILabel count;
	
	public void init(ItemPrice item)
	{
		sprite.spriteName = item.typeName;
		sprite.MakePixelPerfect();

		int itemCount = PlayerItems.itemCount(item.typeName);
		int requiredItemCount = item.count;
		
		// Owning fewer than required, e.g. 2 of 5, switches the owned count to the warning colour.
		if (itemCount < requiredItemCount)
			count.color = new Color(1,.2f,0,1);
		else
			count.color = new Color(.317f,.121f,.125f,1);
		
		count.text = "/" + itemCount;
		reqCount.text = requiredItemCount.ToString();
	}
}
