using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Friend
{
	public string FBid;
	public int works;
}

public class Friends : MonoBehaviour
{
	public static Friends instance;
	public static string SerializedData = string.Empty;
	public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();

	void Awake()
	{
		instance = this;
	}

	public static bool questWindowVisible()
	{
		return false;
	}

	public void hideQuestWindow()
	{
	}

	public void unSerialize()
	{
	}
}
