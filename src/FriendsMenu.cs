using System.Collections.Generic;

/// <summary>
/// The friends menu the HUD's friends button opens: a button for each of the player's friends, labelled with the
/// friend's id (filled in when it opens); a press closes the menu and visits that friend's farm.
/// </summary>
public class FriendsMenu : GameWindow
{
	public ButtonClick[] buttons;

	void OnEnable()
	{
		List<Friend> friends = new List<Friend>(Friends.instance.friends.Values);
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(i < friends.Count);
			if (i >= friends.Count)
				continue;
			Friend friend = friends[i];
			buttons[i].label.text = friend.FBid;
			buttons[i].clickAction = delegate { visible = false; NetworkProfile.Load(friend); };
		}
	}
}
