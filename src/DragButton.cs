using UnityEngine;

/// <summary>
/// The friends button of the HUD; on a friend's farm it shows the home icon (init) and takes the player home.
/// </summary>
public class DragButton : MonoBehaviour
{
	public static DragButton instance;
	public UISprite icon;

	void Awake()
	{
		instance = this;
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
