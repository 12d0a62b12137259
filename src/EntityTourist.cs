/*
 * Runs a visitor that walks in along a path, asks the player for randomly chosen items, pays out
 * coins and experience, and walks back out. Update wakes every half second: it shows the model
 * once it is near the screen, and it advances RANDOM or SERIESLY states through UpdateState.
 * UpdateState either drops the state's rewards or moves to the next state, then OnStateUpdate
 * starts path movement and picks a situation and view. execQuest writes the requests and rewards
 * into every EMPTY state, and charges the player when called for the current state. currentState,
 * currentSituation, currentView and seriesTimer are shared by all these paths.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityTourist : EntityBase
{
	[System.NonSerializedAttribute]
	public bool timerOn;
	[System.NonSerializedAttribute]
	public RandomMove mover;
	[System.NonSerializedAttribute]
	public Pather path;

	private PercentView currentView;
	/// <summary>
	/// myDeltaTime collects frame time until it reaches 0.5 s. curDeltaTime holds that interval
	/// only while Update runs UpdateState. seriesTimer adds these intervals up and is compared with
	/// a situation's PlayTime.
	/// </summary>
	private float myDeltaTime = 0;
	private float curDeltaTime = 0;
	private float seriesTimer = 0;
	private Bage bage;
	private Vector3 p;
	/// <summary>
	/// Item names this tourist may still ask for. calcCanAsk fills it, and execQuest removes each
	/// name once it is given to a state, so no two states ask for the same item.
	/// </summary>
	private List<string> canAsk;
	
	public override bool canAffect(AnimationSituation pAction)
	{
		return false;
	}
	
	public override void Affect(AnimationSituation pAction)
	{
	}

	public override void AfterWake()
	{
		// Any of these components may be missing; the icon wrappers check bage for null, and the
		// movement code checks mover and path.
		bage = GetComponent<Bage>();
		mover = GetComponent<RandomMove>();
		path = GetComponent<Pather>();
		
		WhoAmI = EntityTypes.MOB;
	}

	private void Start()
	{
		if (player != null)
		{
			player.AnimationComplete += OnAnimationComplete;
		}
		else 
		{
			Debug.LogError(name + " doesnt have player!");
		}
		
		// When the profile is not loaded yet, LoadParameters launches the tourist later.
		if (Profile.Loaded)
		{
			lounch();
		}
	}
	
	/// <summary>
	/// forcibly restarts a tourist that is already launched. An empty or missing state falls back
	/// to defaultState with its DEFAULT situation. OnStateUpdate then starts walking at once if
	/// that state is MOVING.
	/// </summary>
	public override void lounch(bool forcibly = false)
	{
		if (lounched && !forcibly) 
		{
			return;
		}

		lounched = true;
		switchIconsOff();

		if (path)
		{
			path.first = true;
		}
	
		#region initialize first state
		if (currentState == null || currentState.name == string.Empty)
		{
			currentState = GetStateByName(defaultState);
			currentSituation = null;
		}

		if (currentState != null && currentSituation == null)
		{
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
		}
		#endregion
		
		OnStateUpdate(AnimationSituation.NONE);
	}

	/// <summary>
	/// Clearing the state makes the next lounch start again from defaultState.
	/// </summary>
	public override void stop()
	{
		lounched = false;
		currentState = null;
		currentSituation = null;
	}

	public override void AttachToParent()
	{
	}
	
	public override void LoadParameters(JSONObject data)
	{
		lounch();
	}
	
	public override JSONObject Serialize()
	{
		return null;
	}

	/// <summary>
	/// Work is throttled to one pass per 0.5 s. At 60 fps about 30 frames build up before anything
	/// runs.
	/// </summary>
	private void Update()
	{
		if (!lounched)
		{
			return;
		}
		
		myDeltaTime += Time.deltaTime;
		if ((myDeltaTime < 0.5f))
		{
			return;
		}

		if (texturedObject != null && !texturedObject.activeSelf)
		{
			p = Camera.main.WorldToScreenPoint(myTrans.position);
			// Screen space has its origin at the bottom left. The margin is 50 px on the left,
			// right and bottom, but there is none above the top edge.
			if ((p.x > -50) && (p.y > -50) && (p.x < (Screen.width + 50)) && (p.y < Screen.height))
			{
				Show();
			}
		}

		// curDeltaTime is non-zero only during this call, so seriesTimer in ChangeViewState
		// advances on timer ticks alone. Calls that come from clicks or ChangeState add no time.
		curDeltaTime = myDeltaTime;
		myDeltaTime = 0;

		if (currentState != null && (currentState.AutoChangeType == changeViewType.RANDOM || currentState.AutoChangeType == changeViewType.SERIESLY))
		{
			UpdateState(false, false, AnimationSituation.NONE);
		}
		curDeltaTime = 0;
	}

	/// <summary>
	/// Mirrors the player's flag. The setter recalibrates the bubble even when there is no player.
	/// </summary>
	public override bool revert
	{
		get
		{
			if (player != null)
			{
				return player.revert;
			}
			return false;
		}
		
		set
		{
			if (player != null)
			{
				player.revert = value;
			}
			BubbleCalibrations();
		}
	}

	public void switchIconsOff()
	{
		if (bage != null)
		{
			bage.switchIconsOff();
		}
	}

	public void switchIconsOn(int div = 1)
	{
		if (bage != null)
		{
			bage.switchIconsOn(div, true);
		}
	}

	public void BubbleCalibrations()
	{
		if (bage != null)
		{
			bage.BubbleCalibrations();
		}
	}


	/// <summary>
	/// &amp;&amp; binds tighter than ||, so success advances the state even in MOVING or MOVINGBACK
	/// states, which otherwise wait for the path. A state with drop items moves on only through
	/// Drop, and only on an action or when autoDrop is set. senseOfLifePopup shows the icons after
	/// the update when a RANDOMMOVE is asked for in a state that is not RANDOM.
	/// </summary>
	public void UpdateState(bool action, bool success, AnimationSituation pSituation)
	{
		bool senseOfLifePopup = false;
		
		if (states.Length == 0)
		{
			return;
		}
		if (pSituation == AnimationSituation.RANDOMMOVE && currentState != null && currentState.AutoChangeType != changeViewType.RANDOM)
		{
			senseOfLifePopup = true;
		}

		if (currentState != null && currentState.dropItems != null && currentState.dropItems.Length > 0)
		{
			if (action || currentState.autoDrop)
			{
				Drop();
			}
		}
		else if (currentState != null && currentState.AutoChangeType != changeViewType.MOVING && currentState.AutoChangeType != changeViewType.MOVINGBACK || success)
		{
			NextState();
		}
		OnStateUpdate(pSituation);

		if (senseOfLifePopup)
		{
			switchIconsOn(3);
		}
	}
	
	/// <summary>
	/// MOVING stops any random walk and runs the path forward; MOVINGBACK runs it backward. Then
	/// the model is shown and a view is chosen.
	/// </summary>
	public void OnStateUpdate(AnimationSituation pSituation)
	{
		if (currentState == null)
		{
			return;
		}

		if (currentState.AutoChangeType == changeViewType.MOVING && path != null)
		{
			if (mover)
			{
				mover.stopMove(false);
			}

			path.doMove(false);
		}
		if (currentState.AutoChangeType == changeViewType.MOVINGBACK && path != null)
		{
			if (mover)
			{
				mover.stopMove(false);
			}
			
			path.doMove(true);
		}

		Show();

		ChangeViewState(pSituation);
	}
	
	/// <summary>
	/// Every requirement is checked before any item is taken. So a shortfall returns the full list
	/// and charges nothing, while null means everything was paid.
	/// </summary>
	private ItemPrice[] getPrice(string pName)
	{
		EntityStateType state = GetStateByName(pName);
		if (state.requiredItems.Length > 0)
		{
			foreach (ItemPrice a in state.requiredItems)
			{
				if (PlayerItems.itemCount(a.typeName) < a.count)
				{
					return state.requiredItems;
				}
			}
			foreach (ItemPrice pr in state.requiredItems)
			{
				PlayerItems.RemoveItem(pr.typeName, pr.count, gameObject, "seed");
			}
		}
		return null;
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
	
	/// <summary>
	/// A null price means the items were paid, so the tourist switches to the state named by
	/// plaintName. Otherwise a shortage dialog opens.
	/// </summary>
	public bool sow(string plaintName)
	{
		ItemPrice[] vRequired = getPrice(plaintName);
		
		if (vRequired != null)
		{
			GUID.instance.notEnought(vRequired, this, plaintName);
			return false;
		}
		else
		{
			ChangeState(plaintName);
		}
		return true;
	}
	
	public override int boostPrice()
	{
		return 0;
	}
	
	public override void boost()
	{
	}
	
	/// <summary>
	/// With firstStart true it only rewrites the requests. With false, the current state must be
	/// EMPTY: seeds and counts are checked, items are removed, movement stops, and
	/// UpdateState(true, true) drops the rewards through Drop and advances. If calcCanAsk finds
	/// nothing to ask for, the object is deactivated.
	/// </summary>
	public bool execQuest(bool firstStart)
	{
		if (!firstStart && (currentState == null || currentState.plaintState != PlaintState.EMPTY))
		{
			return false;
		}

		if (!firstStart)
		{
			List<string> required = PlayerEntities.checkSeeds(currentState.requiredItems);
			if (required != null)
			{
				GUID.instance.lastSeed(required, this, string.Empty);
				return false;
			}

			foreach (ItemPrice a in currentState.requiredItems)
			{
				if (PlayerItems.itemCount(a.typeName) < a.count)
				{
					GUID.instance.notEnought(currentState.requiredItems, this, "QUEST");
					return false;
				}
			}

			foreach (ItemPrice a in currentState.requiredItems)
			{
				PlayerItems.RemoveItem(a.typeName, a.count, gameObject, "sendMob");
			}

			if (mover)
			{
				mover.stopMove(false);
			}
			if (path)
			{
				path.stopMove(false);
			}

			UpdateState(true, true, AnimationSituation.NONE);
			Mobs.needReSerialize = true;
			EntityWharf.instance.MakeTask(this);
		}

		if (canAsk == null || canAsk.Count < 1)
		{
			calcCanAsk();
		}
		if (canAsk.Count > 0)
		{
			foreach (EntityStateType state in states)
			{
				// A state left over when the list has run out keeps the request it has.
				if (state.plaintState == PlaintState.EMPTY && canAsk.Count > 0)
				{
					// The int overload of Random.Range leaves out the upper bound, so any canAsk
					// entry may be picked. The amount is 4 to 6.
					int selected = UnityEngine.Random.Range(0, canAsk.Count);
					state.requiredItems = new ItemPrice[1];
					state.requiredItems[0] = new ItemPrice(canAsk[selected], UnityEngine.Random.Range(4, 7));
					canAsk.Remove(canAsk[selected]);
					
					state.dropItems = new EntityDropItem[2];
					state.dropItems[0] = new EntityDropItem("coin");
					state.dropItems[0].chance = 100;
					// The coin payout is 80..89 percent of the request's worth, in integer math,
					// plus one. Example: a roll of 85, 5 items priced 10: 85*5*10/100 = 42, +1 =
					// 43. minCount equals maxCount, so the amount is fixed.
					state.dropItems[0].minCount = (UnityEngine.Random.Range(80, 90) * state.requiredItems[0].count * QuestTable.ItemPrice(state.requiredItems[0].typeName, false) / 100) + 1; 
					state.dropItems[0].maxCount = state.dropItems[0].minCount;

					state.dropItems[1] = new EntityDropItem("experience");
					state.dropItems[1].chance = 70;
					state.dropItems[1].minCount = 1;
					state.dropItems[1].maxCount = 2;
				}
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
		return true;
	}
	
	/// <summary>
	/// End of the walk. Walking back resets the tourist to "start" and hides it. Arriving fills in
	/// fresh requests, then waits with icons shown.
	/// </summary>
	private void wayDone()
	{
		if (currentState.AutoChangeType == changeViewType.MOVINGBACK)
		{
			ChangeState("start");
			gameObject.SetActive(false);
		}
		else
		{
			execQuest(true);
			ChangeState("wait");
			switchIconsOn(3);
		}
	}

	private void OnCome()
	{
	}

	/// <summary>
	/// Asking for the current name does nothing. Otherwise UpdateState runs right away and may call
	/// NextState again. This can chain through states until one is MOVING, holds drop items without
	/// autoDrop, or has no nextState of its own.
	/// </summary>
	public override void ChangeState(string stateName)
	{
		if (states.Length == 0)
		{
			return;
		}
		if (currentState != null && currentState.name == stateName)
		{
			return;
		}

		currentState = GetStateByName(stateName);
		currentView = null;
		currentSituation = null;
		UpdateState(false, false, AnimationSituation.NONE);
		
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
	}

	/// <summary>
	/// SOW is reported as GROW while timerOn is set and as READY once it is cleared. Any
	/// plaintState not listed counts as GROW.
	/// </summary>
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

		if (currentState.plaintState == PlaintState.SOW) 
		{
			if (timerOn)
			{
				return PlaintState.GROW;
			}
			return PlaintState.READY;
		}
		
		return PlaintState.GROW;
	}

	/// <summary>
	/// Requests are rewritten before every move. An empty nextState, or one naming the state
	/// itself, ends the chain.
	/// </summary>
	public override void NextState()
	{
		if (currentState == null)
		{
			return;
		}

		execQuest(true);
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
	/// A name or situation match returns at once. Otherwise the last DEFAULT in the list wins. With
	/// no DEFAULT, RANDOM makes a weighted roll, and if the weights total 100 or less and the roll
	/// is not reached, it returns the first weighted situation. SERIESLY returns the situation
	/// after cs and wraps to the first one. Other change types return null.
	/// </summary>
	public static SituationView getSituation(EntityStateType state, string pName, AnimationSituation pSit = AnimationSituation.NONE, SituationView cs = null)
	{
		SituationView def = null;
		if (state == null)
		{
			return null;
		}
		foreach (SituationView a in state.situations)
		{
			if (a.name == pName && pName != string.Empty || a.situation == pSit && pSit != AnimationSituation.NONE)
			{
				return a;
			}
			else if (a.situation == AnimationSituation.DEFAULT)
			{
				def = a;
			}
		}
		if (def == null)
		{
			if (state.AutoChangeType == changeViewType.RANDOM)
			{
				// Each chance adds up along the list. For example, chances 30 and 50 with a roll
				// of 40 pick the second situation. Int Random.Range(0, 100) gives 0 to 99.
				int chance = UnityEngine.Random.Range(0, 100);
				int current = 0;
				SituationView last = null;
				for (int i = 0; i < state.situations.Length; i++)
				{
					SituationView a = state.situations[i];
					if (a.AutoUseChance > 0)
					{
						if (last == null)
						{
							last = a;
						}
						current += a.AutoUseChance;
						if (current > chance)
						{
							return a;
						}
					}
				}
				if (last != null)
				{
					return last;
				}
				if (def != null)
				{
					return def;
				}
				if (state.situations.Length > 0)
				{
					return state.situations[0];
				}
			}
			else if (state.AutoChangeType == changeViewType.SERIESLY)
			{
				if (cs != null)
				{
					for (int i = 0; i < state.situations.Length - 1; i++)
					{
						if (state.situations[i] == cs)
						{
							return state.situations[i + 1];
						}
					}
				}
				return state.situations[0];
			}
		}
		return def;
	}
	
	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD)
	{
		return false;
	}
	
	public override void harvest()
	{
		UpdateState(true, true, AnimationSituation.HARVEST);
		Traning.changeState(EnableAction.ENTITY_HARVEST);
	}
	
	/// <summary>
	/// Each item is rolled on its own against 0..99, so chance 100 always drops. The state advances
	/// afterwards whether anything dropped or not.
	/// </summary>
	private void Drop()
	{
		foreach (EntityDropItem item in currentState.dropItems)
		{
			if (UnityEngine.Random.Range(0, 100) < item.chance)
			{
				// The int Random.Range leaves out its upper bound, so it is maxCount + 1.
				// Experience 1..2 gives 1 or 2.
				int count = UnityEngine.Random.Range(item.minCount, item.maxCount + 1);
				dropItem(item.itemType, count, "Harvest");
			}
		}
		NextState();
		Traning.changeState(EnableAction.ENTITY_DROP, gameObject);
	}
	
	private void destroyMe()
	{
		Entities.DestroyEntity(gameObject);
		gameObject.SendMessage("Destroy", SendMessageOptions.DontRequireReceiver);
	}

	
	/// <summary>
	/// Removes the items without checking counts, then updates as a successful harvest.
	/// </summary>
	public void OnSuccess(ItemPrice[] requiredItems)
	{
		foreach (ItemPrice reqestedItem in requiredItems)
		{
			PlayerItems.RemoveItem(reqestedItem.typeName, reqestedItem.count, gameObject, "seed");
		}
		UpdateState(true, true, AnimationSituation.HARVEST);
	}
	
	/// <summary>
	/// Icons reappear only when the model goes from hidden to shown.
	/// </summary>
	public override void Show()
	{
		if (texturedObject && !texturedObject.activeSelf)
		{
			texturedObject.SetActive(true);
			switchIconsOn(3);
		}
	}
	
	public override void Hide()
	{
		if (texturedObject && texturedObject.activeSelf)
		{
			texturedObject.SetActive(false);
		}
	}

	/// <summary>
	/// Movement situations fall through and replay their first view. TODEFAULT returns to DEFAULT.
	/// RANDOM and SERIESLY choose again only once seriesTimer has passed PlayTime. Any other case
	/// with a view already set keeps it.
	/// </summary>
	private void OnAnimationComplete()
	{
		// A timed situation that has run out, or a stopped tourist, waits for the next tick.
		if (currentSituation == null)
		{
			return;
		}
		if (currentSituation.situation == AnimationSituation.MOVEBACK ||
			currentSituation.situation == AnimationSituation.MOVEFORW ||
			currentSituation.situation == AnimationSituation.MOVELEFT ||
			currentSituation.situation == AnimationSituation.MOVERIGHT)
		{
		}
		else if (currentState.AutoChangeType == changeViewType.TODEFAULT && currentSituation.situation != AnimationSituation.DEFAULT)
		{
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
		}
		else if (currentState.AutoChangeType == changeViewType.RANDOM && seriesTimer > currentSituation.PlayTime)
		{
			seriesTimer = 0;
			currentSituation = getSituation(currentState, string.Empty);
		}
		else if (currentState.AutoChangeType == changeViewType.SERIESLY && seriesTimer > currentSituation.PlayTime)
		{
			seriesTimer = 0;
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.NONE, currentSituation);
		}
		else if (currentView != null)
		{
			return;
		}
		// A state with no situation to go back to keeps its view.
		if (currentSituation == null)
		{
			return;
		}
		
		// Only the first view of a situation is played. A view with an empty name hides the model.
		currentView = currentSituation.views[0];
		if (currentView.name != string.Empty)
		{
			if (playAnimation(currentView))
			{
				Show();
			}
			else 
			{
				Hide();
			}
		}
		else 
		{
			Hide();
		}
	}

	/// <summary>
	/// A new situation is chosen when there is none, or when a different situation other than NONE
	/// is asked for. For RANDOMMOVE, if the mover refuses or is missing, the choice is made again.
	/// </summary>
	public override void ChangeViewState(AnimationSituation pSituation)
	{
		if (currentSituation == null || currentSituation.situation != pSituation && pSituation != AnimationSituation.NONE)
		{
			currentSituation = getSituation(currentState, string.Empty, pSituation);
			currentView = null;
		}
		if (currentSituation != null)
		{
			if (currentSituation.situation == AnimationSituation.RANDOMMOVE)
			{
				if (mover != null)
				{
					if (!mover.doRandMove())
					{
						currentSituation = getSituation(currentState, string.Empty, pSituation);
					}
				}
				else 
				{
					currentSituation = getSituation(currentState, string.Empty, pSituation);
				}
			}
			else if ((currentSituation.animation == AnimationType.FRAME || currentSituation.animation == AnimationType.SITUATION))
			{
				// Example: PlayTime 1.2 with 0.5 s ticks gives seriesTimer 0.5, 1.0, then 1.5. On
				// the third tick the situation is cleared, and it is picked again on a later
				// update.
				seriesTimer += curDeltaTime;
				
				if (currentSituation.PlayTime > 0 && seriesTimer > currentSituation.PlayTime)
				{
					currentView = null;
					currentSituation = null;
					seriesTimer = 0;
				}
				else if (currentView == null)
				{
					currentView = currentSituation.views[0];
					if (currentView.name != string.Empty)
					{
						if (currentView.playSound && SoundControl.instance.enableSounds)
						{
							audio.Play();
						}

						if (playAnimation(currentView))
						{
							Show();
						}
						else 
						{
							Hide();
						}
					}
					else 
					{
						Hide();
					}
				}
				
			}
		}
	}
	
	/// <summary>
	/// Returns the first drop that is not "coin" or "ruby", or an empty string when there is none.
	/// </summary>
	public string currentProduct()
	{
		if (currentState == null || currentState.dropItems == null)
		{
			return string.Empty;
		}
		foreach (EntityDropItem a in currentState.dropItems)
		{
			if (a.itemType != "coin" && a.itemType != "ruby")
			{
				return a.itemType;
			}
		}
		return string.Empty;
	}

	public override void placed()
	{
		afterPlaced();
	}

	/// <summary>
	/// Keeps the QuestTable items for this object's name that also appear in Entities.canMake(999),
	/// in QuestTable order. The list is reused, not reallocated.
	/// </summary>
	public void calcCanAsk()
	{
		if (canAsk == null)
		{
			canAsk = new List<string>();
		}
		else 
		{
			canAsk.Clear();
		}

		List<string> availableAll = Entities.canMake(999);
		List<ItemQuestType> availableItems = QuestTable.AvailItem(name);
		foreach (ItemQuestType item in availableItems)
		{
			if (availableAll.Contains(item.name))
			{
				canAsk.Add(item.name);
			}
		}
	}

	/// <summary>
	/// Clicks react only when the current state has a CLICK situation.
	/// </summary>
	public override void OnClick()
	{
		if (ContainsSituation(AnimationSituation.CLICK))
		{
			UpdateState(false, false, AnimationSituation.CLICK);
		}
	}
}
