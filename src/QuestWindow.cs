using UnityEngine;

/// <summary>
/// The request of the visitor tapped: the item asked for (its name, and its count against what the player holds),
/// the coins it pays, and the give button, which runs the visitor's give path (execQuest(false)).
/// </summary>
public class QuestWindow : GameWindow
{
	public static QuestWindow instance;
	public HintItem item;
	public UILabel itemName, reward;
	public ButtonClick give;

	void Awake()
	{
		instance = this;
	}

	public void show(EntityBase visitor)
	{
		item.init(visitor.currentState.requiredItems[0]);
		itemName.text = visitor.currentState.requiredItems[0].typeName;
		reward.text = visitor.currentState.dropItems[0].minCount.ToString();
		give.clickAction = delegate
		{
			visible = false;
			visitor.SendMessage("execQuest", false, SendMessageOptions.DontRequireReceiver);
		};
		visible = true;
	}
}
