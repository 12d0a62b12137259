/*
 * An animal entity that belongs to an animal dock. It runs a timed state machine whose states hold
 * animation situations, and it can be dragged with the mouse before walking back to its dock.
 * lounch attaches it to the dock through parentID, picks the default state and situation, and uses
 * currentTimer to decide whether to finish the timer, resume it or only show the view. FixedUpdate
 * moves the animal while it is dragged or returning, and every half second it checks the timer.
 * ChangeState pays out the old state's drops, starts the new timer and resets the view, while
 * OnAnimationComplete and ChangeViewState choose situations through getSituation.
 */
using UnityEngine;
using com.solvelix.farmfrenzy;
using System.Collections;
using Holoville.HOTween;

public class EntityWildAnimal : EntityBase {
	PercentView currentView;
	[System.NonSerialized]
	public RandomMove mover;
	public int parentID;
	float myDeltaTime;
	float curDeltaTime;
	bool goBack;
	Bage bage;
	public bool dragDelay;

	/// <summary>
	/// Reads the value from the dock once and caches it. NONE means not yet read, so a dock that
	/// reports NONE is asked again on every access. myBuildingObject must carry an EntityAnimalDock
	/// component.
	/// </summary>
	public EntityTypes affectingEntity {
		get {
			if(_ae == EntityTypes.NONE) {
				_ae = myBuildingObject.GetComponent<EntityAnimalDock>().affectingEntity;
			}
			return _ae;
		}
	}

	/// <summary>
	/// Cached from the dock in the same way as affectingEntity, with NONE meaning not yet read.
	/// </summary>
	public AnimationSituation affectingAction {
		get {
			if(_at == AnimationSituation.NONE) {
				_at = myBuildingObject.GetComponent<EntityAnimalDock>().affectAction;
			}
			return _at;
		}
	}

	EntityTypes _ae = EntityTypes.NONE;
	AnimationSituation _at = AnimationSituation.NONE;

	bool _dragging;

	/// <summary>
	/// State names used while dragging and while walking back to the dock. Both default to "DRAG".
	/// </summary>
	public string dragState = "DRAG";
	public string goBackState = "DRAG";

	Vector3 _target = Vector3.zero;

	public override void AfterWake () {
		mover = GetComponent<RandomMove>();
		bage = GetComponent<Bage>();
	}

	public override bool canAffect(AnimationSituation pAction) {
		return false;
	}

	public override void Affect (AnimationSituation pAction) {
	}

	public void Affect (EntityBase pEntity) {
		myBuildingObject.GetComponent<EntityAnimalDock>().Affect(pEntity);
	}

	/// <summary>
	/// Subscribes to animation completion so OnAnimationComplete can pick the next situation.
	/// Launching only happens here if the profile is already loaded; otherwise lounch has to be
	/// called later.
	/// </summary>
	void Start () {
		if(player != null) {
			player.AnimationComplete += OnAnimationComplete;
		}
		else {
			Debug.LogError(name + " doesnt have player!");
		}

		if(Profile.Loaded) {
			lounch(false);
		}
	}

	/// <summary>
	/// Passing forcibly re-runs the setup even when the entity is already launched.
	/// </summary>
	public override void lounch(bool forcibly = false) {
		if(lounched && !forcibly) {
			return;
		}

		AttachToParent();

		lounched = true;
		// A missing or unnamed state falls back to the default state, and its situation is cleared
		// so the DEFAULT situation gets chosen below.
		if(currentState == null || currentState.name == string.Empty) {
			currentState = GetStateByName(defaultState);
			currentSituation = null;
		}

		if(currentState != null && currentSituation == null) {
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
		}

		// A value below -2 is treated as an offset and turned into an absolute time, e.g. -30 at
		// Clocks.time 1000 gives 1030. Values from -2 to 0 mean no timer is running, so the state
		// is finished at once. Positive values are already absolute, and only the view is
		// refreshed.
		if(currentTimer < -2L) {
			currentTimer = Clocks.time - currentTimer;

		}
		else if(currentTimer < 1L) {
			TimerEnd();
		}
		else {
			ChangeViewState(AnimationSituation.NONE);
		}
	}

	/// <summary>
	/// Clearing the state makes the next lounch fall back to the default state.
	/// </summary>
	public override void stop() {
		lounched = false;

		currentState = null;
		currentSituation = null;
	}

	void OnCome() {
		ChangeViewState(AnimationSituation.NONE);
	}

	/// <summary>
	/// Runs only with a positive parent ID and no dock yet. If the dock is not found, the animal is
	/// parented under the PlayerEntities root and myBuildingObject stays null.
	/// </summary>
	public override void AttachToParent() {
		if(ParentID() > 0 && myBuildingObject == null) {
			var s = PlayerEntities.GetEntityByID<EntityAnimalDock>(ParentID());
			if(s != null) {
				myTrans.parent = s.getParent();
			} else {
				myTrans.parent = PlayerEntities.instance.gameObject.transform;
			}

			myBuildingObject = s;
			if(s != null) {
				s.added(this);
			}
		}
	}

	/// <summary>
	/// Caches the dock's ID once it is non-zero. Returns 0 when neither the field nor the dock
	/// supplies one.
	/// </summary>
	public int ParentID() {
		if(parentID != 0) {
			return parentID;
		}

		if(myBuildingObject && myBuildingObject != null && myBuildingObject.ID != 0) {
			parentID = myBuildingObject.ID;
			return parentID;
		}

		return 0;
	}

	public override void LoadParameters (JSONObject data) {
		ChangeViewState(AnimationSituation.NONE);
	}

	public override JSONObject Serialize () {
		return null;
	}

	void FixedUpdate () {
		if(!lounched) {
			return;
		}

		if(_dragging) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;
			// Casts up to 100 units against the ground mask. revert becomes true when the hit
			// point lies to the right of the animal.
			if (Physics.Raycast (ray.origin, ray.direction, out hit, 100, (int)Control.instance.groundMask)) {
				revert = transform.position.x < hit.point.x;
				if(dragDelay) {
					// With dragDelay the animal trails the cursor at 3 units per second instead of
					// snapping to it.
					transform.position = Vector3.MoveTowards(transform.position, hit.point, Time.fixedDeltaTime * 3f);
				}
				else {
					transform.position = hit.point;
				}
			}
		} else if(goBack) {
			// Within about 0.32 units (squared distance 0.1) the animal snaps to the target,
			// restores its sprite order and takes the dock's current state.
			if(Vector3.SqrMagnitude(transform.position - _target) < 0.1f) {
				transform.position = _target;
				goBack = false;
				setSpriteLevel(true);
				ChangeState(myBuildingObject.currentState.name);
			}
			else {
				transform.position = Vector3.MoveTowards(transform.position, _target, Time.fixedDeltaTime * 3f);
			}
		}
		
		// The timer work below runs only once 0.5 seconds of fixed time have built up.
		myDeltaTime += Time.fixedDeltaTime;
		if(myDeltaTime < 0.5f) {
			return;
		}
		
		curDeltaTime = myDeltaTime;
		myDeltaTime = 0f;

		if(currentTimer > 0L) {
			if(currentTimer < Clocks.time) {
				TimerEnd();
			}
			else {
				float timeLeft = currentTimer - Clocks.time;
				if(currentState == null) {
					percent = 0.0f;
				} else {
					// Progress comes from the time left against the state's full timer, e.g. a
					// timer of 100 with 25 left gives 75.
					percent = (1f - timeLeft / currentState.timer) * 100f;
				}

				if(percent > 100f) {
					percent = 100f;
				}

				ChangeViewState(AnimationSituation.NONE);
			}
		}

		curDeltaTime = 0f;
	}

	/// <summary>
	/// The state and sprite changes run only when the value actually changes. Ending a drag sets
	/// the default state and then checkGoBack, which switches to goBackState if a dock exists.
	/// </summary>
	public bool dragging {
		get { 
			return _dragging;
		}
		set {
			if(value != _dragging) {
				if(value) {
					ChangeState(dragState);
					setSpriteLevel(false);
				} else {
					setSpriteLevel(true);
					ChangeState(defaultState);
					checkGoBack();
				}
			}

			_dragging = value;
		}
	}

	/// <summary>
	/// Sets the sorting order of every child SpriteRenderer, inactive ones included, to 0 for
	/// normal or 100 to draw on top.
	/// </summary>
	void setSpriteLevel(bool norm) {
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>(true);
		foreach(var s in sprites) {
			s.sortingOrder = norm ? 0 : 100;
		}
	}

	/// <summary>
	/// goBack is cleared first, so without a dock the animal stays where it was dropped. With a
	/// dock it faces the dock's base and is reparented, and FixedUpdate walks it there.
	/// </summary>
	public void checkGoBack() {
		goBack = false;
		if(myBuildingObject != null) {
			var ad = myBuildingObject.GetComponent<EntityAnimalDock>();
			if(ad != null) {
				goBack = true;
				_target = ad.getBase();

				revert = transform.position.x < _target.x;
				setSpriteLevel(false);
				ChangeState(goBackState);
				myTrans.parent = ad.getParent();
			}
		}
	}

	/// <summary>
	/// Instead of walking, the animal is placed on the dock base at zero scale and grown back by
	/// scaler. Because goBack is set, the next FixedUpdate snaps it into place and gives it the
	/// dock's state.
	/// </summary>
	public void DoGoBack() {
		Effects.Spawn(transform.position, com.solvelix.farmfrenzy.spawnName.firework, 3f);
		if(myBuildingObject != null) {
			var ad = myBuildingObject.GetComponent<EntityAnimalDock>();
			if(ad != null) {
				goBack = true;
				_target = ad.getBase();
				setSpriteLevel(false);
				ChangeState(goBackState);
				myTrans.parent = ad.getParent();

				myTrans.position = _target;
				myTrans.localScale = Vector3.zero;
				StartCoroutine(scaler());
			}
		}
	}

	/// <summary>
	/// Grows the scale by 3 units per second of frame time, so about a third of a second, then sets
	/// it exactly to one.
	/// </summary>
	IEnumerator scaler() {
		while(myTrans.localScale.x < 1) {
			myTrans.localScale = Vector3.MoveTowards(myTrans.localScale, Vector3.one, Time.deltaTime * 3);
			yield return null;
		}

		myTrans.localScale = Vector3.one;
	}

	/// <summary>
	/// Mirrors the animation player's flag and reads false when there is no player.
	/// </summary>
	public override bool revert {
		get { 
			if(player != null) {
				return player.revert;
			}

			return false;
		}
		set { 
			if(player != null) {
				player.revert = value;
			}
		}
	}

	/// <summary>
	/// Setting -1 stops the timer branch in FixedUpdate. A state without drops moves to its next
	/// state only when that state requires no items. A state with drops stays put, and its items
	/// are paid out by the next ChangeState.
	/// </summary>
	public void TimerEnd() {
		Traning.changeState(EnableAction.ENTITY_TIMER_END, gameObject);

		currentTimer = -1;

		if(currentState == null || currentState.dropItems == null || currentState.dropItems.Length < 1) {
			if(currentState != null && currentState.nextState != null && currentState.nextState != string.Empty) {
				EntityStateType state = GetStateByName(currentState.nextState);
				
				if(state.requiredItems == null || state.requiredItems.Length < 1) {
 					NextState();
				}
			}
		}
		else {
			ChangeViewState(AnimationSituation.NONE);
		}

		// This flag is set by boost. After a boost, a state with drops opens the menu, and any
		// other state re-enables control.
		if(openMenuOnStateChange) {
			openMenuOnStateChange = false;
			if(currentState.dropItems != null && currentState.dropItems.Length > 0) {
				Control.instance.ChangeCurrentTarget(gameObject);
				Control.instance.doShowMenu();
			}
			else {
				Control.Enable();
			}
		}
	}

	/// <summary>
	/// Returns the required items when any count is short, without removing anything. Otherwise it
	/// removes them all and returns null, and it also returns null when nothing is required.
	/// </summary>
	ItemPrice[] getPrice(string pName) {
		EntityStateType state = GetStateByName(pName);

		if(state.requiredItems.Length > 0) {
			foreach(ItemPrice ip in state.requiredItems) {
				if(PlayerItems.itemCount(ip.typeName) < ip.count) {
					return state.requiredItems;
				}
			}

			//Payment
			foreach(ItemPrice ip in state.requiredItems) {
				PlayerItems.RemoveItem(ip.typeName, ip.count, gameObject, "seed");
			}
		}

		return null;
	}

	public override bool setJob(string pName) {
		return false;
	}

	/// <summary>
	/// Costs nothing without a running timer, below Game.freeSpeedUpTime, or when training disables
	/// boost prices. Otherwise the price is one ruby per 1800 units of time left plus one,
	/// truncated: 4000 left gives 3.
	/// </summary>
	public override int boostPrice() {
		if(currentTimer < 1) {
			return 0;
		}

		float tl = currentTimer - Clocks.time;
		
		if(tl < Game.freeSpeedUpTime) {
			return 0;
		}

		if(Traning.isEnabled(EnableAction.COST_BOOST_PRICE, string.Empty)) {
			return (int)(tl / 1800f + 1);
		}

		return 0;
	}

	public override void boost() {
		int mCount = PlayerItems.itemCount("ruby");
		int price = boostPrice();
		string cp = currentProduct();
		
		if(mCount >= price) {
			// Analytics failures are caught so that payment and the speed-up still go through.
			try {
				if(currentState != null && currentState.plaintState == PlaintState.BROKEN && cp == string.Empty) {
					NerdFlurry.log ("Monetization - Speed-up Construction", 
					                NerdFlurry.str("Building ID", name) + NerdFlurry.num("Rubies", price) + 
					                NerdFlurry.userLevel() + NerdFlurry.userCoins() + 
					                NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime(), false);
					
				} else if(cp != string.Empty) {
					NerdFlurry.log ("Monetization - Speed-up Production", 
					                NerdFlurry.str("Resource ID", cp) + NerdFlurry.num("Rubies", price) + 
					                NerdFlurry.userLevel() + NerdFlurry.userCoins() + 
					                NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime(), false);
					
					NerdFlurry.log ("Monetization - Speed-up Production - " + cp, 
					                NerdFlurry.str("Resource ID", cp) + NerdFlurry.num("Rubies", price) + 
					                NerdFlurry.userLevel() + NerdFlurry.userCoins() + 
					                NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime(), false);
				}
			}
			catch {
				Debug.LogError("Error log when boost");
			}

			PlayerItems.RemoveItem("ruby", price, gameObject, "boost");

			openMenuOnStateChange = true;
			// Ending one second from now lets the next half-second check call TimerEnd, which then
			// opens the menu.
			currentTimer = Clocks.time + 1;
			
			StoryList.speedUp(cp);
		}
		else {
			// Reports the shortfall, meaning the price minus the rubies the player owns.
			StartCoroutine(GUID.instance.notEnoughtDelay("ruby", price - mCount, "Speed-up"));
		}
	}

	/// <summary>
	/// Does nothing when there are no states or PlayerItems is not ready yet, and no drops are paid
	/// out in that case.
	/// </summary>
	public override void ChangeState (string stateName) {
		if(states.Length == 0 || PlayerItems.instance == null) {
			return;
		}

		if(currentState != null && currentState.dropItems != null && currentState.dropItems.Length > 0) {
			Traning.changeState(EnableAction.ENTITY_DROP, gameObject);
			foreach(EntityDropItem drop in currentState.dropItems) {
				// The chance is a percentage rolled as 0..99. The int Random.Range excludes its
				// upper bound, so the count runs from minCount to maxCount.
				if(Random.Range(0, 100) < drop.chance) {
					int c = Random.Range(drop.minCount, drop.maxCount + 1);
					dropItem(drop.itemType, c, "Harvest");
				}
			}
		}

		// The new timer is absolute, and -1 marks a state without a timer.
		currentState = GetStateByName(stateName);
		if(currentState.timer > 0) {
			currentTimer = Clocks.time + currentState.timer;
		} else {
			currentTimer = -1;
		}
		
		// Clearing the view and situation makes ChangeViewState choose a fresh situation for the
		// new state.
		percent = 0;
		currentView = null;

		currentSituation = null;

		ChangeViewState(AnimationSituation.NONE);

		if(gameObject != null && Control.instance != null) {
			Control.instance.updateState(this);
		}
		
		if(Profile.Loaded && GUID.instance && Traning.isEnabled(EnableAction.QUEST_CHECK, string.Empty)) {
			GUID.instance.facedQList.checkAll();
		}
	}

	public override PlaintState ActionState() {
		return PlaintState.NONE;
	}

	/// <summary>
	/// Stops when there is no next state or the next state points back to this one.
	/// </summary>
	public override void NextState() {
		if(currentState == null) {
			return;
		}
		
		if(currentState.nextState != string.Empty) {
			if(currentState.nextState == currentState.name) {
				return;
			}

			ChangeState (currentState.nextState);
		}
	}
		
	/// <summary>
	/// An exact name match comes first, then a match on the situation, both taken from the first
	/// matching entry in the array. While scanning, the last DEFAULT entry is remembered as the
	/// fallback.
	/// </summary>
	public static SituationView getSituation(EntityStateType state, string pName, AnimationSituation pSit = AnimationSituation.NONE, SituationView cs = null)
	{
		SituationView sv = null;

		if(state == null) {
			return null;
		}

		foreach(var template in state.situations) {
			if((template.name == pName && pName != string.Empty) ||
				(template.situation == pSit && pSit != AnimationSituation.NONE)) {

				return template;
			}

			if(template.situation == AnimationSituation.DEFAULT) {
				sv = template;
			}
		}

		// In series mode the result is the entry after cs. The first entry is returned when cs is
		// null, is the last entry or is not found.
		if(state.AutoChangeType == changeViewType.SERIESLY) {
			if(cs != null) {
				for(int i = 0; i < state.situations.Length - 1; ++i) {
					if(state.situations[i] == cs) {
						return state.situations[i + 1];
					}
				}
			}

			return state.situations[0];
		}
		else if(state.AutoChangeType == changeViewType.RANDOM)
		{   
			// This roll gives 0..99. Chances add up in array order and the first situation whose
			// running total passes the roll wins. When none passes, the first situation with a
			// chance is used.
			int rnd = Random.Range(0, 100);
			int cnd = 0;
			SituationView first = null;

			for(int i = 0; i < state.situations.Length; ++i) {
				var svr = state.situations[i];
				if(svr.AutoUseChance > 0) {
					if(first == null) {
						first = svr;
					}

					cnd += svr.AutoUseChance;
					if(cnd > rnd) {
						return svr;
					}
				}
			}

			if(first != null) {
				return first;
			}

			if(sv != null) {
				return sv;
			}

			if(state.situations.Length > 0) {
				return state.situations[0];
			}
		}

		// Any other change type gives the last DEFAULT situation, or null when there is none.
		return sv;
	}

	public override bool IsReadyForDrop (DropType dropType = DropType.FIELD) {
		return false;
	}

	public override void harvest() {
	}

	public override void Show() {
		if(texturedObject && !texturedObject.activeSelf) {
			texturedObject.SetActive(true);
		}
	}

	public override void Hide() {
		if(texturedObject && texturedObject.activeSelf) {
			texturedObject.SetActive(false);
		}
	}

	/// <summary>
	/// Movement situations keep playing. TODEFAULT, RANDOM and SERIESLY each pick a new situation,
	/// and other types keep an existing custom view or replay the first view of the current
	/// situation.
	/// </summary>
	void OnAnimationComplete() {
		if(currentSituation == null) {
			return;
		}

		if(currentSituation.situation == AnimationSituation.MOVEBACK ||
			currentSituation.situation == AnimationSituation.MOVEFORW ||
			currentSituation.situation == AnimationSituation.MOVELEFT ||
			currentSituation.situation == AnimationSituation.MOVERIGHT) {

			return;
		}
		else if(currentState.AutoChangeType == changeViewType.TODEFAULT) {
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
		}
		else if(currentState.AutoChangeType == changeViewType.RANDOM) {
			currentSituation = getSituation(currentState, string.Empty);
		}
		else if(currentState.AutoChangeType == changeViewType.SERIESLY) {
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.NONE, currentSituation);
		}
		else if(currentView != null) {  //- we changed gameState or save playing and has custom view
			return;
		}

		// A state with no situation to go back to keeps its view.
		if(currentSituation == null) {
			return;
		}

		currentView = currentSituation.views[0];
		
		if(!string.IsNullOrEmpty(currentView.name))
		{ 
			if(playAnimation(currentView, currentSituation.PlayTime)) {
				Show();
			}
			else {
				Hide();
			}
		}
		else {
			Hide();
		}

		// About 30% of completed animations show the badge icons, with a divisor of 3.
		if(Random.value < 0.3f) {
			switchIconsOn(3);
		}
	}

	/// <summary>
	/// NONE keeps the current situation unless there is none. A different specific situation
	/// replaces it and clears the view.
	/// </summary>
	public override void ChangeViewState(AnimationSituation pSituation) {
		if(currentSituation == null
			|| ((currentSituation.situation != pSituation) && pSituation != AnimationSituation.NONE)) {
			
			currentSituation = getSituation(currentState, string.Empty, pSituation);
			currentView = null;
		}

		if(currentSituation != null) {
			// When the mover refuses or there is none, the situation is chosen again for
			// pSituation, which can return the same one.
			if(currentSituation.situation == AnimationSituation.RANDOMMOVE) {
				if(mover != null) {
					if(!mover.doRandMove()) {
						currentSituation = getSituation(currentState, string.Empty, pSituation);
					}
				}
				else {
					currentSituation = getSituation(currentState, string.Empty, pSituation);
				}
			}
			else if(currentSituation.animation == AnimationType.FRAME || currentSituation.animation == AnimationType.SITUATION)
			{
				// Frame and situation animations play the first view, with sound when the view
				// asks for it and sounds are enabled.
				currentView = currentSituation.views[0];

				if(currentView.name != string.Empty) {
						if(currentView.playSound && SoundControl.instance.enableSounds) {
							audio.Play();
						}
	
						if(playAnimation(currentView, currentSituation.PlayTime)) {
							Show();
						}
						else {
							Hide();
						}
				}
				else {
					Hide();
				}
			}
		}
	}

	public string currentProduct() {
		return string.Empty;
	}

	#region StandartMethods

	public override void placed() {
	}

	public override void OnClick () {
		ChangeViewState(AnimationSituation.CLICK);
	}

	public void switchIconsOff() {
		if(bage != null) {
			bage.switchIconsOff();
		}
	}

	/// <summary>
	/// Icons are shown only while the dock's ActionState is NONE.
	/// </summary>
	public void switchIconsOn(int div = 1) {
		if(bage != null && myBuildingObject != null) {
			PlaintState buildingState = myBuildingObject.ActionState();
			if(buildingState == PlaintState.NONE) {
				bage.JustShowIcon(div);
			}
		}
	}
	#endregion
}
