/*
 * Shows one hint slot and sells hints. init switches between a found state with the ok icon and an
 * unfound state with the coin icon and price, and sets the item sprite. A press, when training
 * allows it, pays the price, counts a hint and moves the camera to the matching hidden object.
 * CameraAtPos then runs once on arrival to collect the object and advance training, and the
 * waiting flag blocks further purchases until then.
 */
using UnityEngine;

public class HoButtonScript : MonoBehaviour 
{
	public UISprite bgBtn;
	public UISprite rubyIcon;
	public UISprite item;
	public UILabel rubyCnt;
	public UISprite okIcon;

	private hiddenGameObject ho;
	private bool waiting;

	private int price;
	public void init(string pIco, bool found, int pPrice, string pLost = "")
	{	
		price = pPrice;
		// A nonempty pLost, as HOContainer passes for the recipe button, skips the icon state so
		// only the sprite changes; showTime later writes the remaining time into rubyCnt.
		if(pLost == string.Empty)
		{
			if(found == true)
			{
				if(rubyIcon != null && rubyIcon.gameObject.activeSelf == true)
					rubyIcon.gameObject.SetActive(false);
				if(rubyCnt != null && rubyCnt.gameObject.activeSelf == true)
					rubyCnt.gameObject.SetActive(false);
				if(bgBtn != null && bgBtn.gameObject.activeSelf == true)
					bgBtn.gameObject.SetActive(false);
				if(okIcon != null && okIcon.gameObject.activeSelf == false)
					okIcon.gameObject.SetActive(true);
			}
			else
			{
				if(rubyIcon != null && rubyIcon.gameObject.activeSelf == false)
					rubyIcon.gameObject.SetActive(true);
				if(rubyCnt != null)
				{
					if(rubyCnt.gameObject.activeSelf == false)
						rubyCnt.gameObject.SetActive(true);
					rubyCnt.text = price.ToString();
				}
				if(bgBtn != null && bgBtn.gameObject.activeSelf == false)
					bgBtn.gameObject.SetActive(true);
				if(okIcon != null && okIcon.gameObject.activeSelf == true)
					okIcon.gameObject.SetActive(false);					
			}
		}
		
		// The comparison avoids rerunning MakePixelPerfect when the sprite is unchanged.
		if(item != null && item.spriteName != pIco)
		{
			item.spriteName = pIco;
			item.MakePixelPerfect();
		}
	}
	
	public void showTime(string pLost)
	{
		rubyCnt.text = pLost;
	}
	
	void OnPress(bool pressed) 
	{
		if(pressed == true)
		{
			if(Traning.isEnabled(EnableAction.HIDDEN_HELP) == true)
			{
				ho = HiddenObjectProcessor.getHidden(item.spriteName);
				if(ho != null)
				{
					// Strictly greater, so a player holding exactly the price is sent to the bank
					// instead.
					// A press while the camera is still on its way to the object is neither paid
					// nor sent to the bank.
					if(!waiting && PlayerItems.itemCount("coin") > price)
					{
						waiting = true;
						HiddenObjectProcessor.hintCount++;
						PlayerItems.RemoveItem("coin", price, ho.gameObject, "hidden");
						// Subscribed before SetTarget so the arrival is not missed; CameraAtPos
						// removes itself on its first call.
						IsoCameraMove.cameraAtPosition += CameraAtPos;
						IsoCameraMove.SetTarget(ho.gameObject, false, true);
					}
					else if(!waiting)
					{
						GUID.instance.ShowBank("coin", false, "Hidden Object");
					}
					// Set whenever a matching hidden object exists, whether the hint was bought,
					// the bank was opened or the press was ignored while waiting.
					Control.GUIClick = true;	
				}
			}
		}
	}
	private void CameraAtPos(GameObject go, bool needShowMenu, bool pMoving)
	{
		// Unsubscribing first means each purchase handles exactly one camera arrival.
		IsoCameraMove.cameraAtPosition -= CameraAtPos;
		waiting = false;
		if(ho != null)
		{
			HiddenObjectProcessor.Instance.hitTo(ho);
			ho.kill();			
			Traning.changeState( EnableAction.HIDDEN_HIT);
		}
	}
}
