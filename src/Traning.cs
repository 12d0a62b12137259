using UnityEngine;

public enum EnableAction
{
	CONTROL,
	COST_BOOST_PRICE,
	ENTITY_BOOST,
	ENTITY_DROP,
	ENTITY_GET_TARGET,
	ENTITY_HARVEST,
	ENTITY_PLANT,
	ENTITY_TIMER_END,
	HIDDEN_HELP,
	HIDDEN_HIT,
	MENU_LEAVE_ACTIVE,
	MENU_LEAVE_EMPTY,
	QUEST_CHECK
}

/// <summary>
/// The tutorial. With no tutorial step running every action is allowed and no action is taken over by it.
/// </summary>
public class Traning
{
	public static bool Active;

	/// <summary>
	/// Tells the tutorial that an action happened; true when the tutorial handled it.
	/// </summary>
	public static bool changeState(EnableAction action, GameObject target = null)
	{
		return false;
	}

	public static bool isEnabled(EnableAction action, string param = "")
	{
		return true;
	}

	public static void Stop()
	{
		Active = false;
	}
}
