using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quests the player faces, on the HUD: a line for each story quest not complete yet, shown again after a
/// level-up (init) and whenever an entity changes (checkAll).
/// </summary>
public class FacedQuestList : MonoBehaviour
{
	public UILabel[] lines = new UILabel[0];

	public void init()
	{
		int i = 0;
		foreach (KeyValuePair<string, StoryQuest> quest in StoryList.instance.Quests)
		{
			if (quest.Value.isComplete == 0 && i < lines.Length)
				lines[i++].text = Language.GetValue(quest.Key);
		}
		for (; i < lines.Length; i++)
			lines[i].text = string.Empty;
	}

	public void checkAll()
	{
		init();
	}
}
