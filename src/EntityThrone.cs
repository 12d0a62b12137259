/*
 * Handles a fixed building that plays its default state's first animation on lounch and saves its
 * position, ID and territory to JSON. harvest pays the next state's required items, rolls each
 * drop of the current state by chance and then advances. ChangeState plays the new state's first
 * view through player and resets the timer. A click opens achievements.
 */
using UnityEngine;


public class EntityThrone : EntityBase
{
    public override void AfterWake()
    {
    }

    public override void Show()
    {
        if (texturedObject != null && !texturedObject.activeSelf)
            texturedObject.SetActive(true);
    }

    public override void Hide()
    {
        if (texturedObject != null && texturedObject.activeSelf)
            texturedObject.SetActive(false);
    }

    public override bool canAffect(AnimationSituation pAction)
    {
        return false;
    }


    public override void Affect(AnimationSituation pAction)
    {
    }


    public override JSONObject Serialize()
    {
        // Returns null when this object shares its name with shopItem, so nothing is saved for it.
        if (shopItem != null && shopItem.name == name)
            return null;

        // Returns the cached object unless changed is set, in which case it is rebuilt.
        if (serialized != null && !changed)
            return serialized;
        serialized = new JSONObject(JSONObject.Type.OBJECT);
        serialized.AddField("X", transform.position.x);
        serialized.AddField("Z", transform.position.z);
        
        
        serialized.AddField("asset", gameObject.name);
        serialized.AddField("ID", ID);
        if (territory_id > 0)
        {
            serialized.AddField("terrID", territory_id);
        }
        return serialized;
    }


    public override void LoadParameters(JSONObject data)
    {
        // Restoring the asset name keeps Serialize writing the same value back.
        gameObject.name = data["asset"].str;
        if (data.HasField("ID"))
            ID = (int)data["ID"].n;
        if (data.HasField("X"))
        {
            // Only X and Z are restored, and the current height is kept. Z is read whenever X
            // exists.
            transform.position = new Vector3(data["X"].n, transform.position.y, data["Z"].n);
        }
        if (data.HasField("terrID"))
        {
            territory_id =(int)data["terrID"].n;
        }
        AttachToParent();
    }


    public override void lounch(bool forcibly = false)
    {
        // Unlike the shop, this ignores forcibly. The state is assigned without ChangeState, so
        // the timer is not reset.
        if (lounched)
            return;

        lounched = true;

        currentState = GetStateByName(defaultState);
        if (currentState != null)
            playAnimation(currentState.situations[0].views[0]);
        else
            Debug.LogError("not found state [" + defaultState + "] in " + gameObject.name);
    }

    public override PlaintState ActionState()
    {
        if (currentState == null || currentState.plaintState == PlaintState.NONE)
        {
            return PlaintState.NONE;
        }
        if (currentState.plaintState == PlaintState.EMPTY)
        {
            return PlaintState.EMPTY;
        }

        if (currentState.plaintState == PlaintState.READY)
        {
            return PlaintState.READY;
        }

        return PlaintState.GROW;
    }

    public override bool setJob(string pName)
    {
        return false;
    }


    public override bool IsReadyForDrop(DropType dropType = DropType.FIELD)
    {
        // Only FIELD drops from a state with drop items can be ready. When storage cannot hold
        // them, GUID.instance.ShowStoreInc is called and false is returned.
        if (dropType == DropType.FIELD && currentState.dropItems.Length > 0)
        {
            if (EntityStorage.instance.canAccommodate(currentState.dropItems))
                return true;
            else
            {
                GUID.instance.ShowStoreInc();
                return false;
            }
        }
        else
            return false;
    }


    public override void harvest()
    {
        // The price to harvest belongs to the next state, not the current one.
        var st = GetStateByName(currentState.nextState);
        if (st != null)
        {
            if (PlayerItems.Enought(st.requiredItems))
            {
                foreach (var item in st.requiredItems)
                {
                    PlayerItems.RemoveItem(item.typeName, item.count, gameObject, "harvest");
                }
                foreach (var item in currentState.dropItems)
                {
                    // A drop with chance 30 falls on rolls 0 to 29, which is 30 of the 100 values.
                    if (Random.Range(0, 100) < item.chance)
                    {
                        // Random.Range with ints excludes the upper bound, so it is maxCount + 1.
                        // With 1..3 the result is 1, 2 or 3.
                        int count = Random.Range(item.minCount, item.maxCount + 1);
                        dropItem(item.itemType, count, "Harvest");
                    }
                }
                Traning.changeState(EnableAction.ENTITY_HARVEST, null);
                NextState();
            }
            else
            {
                // On a shortfall, the required items, this entity and the next state's name are
                // passed on and nothing is removed.
                GUID.instance.notEnought(st.requiredItems, this, st.name);
            }
        }
    }


    public override void boost()
    {

    }


    public override int boostPrice()
    {
        return 0;
    }


    public override void ChangeState(string stateName)
    {
        currentState = GetStateByName(stateName);
        // Plays the state's first view through player.
        player.playAnimation(currentState.situations[0].views[0]);

        currentTimer = 0;
        percent = 0;

        if (Profile.Loaded && GUID.instance != null &&  Traning.isEnabled( EnableAction.QUEST_CHECK))
        {
            GUID.instance.facedQList.checkAll();
        }
    }

    public override void NextState()
    {
        // Unlike the shop, this has no empty or self-loop check and re-enters whatever nextState
        // names.
        ChangeState(currentState.nextState);
    }

	public override bool revert {
		get;
		set;
	}

	public override void stop ()
	{
	}

	public override void AttachToParent ()
	{
		// Parents the throne to PlayerEntities only when it has no parent yet.
		if ( myTrans.parent == null )
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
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
        Game.Log("thron click");
		Achives.showAchives();
	}
}
