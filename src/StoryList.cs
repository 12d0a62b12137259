using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StoryQuest
{
	public int isComplete;
	public bool seen;
}

/// <summary>
/// The story quests named in the inspector (questNames). Saved as {"name": {"c": isComplete, "s": 1 when seen}}.
/// </summary>
public class StoryList : MonoBehaviour
{
	public static StoryList instance;
	public static string serializedData = string.Empty;
	public string[] questNames = new string[0];
	public Dictionary<string, StoryQuest> Quests = new Dictionary<string, StoryQuest>();

	void Awake()
	{
		instance = this;
		foreach (string name in questNames)
			Quests[name] = new StoryQuest();
	}

	/// <summary>
	/// A speed-up completes the story quest named "speedUp", when there is one.
	/// </summary>
	public static void speedUp(string productName)
	{
		StoryQuest quest;
		if (instance.Quests.TryGetValue("speedUp", out quest))
			quest.isComplete = 1;
	}

	public static void unSerialize()
	{
		JSONObject data = new JSONObject(serializedData);
		foreach (KeyValuePair<string, StoryQuest> pair in instance.Quests)
		{
			JSONObject quest = data.GetField(pair.Key);
			pair.Value.isComplete = quest != null && quest.HasField("c") ? (int)quest.GetField("c").n : 0;
			pair.Value.seen = quest != null && quest.HasField("s");
		}
	}

	public static string Serialize()
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		foreach (KeyValuePair<string, StoryQuest> pair in instance.Quests)
		{
			JSONObject quest = new JSONObject(JSONObject.Type.OBJECT);
			quest.AddField("c", pair.Value.isComplete);
			if (pair.Value.seen)
				quest.AddField("s", 1);
			data.AddField(pair.Key, quest);
		}
		serializedData = data.print();
		return serializedData;
	}
}
