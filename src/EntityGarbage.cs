/*
 * A map entity that can only be harvested or destroyed, then removed. A DESTROY effect starts
 * waitHarvest, which waits until no EntityWildAnimal child remains before calling doHarvest;
 * harvest() does the same after paying the next state's required items. doHarvest rolls drops,
 * advances the state and removes the object three seconds later via delayerdDestroyer and
 * destroyer. The player's AnimationComplete event can also start destroyer once the current state
 * is HARVEST. Serialize and LoadParameters save and restore position, asset name, ID and
 * territory.
 */
using UnityEngine;
using System.Collections;

public class EntityGarbage : EntityBase {

	public EntityGarbage() : base() { }

	public override void AfterWake() {
		// Any type other than STONE is overwritten with TREE.
		if(WhoAmI != EntityTypes.STONE) {
			WhoAmI = EntityTypes.TREE;
		}

		if(player != null) {
			// Stays subscribed until an animation completes while the state is HARVEST.
			player.AnimationComplete += OnAnimationComplete;
		}
	}

	void Start() {
		// lounch sets the lounched flag, so a later call from elsewhere does nothing.
		if(Profile.Loaded) { lounch(); }
	}

	public override void Show() {
		if(texturedObject!=null && texturedObject.activeSelf==false){ texturedObject.SetActive(true); }
	}

	public override void Hide() {
		if(texturedObject!=null && texturedObject.activeSelf){ texturedObject.SetActive(false); }
	}

	void OnAnimationComplete() {
		if(currentState!=null && currentState.plaintState == PlaintState.HARVEST) {
			// Unsubscribing first keeps later animation completions from starting a second
			// destroyer.
			player.AnimationComplete -= OnAnimationComplete;
			StartCoroutine(destroyer());
		}
	}

	/***
	*** Effecting
	***/

	#region Effcting
	public override bool canAffect(AnimationSituation pAction) {
		// DESTROY is the only situation this entity reacts to.
		return pAction == AnimationSituation.DESTROY;
	}

	public override void Affect(AnimationSituation pAction) {
		if(pAction == AnimationSituation.DESTROY) {
			StartCoroutine(waitHarvest());
		}
	}
	#endregion

	IEnumerator waitHarvest() {
		yield return new WaitForSeconds(1f);
		// Checks every 0.5 s, after a first 1 s wait, so the harvest runs only once no
		// EntityWildAnimal component is found.
		var ew = GetComponentInChildren<EntityWildAnimal>();
		while(ew != null) {
			yield return new WaitForSeconds(0.5f);
			ew = GetComponentInChildren<EntityWildAnimal>();
		}
		doHarvest();
	}

	IEnumerator destroyer() {
		// The ID is queued for deletion before the effect and the 0.75 s pause that lets it play.
		Entities.addDel(this.ID);
		Effects.Spawn(transform.position, spawnName.destroy, 3);
		yield return new WaitForSeconds(0.75f);
		StopAllCoroutines();
		Entities.DestroyEntity(gameObject);
	}

	IEnumerator delayerdDestroyer() {
		yield return new WaitForSeconds(3);
		StartCoroutine(destroyer());
	}

	/***
	*** Save load methods
	***/
    #region Save load

	public override JSONObject Serialize() {
		// Returns null whenever Player.instance is set; otherwise the cached object is reused
		// until changed is set.
		if(Player.instance != null){ return null; }
		if(serialized!=null && !changed){ return serialized; }
		serialized = new JSONObject(JSONObject.Type.OBJECT);
		serialized.AddField( "X", transform.position.x );
		serialized.AddField( "Z", transform.position.z );
		serialized.AddField( "asset", gameObject.name );
		serialized.AddField( "ID", this.ID );
		// The territory is written only for positive IDs, and LoadParameters reads it only when
		// present.
		if(territory_id>0){ serialized.AddField("terrID", territory_id); }

		return serialized;
	}

	public override void LoadParameters(JSONObject data) {
		gameObject.name = data.GetField("asset").str;
		if(data.HasField("ID")){ ID = (int)data.GetField("ID").n; }
		// Z is read only when X exists; the current Y is kept.
		if(data.HasField("X")) {
			transform.position = new Vector3( 
				data.GetField("X").n, transform.position.y, data.GetField("Z").n
			);
		}

		if(data.HasField("terrID")) { territory_id = (int)data.GetField("terrID").n; }
		AttachToParent();
	}
	#endregion

	/***
	*** Main methods
	***/

	#region Main methods
	public override void lounch(bool forcibly=false) {
		if(lounched) { return; }
		lounched = true;

		currentState = GetStateByName(defaultState);
		if(currentState != null) {
			// Shows the first view of the state's first situation, so both arrays must be
			// non-empty.
			playAnimation(currentState.situations[0].views[0]);
		} else {
			Debug.LogError("not found state ["+defaultState+"] in "+gameObject.name);
		}

		AttachToParent();
	}

	public override PlaintState ActionState()	{
		if(currentState==null || currentState.plaintState == PlaintState.NONE) { return PlaintState.NONE; }
		if(currentState.plaintState == PlaintState.EMPTY) { return PlaintState.EMPTY; }
		if(currentState.plaintState == PlaintState.READY) { return PlaintState.READY; }
		// Every other state, HARVEST included, reports as GROW.
		return PlaintState.GROW;
	}

	public override bool setJob(string pName) { return false; }

	public override bool IsReadyForDrop(DropType dropType=DropType.FIELD) {
		// Only field drops with at least one item can succeed; a full storage shows the store
		// notice and returns false.
		if(dropType == DropType.FIELD && currentState.dropItems.Length>0) {
			if(EntityStorage.instance.canAccommodate(currentState.dropItems)) { return true; }
			else { GUID.instance.ShowStoreInc(); return false; }
		} else { return false; }
	}

	void doHarvest() {
		foreach(EntityDropItem dropped in currentState.dropItems) {
			// chance is a percentage: the roll is 0 to 99, so chance 30 passes on 30 of 100 values
			// and chance 100 always passes.
			if(Random.Range(0,100) < dropped.chance) {
				// Random.Range with ints excludes the upper bound, so it is maxCount + 1;
				// minCount 1, maxCount 3 yields 1, 2 or 3.
				int count = Random.Range(dropped.minCount, dropped.maxCount + 1);
				dropItem(dropped.itemType, count, "Harvest");
			}
		}

		Traning.changeState(EnableAction.ENTITY_HARVEST);
		NextState();
		// The object is removed three seconds after the new state is shown.
		StartCoroutine(delayerdDestroyer());
	}

	public override void harvest() {		
		EntityStateType nextState = GetStateByName(currentState.nextState);
		if(nextState != null) {
			// All required items are checked before any is removed, so a shortfall takes nothing.
			if(PlayerItems.Enought(nextState.requiredItems)){
				foreach(ItemPrice item in nextState.requiredItems) {
					PlayerItems.RemoveItem(item.typeName, item.count, this.gameObject, "harvest");
				} doHarvest();
			} else GUID.instance.notEnought(nextState.requiredItems, this, nextState.name);
		}
	}
	#endregion

	/***
	*** Not supported methods
	***/
	#region not supported
	public override void boost() { }

	public override int boostPrice() { return 0; }
	#endregion

	/***
	*** Changing state methods
	***/
	#region Changing state
	public override void ChangeState(string stateName) {
		currentState = GetStateByName(stateName);
		player.playAnimation(currentState.situations[0].views[0]);
		// Resets progress, since timer and percent belong to the new state.
		currentTimer = 0;
		percent = 0f;

		if(Profile.Loaded && GUID.instance != null) {
			if(Traning.isEnabled(EnableAction.QUEST_CHECK)) {	GUID.instance.facedQList.checkAll(); }
		}
	}

	public override void NextState() {
		ChangeState(currentState.nextState);
	}

	public override bool revert { get; set; }

	public override void stop() {}
	public override void AttachToParent() {
		// An existing parent is kept; only unparented objects move under PlayerEntities.
		if(myTrans.parent==null) {
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}

	public override void ChangeViewState(AnimationSituation pSituation) { }
	#endregion
	/***
	*** Events
	***/
	#region Events
	public override void placed() {
		afterPlaced();
	}
	#endregion
	public override void OnClick() {
	}
}
