/*
 * Runs a tree that grows fruit entities into child positioner slots and hands them out. When
 * launched alive, it adds one fruit every 0.1 s. It stops when the state's remaining drop count,
 * StackSlotMax or the free slots run out. Harvesting a fruit frees its slot and counts a drop.
 * Once no fruit can be added and none remain, the tree switches to "dead", and RESURRECT brings it
 * back. Whole-tree harvest charges the next state's required items and drops the current state's
 * items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EntityTree : EntityBase
{
	/// <summary>
	/// The fruit currently on the tree. addFruit limits it to countCanDrop minus droppedCount,
	/// StackSlotMax and the free slots.
	/// </summary>
	private List<EntityBase> items = new List<EntityBase>();

	public string itemName;
	/// <summary>
	/// Collected in AfterWake from all children, inactive ones included.
	/// </summary>
	private positioner[] places;
	public GameObject leafs;
	public EntityTypes aliveType = EntityTypes.FRUIT_TREE;
	
	public override void Show()
	{
		if (texturedObject != null && !texturedObject.activeSelf)
		{
			texturedObject.SetActive(true);
		}
	}
	
	public override void Hide()
	{
		if (texturedObject != null && texturedObject.activeSelf)
		{
			texturedObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// SPEEDUP is allowed when any fruit accepts it; RESURRECT only when ActionState is READY.
	/// </summary>
	public override bool canAffect(AnimationSituation pAction)
	{
		if (pAction == AnimationSituation.SPEEDUP)
		{
			foreach (EntityBase afeb in items)
			{
				if (afeb.canAffect(pAction))
				{
					return true;
				}
			}
		}
		else if (pAction == AnimationSituation.RESURRECT)
		{
			return ActionState() == PlaintState.READY;
		}
		
		return false;
	}
	
	public override void Affect(AnimationSituation pAction)
	{
		if (pAction == AnimationSituation.SPEEDUP)
		{
			foreach (EntityBase e in items)
			{
				e.Affect(pAction);
			}
		}
		else if (pAction == AnimationSituation.RESURRECT)
		{
			makeAlive();
		}
	}
	
	public override void AfterWake()
	{
		WhoAmI = aliveType;
		places = GetComponentsInChildren<positioner>(true);
	}
	
	/// <summary>
	/// Started by ChangeState for a HARVEST state. It waits out the first situation, shows the
	/// destroy effect for 3 s, and removes the tree 0.75 s later.
	/// </summary>
	IEnumerator destroyer()
	{
		yield return new WaitForSeconds(currentState.situations[0].PlayTime);
		Effects.Spawn(transform.position, spawnName.destroy, 3f);
		yield return new WaitForSeconds(0.75f);
		Entities.DestroyEntity(gameObject);
	}
	
	public void onClick()
	{
		if (items.Count > 0)
		{
			Control.instance.ChangeCurrentTarget(items[0].gameObject);
			Control.instance.doShowMenu();
		}
	}
	
	/// <summary>
	/// The price is the next state's requiredItems. The reward is the current state's drops, each
	/// rolled like EntityTourist.Drop. Nothing happens when the next state cannot be found.
	/// </summary>
	public override void harvest()
	{
		EntityStateType req = GetStateByName(currentState.nextState);
		if (req != null) 
		{
			if (PlayerItems.Enought(req.requiredItems))
			{
				foreach (var a in req.requiredItems)
				{
					PlayerItems.RemoveItem(a.typeName, a.count, gameObject, "harvest");
				}
				foreach (EntityDropItem item in currentState.dropItems)
				{
					if (UnityEngine.Random.Range(0, 100) < item.chance)
					{
						// The int Random.Range leaves out its upper bound, so it is maxCount + 1.
						int count = UnityEngine.Random.Range(item.minCount, item.maxCount + 1);
						dropItem(item.itemType, count, "Harvest");
					}
				}
				Traning.changeState(EnableAction.ENTITY_HARVEST);
				NextState();
			}
			else
			{
				GUID.instance.notEnought(req.requiredItems, this, req.name);
			}
		}
	}

	public override void AttachToParent()
	{
		if (myTrans.parent == null)
		{
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}

	public override void ChangeViewState(AnimationSituation pSituation)
	{
	}

	public override bool revert { get; set; }

	public override void placed()
	{
		lounch(false);
		afterPlaced();
	}

	public override void stop()
	{
		lounched = false;
		currentState = null;
		currentSituation = null;
	}

	/// <summary>
	/// forcibly is not used. A saved "dead" state re-runs makeMeDead so the leaves are hidden; any
	/// other state starts filling fruit.
	/// </summary>
	public override void lounch(bool forcibly = false)
	{
		if (currentState == null)
		{
			currentState = GetStateByName(defaultState);
		}
		if (currentState.name == "dead")
		{
			makeMeDead();
		}
		else
		{
			StartCoroutine(Adder());
		}
	}

	IEnumerator Adder()
	{
		while (addFruit())
		{
			yield return new WaitForSeconds(0.1f);
		}
	}

	public bool sow(string plaintName)
	{
		ChangeState(plaintName);
		return true;
	}

	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD)
	{
		if (dropType == DropType.FIELD)
		{
			return currentState.plaintState == PlaintState.READY;
		}
		else return false;
	}

	public override PlaintState ActionState()
	{
		if (currentState.plaintState == PlaintState.READY) 
		{
			return PlaintState.READY;
		}
		return PlaintState.NONE;
	}
	
	public override bool setJob(string pName)
	{
		bool success = false;
		if (currentState != null && currentState.plaintState == PlaintState.EMPTY)
		{
			success = sow(pName);
		}
		return success;
	}
	
	private void removeFromPlaces(GameObject obj)
	{
		positioner p = null;
		if (places != null)
		{
			for (int i = 0; i < places.Length; i++)
			{
				p = places[i];
				if (p.busy && p.myObject == obj)
				{
					p.busy = false;
					p.myObject = null;
				}
			}
		}
	}
	
	private bool haveFreePlace()
	{
		if (places == null)
		{
			return false;
		}
		if (places.Length < 1)
		{
			return false;
		}
		foreach (positioner p in places)
		{
			if (p != null && !p.busy)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Scans the slots in a circle from a random start, taking the first free one. Example with 4
	/// slots and start 2: it visits 2, 3, 0, 1, then c reaches 2 again and the loop ends. The int
	/// Range leaves out Length-1, so the last slot is never the start. Fruit in the upper half of
	/// the slot array are mirrored.
	/// </summary>
	private void findPlaceForMe(EntityBase entity)
	{
		removeFromPlaces(entity.gameObject);
		positioner p = null;
		if (places != null)
		{
			for (int i = UnityEngine.Random.Range(0, places.Length - 1), c = -1; i != c % places.Length; c++)
			{
				if (c == -1) 
				{
					c = i;
				}
				if (c >= places.Length) 
				{
					c = 0;
				}
				p = places[c];
				if (!p.busy)
				{
					p.busy = true;
					p.myObject = entity.gameObject;
					entity.transform.localPosition = p.gameObject.transform.localPosition;
					entity.texturedObject.SetActive(true);
					entity.revert = c * 2 >= places.Length;
					break;
				}
			}
		}
	}
	
	public override int boostPrice()
	{
		return 0;
	}
	
	public override void boost()
	{
	}
	
	public override void NextState()
	{
		if (currentState == null)
		{
			return;
		}
		
		if (currentState.nextState != string.Empty)
		{
			if (currentState.nextState == currentState.name)
			{
				return;
			}
			ChangeState(currentState.nextState);
		}
	}
	
	/// <summary>
	/// Unlike the tourist, this always resets, even for the same name, clearing timer and percent.
	/// It then plays the first view of the first situation.
	/// </summary>
	public override void ChangeState(string stateName)
	{
		if (states.Length == 0)
		{
			return;
		}
		currentState = GetStateByName(stateName);
		currentTimer = 0;
		percent = 0;
		currentSituation = null;
		
		if (Profile.Loaded)
		{
			if (GUID.instance != null)
			{
				if (Traning.isEnabled(EnableAction.QUEST_CHECK))
				{
					GUID.instance.facedQList.checkAll();
				}
			}
		}
		
		if (currentState != null && currentState.plaintState == PlaintState.HARVEST)
		{
			StartCoroutine(destroyer());
		}

		if (currentState != null && currentState.situations != null && currentState.situations.Length > 0)
		{
			if (currentState.situations[0].views != null && currentState.situations[0].views.Length > 0)
			{
				player.playAnimation(currentState.situations[0].views[0], 0);
			}
		}
	}
	
	/// <summary>
	/// The fruit is bound to this tree, made unmovable, launched and parented before it is placed.
	/// Its Rigidbody is then removed.
	/// </summary>
	private void firstInit(EntityBase entity)
	{
		Rigidbody rigBody = entity.GetComponent<Rigidbody>();
		if (entity)
		{
			entity.myBuildingObject = this;
			entity.movable = false;
			entity.lounch ();
			entity.transform.parent = gameObject.transform;
		}

		findPlaceForMe(entity);
		if (rigBody)
		{
			Destroy(rigBody);
		}
	}
	
	private void makeMeDead()
	{
		if (leafs != null)
		{
			leafs.gameObject.SetActive(false);
		}
		WhoAmI = EntityTypes.DEADPLANT;
		ChangeState("dead");
	}
	
	private void makeAlive()
	{
		if (leafs != null)
		{
			leafs.gameObject.SetActive(true);
		}
		WhoAmI = aliveType;
		ChangeState(defaultState);
		currentState.droppedCount = 0;
		StartCoroutine(Adder());
	}
	
	public void harvestFruit(EntityBase fruit)
	{
		items.Remove(fruit);
		removeFromPlaces(fruit.gameObject);
		// droppedCount counts harvested fruit toward countCanDrop. Example: countCanDrop 10,
		// droppedCount 7 and 3 fruit left means addFruit adds nothing.
		currentState.droppedCount++;
		if (!addFruit())
		{
			if (items.Count < 1)
			{
				makeMeDead();
			}
		}
	}
	
	/// <summary>
	/// The "(Clone)" suffix is stripped so the name matches the prefab. The fruit is set to "fruit"
	/// before firstInit launches it.
	/// </summary>
	private bool addFruit()
	{
		if (currentState.countCanDrop - currentState.droppedCount <= items.Count)
		{
			return false;
		}
		if (items.Count >= StackSlotMax)
		{
			return false;
		}
		if (!haveFreePlace())
		{
			return false;
		}
		GameObject go = (GameObject)GameObject.Instantiate(Entities.GetEntityPrefab(itemName));
		go.name = go.name.Replace("(Clone)", string.Empty);
		EntityBase newFruit = go.GetComponent<EntityBase>();
		newFruit.ChangeState("fruit");
		items.Add(newFruit);
		firstInit(newFruit);
		return true;
	}
	
	/// <summary>
	/// Duplicates are not added again, but the fruit is still re-placed.
	/// </summary>
	public void added(EntityBase obj)
	{
		if (!items.Contains(obj))
		{
			items.Add(obj);
		}
		firstInit(obj);
	}
	
	/// <summary>
	/// Returns null when shopItem has this name, and returns the cached serialized object when one
	/// is set. X and Z are always written; terrID only when positive; s and sv only when a state is
	/// set.
	/// </summary>
	public override JSONObject Serialize()
	{
		string sName = string.Empty;
		if (currentState != null)
		{
			sName = currentState.name;
		}
		if (shopItem != null && shopItem.name == name)
		{
			return null;
		}
		if (serialized != null)
		{
			return serialized;
		}
		JSONObject jTmp = new JSONObject(JSONObject.Type.OBJECT);
		jTmp.AddField("X", transform.position.x);
		jTmp.AddField("Z", transform.position.z);
		jTmp.AddField("asset", gameObject.name);
		jTmp.AddField("ID", ID);
		if (territory_id > 0) jTmp.AddField("terrID", territory_id);

		if (sName != string.Empty)
		{
			jTmp.AddField("s", sName);
			jTmp.AddField("sv", currentState.serialize());
		}
		return jTmp;
	}
	
	/// <summary>
	/// The state is cleared first and the tree is not launched. Y keeps its current value, and Z is
	/// read whenever X is present.
	/// </summary>
	public override void LoadParameters(JSONObject data)
	{
		string s = string.Empty;
		if (data.HasField("s"))
		{
			s = data.GetField("s").str;
		}
		
		stop();
		if (data.HasField("ID"))
		{
			ID = (int)data.GetField("ID").n;
		}
		AttachToParent();
		if (data.HasField("X"))
		{
			transform.position = new Vector3(data.GetField("X").n, transform.position.y, data.GetField("Z").n);
		}
		if (data.HasField("terrID"))
			territory_id = (int)data.GetField("terrID").n;
		if (s != string.Empty)
		{
			currentState = GetStateByName(s);
			currentSituation = null;
			if (data.HasField("sv") && currentState != null)
			{
				currentState.unserialize(data.GetField("sv"));
			}
		}
	}

	public override void OnClick()
	{
		if (items.Count > 0)
		{
			Control.instance.ChangeCurrentTarget(items[0].gameObject);
			Control.instance.doShowMenu();
		}
	}
}
