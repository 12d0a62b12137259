using UnityEngine;

/// <summary>
/// The player's social-network account. The player's id is the host's setting (playerId); the network is reached
/// through the sign-in stand-in behind Social, which starts signed out. Saved as "1" while connected.
/// </summary>
public class WrapperBase : MonoBehaviour
{
	public static WrapperBase instance;
	public static Friend myAcc;
	public static string serializedData = string.Empty;
	public string playerId;

	void Awake()
	{
		instance = this;
		myAcc = new Friend();
		myAcc.FBid = playerId;
	}

	public bool connectionValid()
	{
		return Social.localUser.authenticated;
	}

	public void doPost(string name, string message, string picture, string link, string linkName, string caption, string description)
	{
		if (connectionValid())
			Debug.Log("social post " + name + ": " + message);
	}

	public void PostScore()
	{
		if (connectionValid())
			Debug.Log("social score: level " + Player.instance.level);
	}

	/// <summary>
	/// The saved flag needs no step here: the network is the sign-in that Achives takes up again at start when the
	/// profile was saved signed in ("ac"), and signing in here first would keep Achives from loading its list.
	/// </summary>
	public void unSerialize()
	{
	}

	public static string Serialize()
	{
		serializedData = instance.connectionValid() ? "1" : string.Empty;
		return serializedData;
	}
}
