/*
 * Holds a hidden object's sprite and fade. kill plays the ShowHideTweener hide animation, whose
 * OnHide message destroys the object, or destroys it at once when no tweener exists.
 */
using UnityEngine;

public class hiddenGameObject : MonoBehaviour 
{
	UISprite spr;
	
	public void kill()
	{
		ShowHideTweener sht = GetComponent<ShowHideTweener>();
		if(sht != null)
		{
			sht.Hide();
		}
		else
		{
			Debug.Log("no tween");
			Destroy(gameObject);
		}
	}
	
	void OnHide()
	{
		Destroy(gameObject);
	}
	
	public  float alpha
	{
		set
		{
			UIPanel uip = GetComponent<UIPanel>();
			if(uip)
				uip.alpha = value;
		}
	}
	
	public  string spriteName
	{
		set
		{
			spr = GetComponentInChildren<UISprite>();
			if(spr)
			{
				spr.spriteName = value;
				spr.MakePixelPerfect();
			}
		}

		// Returns empty until the setter has run, since spr is only looked up there.
		get
		{
			if(spr)
			{
				return spr.spriteName;
			}
			return string.Empty;
		}
	}
}
