using UnityEngine;

public class DragButton : MonoBehaviour
{
	public static DragButton instance;

	void Awake()
	{
		instance = this;
	}

	public void init(string spriteName)
	{
		UISprite sprite = GetComponentInChildren<UISprite>();
		if (sprite)
		{
			sprite.spriteName = spriteName;
			sprite.MakePixelPerfect();
		}
	}
}
