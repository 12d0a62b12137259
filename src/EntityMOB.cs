/*
 * Drives a quest mob through a list of states that it inherits from EntityBase. It waits for the
 * profile to load, registers with Mobs, and then enters its saved or default state. UpdateState
 * either drops the current state's items or moves to the next state. OnStateUpdate then starts
 * path movement for MOVING and MOVINGBACK states and picks the situation and view to play. When
 * the way is done, execQuest gives each EMPTY state a random item request with a coin reward. A
 * later execQuest(false) checks and spends the items that the current state requests. Serialize
 * saves the position and state only while the mob is active in "wait".
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EntityMOB: EntityBase 
{
	[NonSerialized]
	public bool timerOn;
	[NonSerialized]
	public RandomMove	mover;
	[NonSerialized]
	public Pather		path;
	public int 			minLevel;

	/// <summary>
	/// Cleared on every state change so that the view selection code takes views[0] of the new
	/// situation again.
	/// </summary>
	private PercentView 			currentView;
	/// <summary>
	/// Frame time summed so that Update does its work only once every half second.
	/// </summary>
	private float 					myDeltaTime = 0f;
	/// <summary>
	/// Holds the summed interval only while Update calls UpdateState; at all other times it is
	/// zero, so seriesTimer grows only on those ticks.
	/// </summary>
	private float					curDeltaTime = 0f;
	/// <summary>
	/// Time spent in the current situation, compared against its PlayTime to decide when to pick
	/// another.
	/// </summary>
	private float 					seriesTimer = 0f;
	private Bage					bage;
	private Vector3					p;
	/// <summary>
	/// Item names that this mob can still ask for; each one is removed as a state takes it.
	/// </summary>
	private List<string>			canAsk;

	/// <summary>
	/// Any of the cached components may be missing, and every later use checks for null.
	/// </summary>
	public override void AfterWake() {
		bage = this.GetComponent<Bage>();
		mover = this.GetComponent<RandomMove>();
		path = this.GetComponent<Pather>();
		this.WhoAmI = EntityTypes.MOB;
	}

	void Start() {
		if (player != null) { 
			player.AnimationComplete += OnAnimationComplete;
		} else {
			Debug.LogError(name+" doesnt have player!");
		}
		// Launching waits for the profile through the coroutine instead of running here.
		StartCoroutine(louncher());
	}

	public override bool canAffect(AnimationSituation pAction) {
		return false;
	}

	public override void Affect(AnimationSituation pAction) {}

	private IEnumerator louncher() {
		// Polls once per frame until Profile.Loaded is set.
		while (!Profile.Loaded ) { 
			yield return null;
		}
		lounch();
	}

	public override void lounch(bool forcibly = false) {
		// Repeat calls do nothing unless forcibly is set; stop clears lounched so that the next
		// launch runs in full.
		if (lounched && !forcibly) return;
		lounched = true;
		Mobs.addMob(this);
		switchIconsOff();
		if (path!=null) {
			path.first = true;
		}
		// A state with an empty name counts as no state, so the default state takes its place.
		if (currentState == null || currentState.name == string.Empty) {
			currentState = GetStateByName(defaultState);
			currentSituation = null;
		}
		if (currentState != null && currentSituation == null) {
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
		}
		OnStateUpdate(AnimationSituation.NONE);
		Mobs.stateChanged(this);
	}

	public override void stop() {
		lounched = false;
		currentState = null;
		currentSituation = null;
	}

	public override void AttachToParent() {
	}

	/// <summary>
	/// stop runs first so that the lounch call at the end gets past its guard and the loaded state
	/// is kept.
	/// </summary>
	public override void LoadParameters(JSONObject data) {
		stop();
		if (data.HasField("s")) {
			currentSituation = null;
			// Halting both movers before ChangeState lets a moving state start its path fresh.
			if (path) {
				path.stopMove(false);
			}
			if (mover) {
				mover.stopMove(false);
			}
			ChangeState(data.GetField("s").str);
			// The saved values go to whatever state ChangeState left current, which can be a later
			// state if that state advanced at once.
			if (data.HasField("sv")) {
				currentState.unserialize(data.GetField("sv"));
			}
		}
		if (data.HasField("X")) {
			// Z is read whenever X is present, because Serialize writes both together; the height
			// is left unchanged.
			transform.position = new Vector3(data.GetField("X").n, transform.position.y, data.GetField("Z").n);
		}
		lounch();
	}

	public override JSONObject Serialize() {
		JSONObject res = new JSONObject(JSONObject.Type.OBJECT);
		// Outside "wait", or while inactive, only the asset name is written, so loading that
		// record leaves lounch to choose the default state.
		if (this.gameObject.activeSelf && currentState != null && currentState.name == "wait") {
			res.AddField("X", transform.position.x);
			res.AddField("Z", transform.position.z);
			res.AddField("s", currentState.name);
			res.AddField("sv", currentState.serialize());
		}
		res.AddField("asset", this.gameObject.name);
		return res;
	}

	private void Update() {
		if (!lounched) {
			return;
		}
		myDeltaTime += Time.deltaTime;
		// At 60 fps about 30 frames add up before one pass runs.
		if (myDeltaTime < 0.5f) {
			return;
		}
		if (texturedObject != null && !texturedObject.activeSelf) {
			p = Camera.main.WorldToScreenPoint(myTrans.position);
			// A hidden mob is shown again within 50 pixels beyond the left, bottom and right
			// edges; the top bound is Screen.height with no margin.
			if ((p.x>-50) && (p.y >-50) && (p.x < Screen.width+50) && (p.y < Screen.height)) {
				Show();
			}
		}
		curDeltaTime = myDeltaTime;
		myDeltaTime = 0f;
		if (currentState != null) {
			// Only RANDOM and SERIESLY states are updated on a timer; the other types change
			// through events.
			if (currentState.AutoChangeType == changeViewType.RANDOM || currentState.AutoChangeType == changeViewType.SERIESLY) {
				UpdateState(false, false, AnimationSituation.NONE);
			}
		}
		curDeltaTime = 0f;
	}

	public override bool revert {
		get {
			if (player!=null) {
				return player.revert;
			}
			return false;
		}
		// Bubbles are recalibrated even when there is no player.
		set {
			if (player!=null) {
				player.revert = value;
			}
			BubbleCalibrations();
		}
	}

	public void switchIconsOff() {
		if (bage != null) {
			bage.switchIconsOff();
		}
	}

	public void switchIconsOn(int div = 1) {
		if (bage != null) {
			bage.switchIconsOn(div);
		}
	}

	public void BubbleCalibrations(){
		if (bage!= null) {
			bage.BubbleCalibrations();
		}
	}

	/// <summary>
	/// For a RANDOMMOVE situation when the state is not RANDOM, hlt turns the icons on with div 3
	/// after the update.
	/// </summary>
	public void UpdateState (bool action, bool success, AnimationSituation pSituation) {
		bool hlt = false;
		if (states.Length == 0) {
			return;
		}
		if (pSituation == AnimationSituation.RANDOMMOVE) {
			if (currentState != null) {
				if (currentState.AutoChangeType != changeViewType.RANDOM) {
					hlt = true;
				}
			}
		}
		// A state with drop items drops them only on an action or with autoDrop; if neither holds,
		// the state stays.
		if (currentState != null && currentState.dropItems != null && currentState.dropItems.Length > 0) {
			if (action || currentState.autoDrop) {
				Drop();
			}
		} else if ((currentState != null && currentState.AutoChangeType != changeViewType.MOVING && currentState.AutoChangeType != changeViewType.MOVINGBACK) || success) {
			NextState();
		}
		OnStateUpdate(pSituation);
		if (hlt) {
			switchIconsOn(3);
		}
	}

	public void OnStateUpdate (AnimationSituation pSituation) {
		if (currentState == null) {
			return;
		}
		// The random mover is stopped before path movement starts so that the two don't both drive
		// the mob.
		if (currentState.AutoChangeType == changeViewType.MOVING) {
			if (path != null) {
				if (mover) {
					mover.stopMove(false);
				}
				path.doMove(false);
			}
		}
		if (currentState.AutoChangeType == changeViewType.MOVINGBACK) {
			if (path != null) {
				if (mover) {
					mover.stopMove(false);
				}
				// doMove(true) walks the path back.
				path.doMove(true);
			}
		}
		Show();
		ChangeViewState(pSituation);
	}

	/// <summary>
	/// A non-null result means a shortfall: every amount is checked before any item is removed, and
	/// the items are spent only when all are available.
	/// </summary>
	ItemPrice[] getPrice(string pName) {
		EntityStateType state = GetStateByName(pName);
		if (state.requiredItems.Length > 0) {
			foreach (ItemPrice item in state.requiredItems) {
				if (PlayerItems.itemCount(item.typeName) < item.count) {
					return state.requiredItems;
				}
			}
			foreach (ItemPrice item in state.requiredItems) { 
				PlayerItems.RemoveItem(item.typeName,item.count,this.gameObject,"seed");
			}
		}
		return null;
	}

	public override bool setJob(string pName) {
		bool hlt = false;
		// Planting is only accepted while the current state is EMPTY.
		if (currentState!= null && currentState.plaintState == PlaintState.EMPTY) {
			hlt = sow(pName);
		}
		return hlt;
	}

	public bool sow(string plaintName) {
		ItemPrice[] prices = getPrice(plaintName);
		if (prices != null) {
			// On a shortfall the missing prices go to the notice and the state stays as it is;
			// otherwise getPrice has already spent the items.
			GUID.instance.notEnought(prices, this, plaintName);
			return false;
		}
		ChangeState(plaintName);
		return true;
	}

	public override int boostPrice() {
		return 0;
	}

	public override void boost() {
	}
										/*		quest	*/

	public bool execQuest(bool firstStart) {
		// When firstStart is false, the current EMPTY state's request is checked and paid, its
		// coin reward is dropped, and a bonus may follow. Either way the requests are then
		// refreshed.
		if (!firstStart) {
			if (currentState==null || currentState.plaintState != PlaintState.EMPTY) {
				return false;
			}
			var badseed = PlayerEntities.checkSeeds(currentState.requiredItems);
			// A non-null result from checkSeeds stops the quest and is passed to lastSeed.
			if(badseed != null) {
				GUID.instance.lastSeed(badseed, this, string.Empty);
				return false;
			}
			// All counts are checked before any removal, so a failed quest never takes only part
			// of the items.
			foreach (ItemPrice item in currentState.requiredItems) { 
				if (PlayerItems.itemCount(item.typeName) < item.count) {
					GUID.instance.notEnought(currentState.requiredItems, this, "QUEST");
					return false;
				}
			}
			foreach (ItemPrice item in currentState.requiredItems) { 
				PlayerItems.RemoveItem(item.typeName,item.count,this.gameObject,"sendMob");
			}
			if (mover) {
				mover.stopMove(false);
			}
			if (path) {
				path.stopMove(false);
			}
			int gaveCoins = 0;
			foreach (EntityDropItem item in currentState.dropItems) {
				if (item.itemType == "coin") {
					gaveCoins += item.maxCount;
				}
			}
			// action and success are both true, so the state's coin drop happens and the state
			// advances.
			UpdateState(true, true, AnimationSituation.NONE);
			// Both branches need a roll above specmobChanse; the dynamite branch rolls again, and
			// only when the first condition fails.
			if (Player.instance.level > 4 && UnityEngine.Random.value > Quests.specmobChanse) {
				PlayerItems.AddItem(Quests.specrewardMob[UnityEngine.Random.Range(0,Quests.specrewardMob.Length)], 1, this.gameObject, false, false);
			} else if (Player.instance.level > 20 && UnityEngine.Random.value > Quests.specmobChanse) {
				PlayerItems.AddItem("dynamite", 1, this.gameObject,false,false);
			}
			Mobs.needReSerialize = true;
		}
		// The list is rebuilt only once it has run out, so items taken in earlier passes are not
		// offered again until then.
		if (canAsk == null || canAsk.Count < 1) {
			calcCanAsk();
		}
		if (canAsk.Count > 0) {
			foreach(EntityStateType state in states) {
				// A state left over when the list has run out keeps the request it has.
				if (state.plaintState == PlaintState.EMPTY && canAsk.Count > 0) {
					// Each EMPTY state takes one random remaining item with a count of 1 to 3, so
					// no two states ask for the same item in one pass.
					int rnd = UnityEngine.Random.Range(0,canAsk.Count);
					state.requiredItems = new ItemPrice[1];
					state.requiredItems[0] = new ItemPrice(canAsk[rnd], UnityEngine.Random.Range(1, 4));
					canAsk.Remove(canAsk[rnd]);
					state.dropItems = new EntityDropItem[1];
					state.dropItems[0] = new EntityDropItem("coin");
					state.dropItems[0].chance = 100;
					// Range(80,90) gives 80 to 89. For a roll of 85, a count of 2 and a price of
					// 10: 85*2*10/100+1 = 17+1 = 18 coins, with integer division. min equals max,
					// so the amount is fixed.
					state.dropItems[0].minCount = UnityEngine.Random.Range(80,90)*state.requiredItems[0].count* QuestTable.ItemPrice(state.requiredItems[0].typeName) / 100+1;
					state.dropItems[0].maxCount = state.dropItems[0].minCount;
				}
			}
		} else {
			// With nothing left to ask for, the mob is deactivated.
			this.gameObject.SetActive(false);
		}
		return true;
	}

	void wayDone() {
		// The end of a return trip resets to "start"; the end of an outward trip sets new
		// requests, waits and shows the icons.
		if(currentState.AutoChangeType == changeViewType.MOVINGBACK) {
			ChangeState("start");
		} else {
			execQuest(true);
			ChangeState("wait");
			switchIconsOn(3);
		}
	}

	void OnCome() {
	}

	public override void ChangeState(string stateName) {
		if (states.Length == 0) {
			return;
		}
		// Asking for the state that is already current does nothing.
		if (currentState != null && currentState.name == stateName) {
			return;
		}
		currentState = GetStateByName(stateName);
		currentView = null;
		currentSituation = null;
		// UpdateState can advance at once, so the state after this call may be the new state's
		// nextState.
		this.UpdateState(false, false, AnimationSituation.NONE);
		Mobs.stateChanged(this);
	}

	public override PlaintState ActionState() {
		if (currentState == null || currentState.plaintState == PlaintState.NONE) {
			return PlaintState.NONE;
		}
		if (currentState.plaintState == PlaintState.EMPTY) {
			return PlaintState.EMPTY;
		}
		if (currentState.plaintState == PlaintState.READY) {
			return PlaintState.READY;
		}
		// SOW reports GROW while the timer runs and READY once it stops; states that aren't listed
		// report GROW.
		if (currentState.plaintState == PlaintState.SOW) {
			if (timerOn) {
				return PlaintState.GROW;
			}
			return PlaintState.READY;
		}
		return PlaintState.GROW;
	}

	public override void NextState() {
		if (currentState == null) {
			return;
		}
		// Requests are refreshed before every transition.
		execQuest(true);
		// An empty nextState, or one equal to the current name, ends the chain.
		if (currentState.nextState != string.Empty) {
			if (currentState.nextState == currentState.name) {
				return;
			}
			ChangeState(currentState.nextState);
		}
	}

	/// <summary>
	/// Takes the first match by name or by situation type. When there is none, it takes the last
	/// DEFAULT situation. RANDOM and SERIESLY selection runs only when the state has no DEFAULT
	/// situation.
	/// </summary>
	public static SituationView getSituation(EntityStateType state, string pName, AnimationSituation pSit = AnimationSituation.NONE, SituationView cs = null) {
		SituationView thedefault = null;
		if (state == null) {
			return null;
		}
		for (int i=0; i<state.situations.Length; i++) {
			SituationView situation = state.situations[i];
			if ((situation.name == pName && pName != string.Empty) || (situation.situation == pSit && pSit != AnimationSituation.NONE)) {
				return situation;
			} else if (situation.situation == AnimationSituation.DEFAULT) {
				thedefault = situation;
			}
		}
		if (thedefault == null) {
			if (state.AutoChangeType == changeViewType.RANDOM) {
				// Roll is 0 to 99; the first situation whose running AutoUseChance total passes it
				// is used.
				int chance = UnityEngine.Random.Range(0,100);
				int curChance = 0;
				SituationView fisrt = null;
				for (int i=0; i<state.situations.Length; i++) {
					SituationView situation = state.situations[i];
					if (situation.AutoUseChance > 0) {
						if (fisrt == null) {
							fisrt = situation;
						}
						curChance += situation.AutoUseChance;
						if (curChance > chance) {
							return situation;
						}
					}
				}
				if (fisrt != null) {
					return fisrt;
				}
				if (thedefault != null) {
					return thedefault;
				}
				if (state.situations.Length > 0) {
					return state.situations[0];
				}
			} else if (state.AutoChangeType == changeViewType.SERIESLY) {
				if (cs != null) {
					// Returns the situation after cs; when cs is last or is not found, it wraps to
					// the first.
					for (int i=0; i<state.situations.Length-1; i++) {
						if (state.situations[i] == cs) {
							return state.situations[i+1];
						}
					}
				}
				return state.situations[0];
			}
		}
		return thedefault;
	}

	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD){
		return false;
	}

	public override void harvest() {
		UpdateState(true, true, AnimationSituation.HARVEST);
		Traning.changeState (EnableAction.ENTITY_HARVEST, null);
	}

	void Drop() {
		foreach (EntityDropItem newItem in this.currentState.dropItems) {
			// The roll is 0 to 99, so a chance of 100 always drops and 0 never does.
			if (UnityEngine.Random.Range(0, 100) < newItem.chance) {
				// Integer Range excludes its upper bound, so it is maxCount + 1.
				int count = UnityEngine.Random.Range(newItem.minCount,newItem.maxCount+1);
				dropItem(newItem.itemType, count, "Harvest");
			}
		}
		// Dropping always advances the state afterward.
		NextState();
		Traning.changeState (EnableAction.ENTITY_DROP, this.gameObject);
	}

	void destroyMe() {
		Entities.DestroyEntity(this.gameObject);
		this.gameObject.SendMessage("Destroy", SendMessageOptions.DontRequireReceiver);
	}

	public void OnSuccess(ItemPrice[] requiredItems) {
		// Items are removed without a count check, so the caller must already have confirmed the
		// amounts.
		foreach (ItemPrice item in requiredItems) { 
			PlayerItems.RemoveItem(item.typeName,item.count,this.gameObject,"seed");
		}
		UpdateState(true, true, AnimationSituation.HARVEST);
	}

	public override void Show() {
		if (texturedObject && !texturedObject.activeSelf) {
			texturedObject.SetActive(true);
			// Becoming visible also shows the icons with div 3.
			switchIconsOn(3);
		}
	}
	
	public override void Hide() {
		if (texturedObject && texturedObject.activeSelf) {
			texturedObject.SetActive(false);
		}
	}

	private void OnAnimationComplete() {
		// Move situations keep playing. TODEFAULT returns to its default situation. RANDOM and
		// SERIESLY pick again only once seriesTimer exceeds PlayTime. Otherwise a view that is
		// already set ends the handler.
		if (currentSituation != null && (
			currentSituation.situation == AnimationSituation.MOVEBACK
			|| currentSituation.situation == AnimationSituation.MOVEFORW
			|| currentSituation.situation == AnimationSituation.MOVELEFT
			|| currentSituation.situation == AnimationSituation.MOVERIGHT)
		) {
		} else if (currentState.AutoChangeType == changeViewType.TODEFAULT
		           && (currentSituation == null || currentSituation.situation != AnimationSituation.DEFAULT)) {
			currentSituation = getSituation(currentState,string.Empty,AnimationSituation.DEFAULT);
		} else if (currentState.AutoChangeType == changeViewType.RANDOM
		           && (currentSituation == null || seriesTimer > currentSituation.PlayTime)) {
			seriesTimer = 0;
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.NONE);
		} else if (currentState.AutoChangeType == changeViewType.SERIESLY 
		           && (currentSituation == null || seriesTimer > currentSituation.PlayTime)) {
			seriesTimer = 0;
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.NONE, currentSituation);
		} else if (currentView != null) {
			return;
		}
		if (currentSituation != null && currentSituation.views != null && currentSituation.views.Length > 0) {
			currentView = currentSituation.views[0];
		} else if (currentState != null) {
			Debug.Log (this.name + " empty view in "+ currentState.name);
		}
		// A missing view or an empty view name hides the model, as does a failed playAnimation.
		if (currentView != null && currentView.name != string.Empty) {
			if (playAnimation(currentView)) {
				Show();
			} else {
				Hide();
			}
		} else {
			Hide();
		}
	}

	public override void ChangeViewState(AnimationSituation pSituation) {
		// A new situation is chosen when there is none or when a different one is requested; NONE
		// keeps the current one.
		if (currentSituation == null || (currentSituation.situation != pSituation && pSituation != AnimationSituation.NONE)) {
			currentSituation = getSituation(currentState, string.Empty, pSituation);
			currentView = null;
		}
		if (currentSituation != null) {
			if (currentSituation.situation == AnimationSituation.RANDOMMOVE) {
				if (mover != null) {
					// If the random move doesn't start, the situation is looked up again for the
					// same request.
					if (!mover.doRandMove()) {
						currentSituation = getSituation(currentState, string.Empty, pSituation);
					}
				} else {
					currentSituation = getSituation(currentState, string.Empty, pSituation);
				}
			} else if (currentSituation.animation == AnimationType.FRAME ||
			           currentSituation.animation == AnimationType.SITUATION) {
				seriesTimer += curDeltaTime;
				// A PlayTime of 0 never expires; on expiry both fields are cleared so that the
				// next pass picks again.
				if (currentSituation.PlayTime > 0 && seriesTimer > currentSituation.PlayTime) {
					currentView = null;
					currentSituation = null;
					seriesTimer = 0;
				} else if (currentView == null) {
					currentView = currentSituation.views[0];
					if (currentView.name != string.Empty) {
						// Sound plays only when the view asks for it and sounds are enabled.
						if (currentView.playSound && SoundControl.instance.enableSounds) {
							audio.Play();
						}
						if (playAnimation(currentView)) {
							Show();
						} else {
							Hide();
						}
					} else {
						Hide();
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first drop that is neither coin nor ruby, or an empty string.
	/// </summary>
	public string currentProduct() {
		if (currentState == null || currentState.dropItems == null) {
			return string.Empty;
		}
		foreach (EntityDropItem drop in currentState.dropItems) {
			if (drop.itemType != "coin" && drop.itemType != "ruby") {
				return drop.itemType;
			}
		}
		return string.Empty;
	}

	public override void placed() {
		afterPlaced();
	}

	/// <summary>
	/// Keeps the quest items listed for this mob's name that the player can make, in QuestTable's
	/// order.
	/// </summary>
	public void calcCanAsk() {
		if (canAsk == null) {
			canAsk = new List<string>();
		} else {
			canAsk.Clear();
		}
		List<string> resList = Entities.canMake();
		List<ItemQuestType> iType = QuestTable.AvailItem(this.name);
		foreach (ItemQuestType item in iType) {
			if (resList.Contains(item.name)) {
				canAsk.Add(item.name);
			}
		}
	}

	public override void OnClick() {
		// Clicks count only when the state has a CLICK situation.
		if (ContainsSituation(AnimationSituation.CLICK)) {
			UpdateState(false, false, AnimationSituation.CLICK);
		}
	}
}
