using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StoryQuest
{
	public int isComplete;
	public bool seen;
}

public class StoryList : MonoBehaviour
{
	public static StoryList instance;
	public static string serializedData = string.Empty;
	public Dictionary<string, StoryQuest> Quests = new Dictionary<string, StoryQuest>();

	void Awake()
	{
		instance = this;
	}

	public static void speedUp(string productName)
	{
	}

	public static void unSerialize()
	{
	}
}
