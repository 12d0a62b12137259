/*
 * Sets the attached UISprite's sprite and native pixel size on init.
 */
using UnityEngine;

public class DropSprite : MonoBehaviour
{
	public EntityBase myEntity;

	public void init(string pName)
	{
		UISprite me = GetComponent<UISprite>();
		if (me)
		{
			me.spriteName = pName;
		    me.MakePixelPerfect();
		}
	}
}
