using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the scene's windows and opens or closes them for the other scripts. Hint (the window of hintItems, which
/// lists what the player lacks) and SeedMenu are taken from the inspector fields hintWindow and seedMenu in Awake.
/// </summary>
public class GUID : MonoBehaviour
{
	public static GUID instance;
	public static GameObject currentWindow;
	public static GameWindow Hint;
	public static SeedMenuContainer SeedMenu;

	public GameWindow hintWindow;
	public HintItem[] hintItems;
	public SeedMenuContainer seedMenu;
	public MessageWindow messageWindow;
	public LUWindow levelUpWindow;
	public EntityCar Car;
	public BankWindow Bank;
	public TownShop townShopWindow;
	public WharfWindow wharfWindow;
	public DailyBonusWindow bonusWindow;
	public UIFilledSprite BgFill;
	public DropContainer DropContainer;
	public FacedQuestList facedQList;
	public FriendsMenu friendsMenu;
	public GameWindow buyTerrWND, repairWindow, friendsWindow, storyWind, rateWnd, casinoWindow, wharfRewardWindow, presents;
	public GameWindow loadNetProfileWindow;
	public ButtonClick loadNetProfileYes, loadNetProfileNo;
	public GameWindow lastSeedWindow;
	public ButtonClick lastSeedYes, lastSeedNo;
	public UILabel lastSeedLabel;
	public UILabel coinLabel, rubyLabel, terrainLabel, repairLabel;
	public bool blackScreen;
	public float notEnoughDelay = 1f;

	void Awake()
	{
		instance = this;
		Hint = hintWindow;
		SeedMenu = seedMenu;
		PlayerItems.ItemsUpdatedEvent += ShowItems;
	}

	void OnDestroy()
	{
		PlayerItems.ItemsUpdatedEvent -= ShowItems;
	}

	void ShowItems()
	{
		coinLabel.text = PlayerItems.itemCount(PlayerItems.coinName).ToString();
		rubyLabel.text = PlayerItems.itemCount(PlayerItems.rubyName).ToString();
	}

	static void Toggle(GameWindow window, bool show)
	{
		window.visible = show;
	}

	public void message(string title, string text, string p3 = "", string p4 = "")
	{
		messageWindow.init(title, text, string.IsNullOrEmpty(p3) ? "CLOSE" : p3);
		messageWindow.visible = true;
	}

	public void showLevelUp()
	{
		levelUpWindow.visible = true;
	}

	public void hideLevelUp()
	{
		if (levelUpWindow.visible)
			levelUpWindow.visible = false;
	}

	public void showPresents()
	{
		Toggle(presents, true);
	}

	public void hidePresents()
	{
		Toggle(presents, false);
	}

	public void showRepairWindow(EntityBase entity, string mode)
	{
		repairLabel.text = Language.GetValue(mode.ToUpper(), entity.name);
		Toggle(repairWindow, true);
	}

	public void showTerrainWindow(closedTerrain terrain)
	{
		showTerrainWindow(Array.IndexOf(Terrains.instance.GetComponentsInChildren<closedTerrain>(true), terrain));
	}

	public void showTerrainWindow(int territoryId)
	{
		terrainLabel.text = Language.GetValue("TERRITORY", territoryId.ToString());
		Toggle(buyTerrWND, true);
	}

	public void hideTerrainWindow(bool pFlag)
	{
		Toggle(buyTerrWND, false);
	}

	public void showMobQuest(EntityBase entity)
	{
		QuestWindow.instance.show(entity);
	}

	public void hideMobQuest()
	{
		Toggle(QuestWindow.instance, false);
	}

	public void ShowStore(bool visible)
	{
		Toggle(Store.instance, visible);
	}

	public void ShowStoreInc()
	{
		Toggle(StoreInc.instance, true);
	}

	public void HideStoreInc()
	{
		Toggle(StoreInc.instance, false);
	}

	public void OpenBoard()
	{
		Toggle(Board.instance, true);
	}

	public void CloseBoard()
	{
		Toggle(Board.instance, false);
	}

	public void CloseShop()
	{
		Toggle(Shop.instance, false);
	}

	public void HideBank()
	{
		Toggle(Bank, false);
	}

	public void callFriends(bool visible)
	{
		Toggle(friendsMenu, visible);
	}

	public void HideInviteFriends()
	{
		Toggle(friendsWindow, false);
	}

	public void hideRateWindow()
	{
		Toggle(rateWnd, false);
	}

	public void showDailyBonusWindow()
	{
		Toggle(bonusWindow, true);
	}

	/// <summary>
	/// Opens the bank on the currency asked for, remembering where from for the purchase's report.
	/// </summary>
	public void ShowBank(string itemName, bool pFlag, string from)
	{
		BankWindow.from = from;
		Bank.title.text = Language.GetValue("BANK_" + itemName.ToUpper());
		Bank.visible = true;
	}

	/// <summary>
	/// Opens the town shop with a pick button for each of the shop's goods the player holds.
	/// </summary>
	public void showTownShop(EntityShop shop)
	{
		List<string> held = new List<string>();
		foreach (string item in shop.myGoods)
		{
			if (PlayerItems.itemCount(item) > 0)
				held.Add(item);
		}
		for (int i = 0; i < townShopWindow.goods.Length; i++)
		{
			ButtonClick button = townShopWindow.goods[i];
			button.gameObject.SetActive(i < held.Count);
			if (i >= held.Count)
				continue;
			string item = held[i];
			button.label.text = item + " " + PlayerItems.itemCount(item);
			button.clickAction = delegate { townShopWindow.visible = false; townShopWindow.sell(shop, item); };
		}
		townShopWindow.visible = true;
	}

	/// <summary>
	/// Opens the hint window listing the items required, each with what the player holds.
	/// </summary>
	public void notEnought(ItemPrice[] required, EntityBase entity, string pName)
	{
		ShowHintItems(hintItems, required);
		Hint.visible = true;
	}

	/// <summary>
	/// Shows an item for each price (what it takes, against what the player holds) and hides the items left over.
	/// </summary>
	public static void ShowHintItems(HintItem[] items, ItemPrice[] prices)
	{
		for (int i = 0; i < items.Length; i++)
		{
			items[i].gameObject.SetActive(i < prices.Length);
			if (i < prices.Length)
				items[i].init(prices[i]);
		}
	}

	/// <summary>
	/// Shows what is missing (count more of the item than the player holds) for notEnoughDelay seconds, then opens
	/// the bank on that item.
	/// </summary>
	public IEnumerator notEnoughtDelay(string itemName, int count, string from)
	{
		notEnought(new ItemPrice[] { new ItemPrice(itemName, PlayerItems.itemCount(itemName) + count) }, null, from);
		yield return new WaitForSeconds(notEnoughDelay);
		Hint.visible = false;
		ShowBank(itemName, false, from);
	}

	/// <summary>
	/// Asks before a visitor takes the last seeds of a kind: yes gives them (LastSeed.confirmed lets the seed check
	/// pass once), no keeps them.
	/// </summary>
	public void lastSeed(List<string> seeds, EntityBase entity, string pName)
	{
		lastSeedLabel.text = Language.GetValue("LAST_SEED", string.Join(", ", seeds));
		lastSeedYes.clickAction = delegate
		{
			lastSeedWindow.visible = false;
			LastSeed.confirmed = true;
			entity.SendMessage("execQuest", false, SendMessageOptions.DontRequireReceiver);
		};
		lastSeedNo.clickAction = delegate { lastSeedWindow.visible = false; };
		lastSeedWindow.visible = true;
	}

	/// <summary>
	/// Offers the profile found for this device: the yes button loads it, the no button drops it.
	/// </summary>
	public void showLoadNetProfileWindow(Action onLoad, Action onCancel)
	{
		loadNetProfileYes.clickAction = delegate { loadNetProfileWindow.visible = false; onLoad(); };
		loadNetProfileNo.clickAction = delegate { loadNetProfileWindow.visible = false; onCancel(); };
		loadNetProfileWindow.visible = true;
	}
}
