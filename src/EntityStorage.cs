/*
 * A placeable storage building that limits how many items the player may hold and can be upgraded
 * by spending materials. On launch it restores its state from the static Serialized text when that
 * is set, works out the upgrade costs and parents itself under the player entities object. An
 * upgrade checks every material cost against PlayerItems, then raises capacity and level, removes
 * the items and recomputes the costs. Most growth, harvest and animation hooks of the base class
 * do nothing here.
 */
using UnityEngine;

public class EntityStorage : EntityBase
{
	public int CurrentLevel;
	public ItemPrice[] needMaterials;
	public static EntityStorage instance;
	/// <summary>
	/// Maximum total item count; each upgrade adds 25, the same step nextCapacity reports.
	/// </summary>
	public int capacity = 70;

	/// <summary>
	/// Static, so when it is not empty every storage that launches loads the same parameters from
	/// it.
	/// </summary>
	public static string Serialized = string.Empty;

	public override void AfterWake ()
	{
		WhoAmI = EntityTypes.STORAGE;
		instance = this;
	}
	
	public override void Show ()
	{
		if (texturedObject != null && !texturedObject.activeSelf) 
		{
			texturedObject.SetActive(true);
		}
	}
	
	public override void Hide ()
	{
		if (texturedObject != null && texturedObject.activeSelf) 
		{
			texturedObject.SetActive(false);
		}
	}
	
	public override bool canAffect (AnimationSituation pAction)
	{	
		return false;
	}
	
	public override void Affect (AnimationSituation pAction)
	{	
	}

	void Start()
	{
		lounch(false);
	}
	
	
	public int nextCapacity
	{
		get{return capacity + 25;}
	}

	public void calcMaterials()
	{
		// The first three materials cost these base amounts plus two per level, and any further
		// ones cost 1 plus two per level; at level 3 the costs are 8, 8, 7 and then 7 for the
		// rest.
		int[] petrol = {2,2,1};
		for(int i = 0; i < needMaterials.Length; i++)
		{
			if(i < petrol.Length)
			{
					needMaterials[i].count = petrol[i] + CurrentLevel * 2;
			}
			else
			{
					needMaterials[i].count = 1 + CurrentLevel * 2;
			}
		}
	}

	public bool upGrade()
	{

		// Every cost is checked before anything changes, so a shortfall returns false with no
		// items removed and no level gained.
		foreach(ItemPrice cost in needMaterials)
		{
			if(PlayerItems.itemCount(cost.typeName) < cost.count)
			{
				return false;
			}
		}
		
		capacity += 25;
		CurrentLevel ++;

		foreach(ItemPrice cost in needMaterials)
		{
			PlayerItems.RemoveItem(cost.typeName, cost.count, gameObject, "storeUp");
		}
		// Runs after CurrentLevel has gone up, so the next upgrade costs two more of each
		// material.
		calcMaterials();

		NerdFlurry.log("Gameplay - Storage upgrade", 
			NerdFlurry.userLevel() + NerdFlurry.userCoins() + 
			NerdFlurry.userRubies() + NerdFlurry.totalTime() + 
			NerdFlurry.levTime(), false);

		return true;
	}
	
	
	public bool canAccommodate(EntityDropItem[] items)
	{
		int count = 0;
		
		foreach(EntityDropItem item in items)
		{
			// Experience and coins take no storage; every other drop counts at its largest
			// possible amount.
			if(item.itemType != "experience" && item.itemType != "coin")
			{
				count += item.maxCount;
			}
		}
		return canAccommodate(string.Empty, count);
	}
	
	
	public bool canAccommodate(string name, int count)
	{
		// Fits when the current total plus the new count stays within capacity; with capacity 70
		// and 60 items held, up to 10 more fit. The name is not used.
		return capacity >= PlayerItems.TotalCount + count;
	
	}
	
	
	public override JSONObject Serialize()
	{
		serialized = new JSONObject (JSONObject.Type.OBJECT);
		serialized.AddField ("X", transform.position.x);
		serialized.AddField ("Z", transform.position.z);
		serialized.AddField ("asset", this.gameObject.name);
		serialized.AddField ("ID", ID);
		if(territory_id > 0) { serialized.AddField("terrID", territory_id); }
		serialized.AddField ("level",CurrentLevel);
		serialized.AddField ("capacity",capacity);
		return serialized;
	}
	
	public override void LoadParameters(JSONObject data)
	{
		if(data.HasField("ID"))
			ID = (int) data.GetField ("ID").n;
		
		if(data.HasField("positionX"))
		{
			transform.position = new Vector3(data.GetField("positionX").n, transform.position.y, data.GetField("positionZ").n);
		}
		// Read after positionX, so when both key pairs are present the X/Z values win; terrID
		// likewise overrides territoryNumber.
		if(data.HasField("X"))
		{
			transform.position = new Vector3(data.GetField("X").n, transform.position.y, data.GetField("Z").n);
		}
		
		if(data.HasField("territoryNumber"))
			territory_id = (int)data.GetField("territoryNumber").n;
		if(data.HasField("terrID"))
			territory_id = (int)data.GetField("terrID").n;
		if(data.HasField("level"))
			CurrentLevel = (int)data.GetField("level").n;
		if(data.HasField("capacity"))
			capacity = (int)data.GetField("capacity").n;


		AttachToParent();
	}
	
	public override void lounch(bool forcibly = false)
	{		
		if(Serialized != string.Empty)
			LoadParameters (new JSONObject(Serialized));

		// Parameters are loaded before calcMaterials so that the costs match the restored level.
		currentState = GetStateByName (defaultState);
		calcMaterials();
		AttachToParent();
	}
	
	public override PlaintState ActionState() { return PlaintState.NONE; }
	
	public override bool setJob (string pName)
	{
		return false;
	}
	
	public override bool IsReadyForDrop (DropType dropType = DropType.FIELD)
	{
		return false;
	}
	
	public override void harvest ()
	{
	}
	
	public override void boost()
	{
	}
	
	public override int boostPrice()
	{
		return 0;
	}
	
	public override void ChangeState (string stateName)
	{
	}
	
	public override void NextState ()
	{
	}
	
	public override bool revert
	{ 
		get;
		set;
	}
	
	public override void stop ()
	{
	}
	
	public override void AttachToParent ()
	{
		// Only reparents an unparented storage, so an existing parent is kept.
		if(myTrans.parent == null)
		{
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}
	
	public override void ChangeViewState (AnimationSituation pSituation)
	{
	}
	
	public override void placed ()
	{
		afterPlaced();
	}
	
	public override void OnClick ()
	{
	}
}
