/*
 * Shows the level-up reward window. Setting visible to true grants the new level's bonus items,
 * plus one ruby when the connection is valid, then fills the labels and reward cells through init.
 * Setting it to false posts either a new-level story or the score, then hides through the tweener,
 * whose finish sends OnHide, or calls OnHide directly. OnHide reports the event, closes other
 * interfaces, fires the player's level-up event and restores control.
 */
using UnityEngine;
using System.Collections.Generic;

public class LUWindow : MonoBehaviour {
	
	public LUItemsContainer cont;
    public UILabel levelName;
    public UILabel coinBonus;
    public UILabel rubyBonus;
	public UICheckbox checker;
	public GameObject loginButton;
	public UILabel congrats;
	public UILabel reward;
	public UILabel share;
	public UILabel newstuff;
	public UILabel connect;
	public UILabel close;
	
	public bool visible {
        get { 
			return gameObject.activeSelf; 
		}
		set {
			ShowHideTweener tw = GetComponent<ShowHideTweener>();
	        if (value) {
				NGUITools.SetActive(gameObject, true);
                Control.Disable();
				// The bonus for the level just reached; init reads the same list to build the
				// bonus labels.
				ItemPrice[] bonus = PlayerExperience.getBonus(Player.instance.level);
				foreach(ItemPrice it in bonus) {
					PlayerItems.AddItem(it.typeName, it.count, null,false,true);
				}
				if (WrapperBase.instance.connectionValid()) {
					PlayerItems.AddItem("ruby", 1, null,false,true);
				}
				init();
				if (tw) tw.Show();
			} else {
				// A ticked share box posts the localized new-level texts; otherwise only the score
				// is posted.
				if (checker != null && checker.isChecked) {
					WrapperBase.instance.doPost("new level", 
					Language.GetValue("POST_NEW_LEVEL", Player.instance.level.ToString(), string.Empty),  
					Language.GetValue("PICTURE_LEVEL", string.Empty, string.Empty), 
					Language.GetValue("LINK_LEVEL", string.Empty, string.Empty), 
					Language.GetValue("LINK_LEVEL_NAME", string.Empty, string.Empty), 
					Language.GetValue("LINK_LEVEL_CAPTION", string.Empty, string.Empty), 
					Language.GetValue("LINK_LEVEL_DESCRIPTION", string.Empty, string.Empty)
					);
				}
				else {
					WrapperBase.instance.PostScore();
				}
				if (tw) {
					tw.Hide();
				} else {
					OnHide();
				}
			}
		}
	}
	
	public void init() {
		levelName.text = Language.GetValue("NEW_LEVEL", Player.instance.level.ToString(), string.Empty);
		congrats.text = Language.GetValue("CONGR", string.Empty, string.Empty);
		reward.text = Language.GetValue("LVL_REW", string.Empty, string.Empty);
		share.text = Language.GetValue("SHARE", string.Empty, string.Empty);
		newstuff.text = Language.GetValue("NEW_STUFF", string.Empty, string.Empty);
		connect.text = Language.GetValue("CONNECT_LVL", string.Empty, string.Empty);
		close.text = Language.GetValue("LVL_CLOSE", string.Empty, string.Empty);
		
		Dictionary<string, int> itemsAdd = ShopTable.nowAvail(Player.instance.level);
		List<string> entitiesAdd = Entities.getNewProduction(Player.instance.level); 
		// Needs one reward cell for each newly available shop item and each new production entity,
		// in that order.
		cont.numItems = itemsAdd.Count + entitiesAdd.Count;
		if (WrapperBase.instance.connectionValid()) {
			loginButton.SetActive(false);
			// When connected, sharing is ticked by default only above level 4, and the cells sit
			// higher to leave room for the box.
			if (Player.instance.level > 4) {
				checker.isChecked = true;
			} else {
				checker.isChecked = false;
			}
			checker.gameObject.SetActive(true);
			cont.transform.localPosition = new Vector3(cont.transform.localPosition.x, 45.5f, -5.0f);
		} else {
			loginButton.SetActive(true);
			checker.isChecked = false;
			checker.gameObject.SetActive(false);
			cont.transform.localPosition = new Vector3(cont.transform.localPosition.x, -30, -5.0f);
		}
		List<LUItem> cItem = cont.getItems();
        coinBonus.text = "0";
        rubyBonus.text = "0";
		ItemPrice[] bonus = PlayerExperience.getBonus(Player.instance.level);
		foreach(ItemPrice it in bonus) {
			if (it.typeName == "coin") {
				coinBonus.text = "+" + it.count.ToString();
			} else if (it.typeName == "ruby") {
				if (WrapperBase.instance.connectionValid()) { 
					// Includes the extra ruby granted when connected, so a bonus of 2 rubies shows
					// "+3".
					rubyBonus.text = "+" + (it.count + 1).ToString();
				}
				else { 
					rubyBonus.text = "+" + it.count.ToString();
				}
			}
		}
		int i = 0;
		foreach (KeyValuePair<string, int> val in itemsAdd) {
			cItem[i++].init(val.Key, val.Value);
			Achives.RegisterEvent(val.Key, AchieveType.ITEMSPRODUCED, val.Value);
		}
		foreach (string val in entitiesAdd) {
			// Entity cells are filled only while cells remain after the shop items.
			if (cItem.Count > i) {
				cItem[i++].init(val, 0);
				Achives.RegisterEvent(val, AchieveType.ITEMSPRODUCED, 1);
			}
		}
	}
	
	private void OnHide() {
        if (!Traning.Active)
            TapJoyInit.TJEvent(TJEvents.level_up, Player.instance.level.ToString());
		Control.instance.closeAllInterfaces();
		Player.wasLevelUp();
        // The active check keeps deactivation, the queue refresh and re-enabling control from
        // running when the window is already inactive.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            GUID.instance.facedQList.init();
            Control.Enable();
        }
	}
}
