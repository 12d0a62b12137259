using System;
using System.Collections.Generic;
using UnityEngine;

public enum AnimationSituation { NONE, DEFAULT, CLICK, HARVEST, MOVEBACK, MOVEFORW, MOVELEFT, MOVERIGHT, RANDOMMOVE, RESURRECT, SPEEDUP, DESTROY }

public enum AnimationType { STATIC, FRAME, PERCENT, SITUATION }

public enum changeViewType { TODEFAULT, RANDOM, SERIESLY, MOVING, MOVINGBACK }

public enum PlaintState { NONE, EMPTY, SOW, GROW, READY, HARVEST, BROKEN }

public enum DropType { FIELD, TABLE }

public enum EntityTypes { NONE, BUILDING, CAR, DEADPLANT, FACTORY, FLOWER_BUSH, FRUIT, FRUIT_TREE, GARDENBED, HOUSE, MAILBOX, MINE, MOB, PADDOCK, STONE, STORAGE, THRONE, TREE, WILD_DOCK }

/// <summary>
/// Base of every object on the farm: a state machine over the inspector's states, shown through the StatePlayer
/// found on the object or its children.
/// </summary>
public abstract class EntityBase : MonoBehaviour
{
	static int next = 1000;
	public static GameObject shopItem;

	public int ID;
	public EntityTypes WhoAmI;
	public string defaultState;
	public EntityStateType[] states;
	public GameObject texturedObject;
	public clickIco clickMe;
	public string myBuilding;
	public int territory_id;
	public bool movable = true;
	public int StackSlotMax = 10;
	[NonSerialized] public StatePlayer player;
	[NonSerialized] public Transform myTrans;
	[NonSerialized] public EntityBase myBuildingObject;
	[NonSerialized] public EntityStateType currentState;
	[NonSerialized] public SituationView currentSituation;
	[NonSerialized] public long currentTimer;
	[NonSerialized] public float percent;
	[NonSerialized] public bool lounched;
	[NonSerialized] public bool openMenuOnStateChange;
	[NonSerialized] public JSONObject serialized;
	[NonSerialized] public bool changed;
	[NonSerialized] public int collController;

	public EntityBase()
	{
	}

	/// <summary>
	/// Each read hands out a fresh ID; assigning sets the ID the next read returns.
	/// </summary>
	public static int nextID
	{
		get { return next++; }
		set { next = value; }
	}

	public void Awake()
	{
		myTrans = transform;
		StatePlayer[] players = GetComponentsInChildren<StatePlayer>(true);
		player = players.Length > 0 ? players[0] : null;
		AfterWake();
	}

	public EntityStateType GetStateByName(string stateName)
	{
		if (states != null)
		{
			foreach (EntityStateType state in states)
			{
				if (state != null && state.name == stateName)
				{
					return state;
				}
			}
		}
		return null;
	}

	public bool ContainsSituation(AnimationSituation pSituation)
	{
		if (currentState != null && currentState.situations != null)
		{
			foreach (SituationView s in currentState.situations)
			{
				if (s.situation == pSituation)
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool playAnimation(PercentView view, float timePlay = 0)
	{
		return player != null && player.playAnimation(view, timePlay);
	}

	public void dropItem(string itemType, int count, string pStatisticTag)
	{
		PlayerItems.AddItem(itemType, count, gameObject, false, false);
	}

	/// <summary>
	/// Gives a newly placed entity its ID and marks it for saving again.
	/// </summary>
	public void afterPlaced()
	{
		if (ID == 0)
		{
			ID = nextID;
		}
		changed = true;
	}

	/// <summary>
	/// True when the current state asks for the item shown by this icon (see EntityStateType.needIcon).
	/// </summary>
	public bool checkIcon(string iconName)
	{
		return currentState != null && !string.IsNullOrEmpty(iconName) && currentState.needIcon() == iconName;
	}

	/// <summary>
	/// True when this entity's ground box (its position and scale) overlaps another entity's.
	/// </summary>
	public bool collided()
	{
		foreach (EntityBase other in PlayerEntities.getEnteties())
		{
			if (other == this || other.transform.parent == transform)
			{
				continue;
			}
			Vector3 a = transform.position, b = other.transform.position;
			Vector3 sa = transform.lossyScale, sb = other.transform.lossyScale;
			if (System.Math.Abs(a.x - b.x) * 2 < sa.x + sb.x && System.Math.Abs(a.z - b.z) * 2 < sa.z + sb.z)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The items the states unlocked up to pMaxLevel drop, coins, rubies and experience left out.
	/// </summary>
	public string[] getMyProduction(int pMaxLevel)
	{
		return production(level => level <= pMaxLevel);
	}

	public string[] getNewProduction(int pLevel)
	{
		return production(level => level == pLevel);
	}

	string[] production(Predicate<int> levelFits)
	{
		List<string> result = new List<string>();
		if (states != null)
		{
			foreach (EntityStateType state in states)
			{
				if (state == null || state.dropItems == null || !levelFits(state.requiredLevel))
				{
					continue;
				}
				foreach (EntityDropItem drop in state.dropItems)
				{
					string item = drop.itemType;
					if (!string.IsNullOrEmpty(item) && item != PlayerItems.coinName && item != PlayerItems.rubyName && item != PlayerItems.ExperienceName && !result.Contains(item))
					{
						result.Add(item);
					}
				}
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// The nearest other entity of the same name; with pSameState it must also be in the same action state.
	/// </summary>
	public static EntityBase findNearSimilar(EntityBase entity, bool pSameState)
	{
		if (entity == null || PlayerEntities.instance == null)
		{
			return null;
		}
		EntityBase best = null;
		float bestDistance = float.MaxValue;
		PlaintState state = entity.ActionState();
		foreach (EntityBase other in PlayerEntities.getEnteties())
		{
			if (other == entity || other.name != entity.name || (pSameState && other.ActionState() != state))
			{
				continue;
			}
			float distance = Vector3.SqrMagnitude(other.transform.position - entity.transform.position);
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = other;
			}
		}
		return best;
	}

	public abstract void AfterWake();
	public abstract void ChangeState(string stateName);
	public abstract void lounch(bool forcibly = false);

	// What an entity that does not act on its own does; the farm's kinds override what they do differently.

	/// <summary>
	/// Takes the position, ID, state ("s") and the state's end time ("t") that Serialize saves.
	/// </summary>
	public virtual void LoadParameters(JSONObject data)
	{
		if (data.HasField("ID"))
		{
			ID = (int)data.GetField("ID").n;
		}
		if (data.HasField("X"))
		{
			transform.position = new Vector3(data.GetField("X").n, transform.position.y, data.GetField("Z").n);
		}
		if (data.HasField("s"))
		{
			currentState = GetStateByName(data.GetField("s").str);
		}
		if (data.HasField("t"))
		{
			currentTimer = long.Parse(data.GetField("t").str);
		}
		AttachToParent();
	}

	public virtual JSONObject Serialize()
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("X", transform.position.x);
		data.AddField("Z", transform.position.z);
		data.AddField("asset", gameObject.name);
		data.AddField("ID", ID);
		if (currentState != null)
		{
			data.AddField("s", currentState.name);
		}
		if (currentTimer > 0)
		{
			data.AddField("t", currentTimer.ToString());
		}
		return data;
	}

	public virtual PlaintState ActionState()
	{
		return currentState == null ? PlaintState.NONE : currentState.plaintState;
	}

	public virtual void NextState()
	{
		if (currentState != null && !string.IsNullOrEmpty(currentState.nextState))
		{
			ChangeState(currentState.nextState);
		}
	}

	public virtual void stop()
	{
		lounched = false;
		currentState = null;
	}

	public virtual void Show()
	{
		if (texturedObject != null && !texturedObject.activeSelf)
		{
			texturedObject.SetActive(true);
		}
	}

	public virtual void Hide()
	{
		if (texturedObject != null && texturedObject.activeSelf)
		{
			texturedObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts an entity that has no parent yet under the player's entities, so it is saved with them.
	/// </summary>
	public virtual void AttachToParent()
	{
		if (myTrans.parent == null)
		{
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}

	public virtual bool revert { get; set; }
	public virtual bool canAffect(AnimationSituation pAction) { return false; }
	public virtual void Affect(AnimationSituation pAction) { }
	public virtual bool setJob(string pName) { return false; }
	public virtual bool IsReadyForDrop(DropType dropType = DropType.FIELD) { return false; }
	public virtual void harvest() { }
	public virtual void boost() { }
	public virtual int boostPrice() { return 0; }
	public virtual void ChangeViewState(AnimationSituation pSituation) { }
	public virtual void placed() { afterPlaced(); }
	public virtual void OnClick() { }
}
