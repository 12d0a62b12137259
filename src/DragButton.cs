using UnityEngine;

/// <summary>
/// The friends button of the HUD; on a friend's farm it shows the home icon (init) and takes the player home, where
/// it gets back friendsIcon, the icon the scene gave it.
/// </summary>
public class DragButton : MonoBehaviour
{
	public static DragButton instance;
	public UISprite icon;
	[System.NonSerialized]
	public string friendsIcon;

	void Awake()
	{
		instance = this;
		friendsIcon = icon.spriteName;
	}

	public void init(string spriteName)
	{
		icon.spriteName = spriteName;
		icon.MakePixelPerfect();
	}

	void OnClick()
	{
		if (Profile.MyFarm)
			GUID.instance.callFriends(true);
		else
			NetworkProfile.loadMyProfile(WrapperBase.myAcc);
	}
}
