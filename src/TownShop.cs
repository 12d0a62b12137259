/// <summary>
/// The town shop window: one pick button for each good of the shop that the player holds (GUID.showTownShop fills
/// them in); a pick sells all the player holds of that good.
/// </summary>
public class TownShop : GameWindow
{
	public static TownShop instance;
	public ButtonClick[] goods;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Makes the good the shop's order and hands it over, which starts the shop's sale.
	/// </summary>
	public void sell(EntityShop shop, string itemName)
	{
		QuestType order = new QuestType(null);
		order.requiredItems.Add(new QuestItem { itemName = itemName, count = PlayerItems.itemCount(itemName) });
		shop.CurrentQuest = order;
		shop.lastSet.Clear();
		shop.lastSet.Add(new ItemPrice(itemName, order.requiredItems[0].count));
		shop.OnSuccess(shop.lastSet.ToArray());
	}
}
