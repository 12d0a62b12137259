/*
 * Keeps the player's friends in a dictionary keyed by id and turns it to and from SerializedData,
 * a JSON array of id strings. A friend's works count is not part of that array, so unSerialize
 * leaves it at 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Friend
{
	public string FBid;
	public int works;
}

/// <summary>
/// The player's friends, saved as the list of their ids.
/// </summary>
public class Friends : MonoBehaviour
{
	public static Friends instance;
	public static string SerializedData = string.Empty;
	public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
	public GameWindow questWindow;

	void Awake()
	{
		instance = this;
	}

	public static bool questWindowVisible()
	{
		return instance.questWindow.visible;
	}

	public void hideQuestWindow()
	{
		questWindow.visible = false;
	}

	public void unSerialize()
	{
		friends.Clear();
		foreach (JSONObject id in new JSONObject(SerializedData).list)
		{
			Friend friend = new Friend();
			friend.FBid = id.str;
			// The indexer keeps one entry for a duplicate id, where Add would throw.
			friends[id.str] = friend;
		}
	}

	public static string Serialize()
	{
		JSONObject ids = new JSONObject(JSONObject.Type.ARRAY);
		foreach (string id in instance.friends.Keys)
		{
			JSONObject item = new JSONObject(JSONObject.Type.STRING);
			item.str = id;
			ids.Add(item);
		}
		SerializedData = ids.print();
		return SerializedData;
	}
}
