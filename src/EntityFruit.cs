/*
 * Models a fruit that hangs on a parent tree, moves through named growth states on a clock-driven
 * timer, and swaps its visible view as a growth percentage rises. Start, or a later call, runs
 * lounch, which picks a default state and situation, attaches the fruit to its tree by ID and
 * refreshes the view. FixedUpdate polls about every half second, recomputes the percent from the
 * remaining timer, and calls TimerEnd once the timer has passed. TimerEnd either advances on its
 * own through NextState or leaves a state with drops waiting for harvest. ChangeState rolls the
 * old state's drops, then either destroys the fruit or starts the new state's timer, while
 * LoadParameters and Serialize carry ID, parent ID, state name and timer through JSON.
 */
using System;
using UnityEngine;

public class EntityFruit : EntityBase
{
	 [NonSerialized]
    public int parentID;
    [NonSerialized]
    private PercentView currentView;
    [NonSerialized]
    private float myDeltaTime;
    /// <summary>
    /// Percent at which the next view of a PERCENT or STATIC situation takes over. TimerEnd sets it
    /// to -1 so the next view check always passes.
    /// </summary>
    private float nextPercent;
	
	public EntityFruit()
	{
	}
	
	public override void AfterWake()
	{
		WhoAmI = EntityTypes.FRUIT;
	}
	
	/// <summary>
	/// The handler is subscribed before lounch, so the completion of the first view's animation is
	/// caught. If no profile is loaded yet, lounch is left to another caller.
	/// </summary>
	private void Start()
	{
		if (player != null)
		{
			player.AnimationComplete += OnAnimationComplete;
		}
		else
		{
			UnityEngine.Debug.LogError(name + " doesnt have player!");
		}
		if (Profile.Loaded)
		{
			lounch();
		}
	}
	
	 public override bool canAffect(AnimationSituation pAction)
    {
        if (pAction == AnimationSituation.SPEEDUP)
        {
            return ActionState() == PlaintState.GROW;
        }
        return false;
    }

    public override void Affect(AnimationSituation pAction)
    {
        if (pAction == AnimationSituation.SPEEDUP && ActionState() == PlaintState.GROW)
        {
            // Moves the end of the running timer to five clock units from now; FixedUpdate then
            // calls TimerEnd once Clocks.time passes it.
            currentTimer = Clocks.time + 5L;
        }
    }
	
	/// <summary>
	/// Runs once unless forcibly is true. A state with an empty name counts as unset and is
	/// replaced by the default state.
	/// </summary>
	public override void lounch(bool forcibly = false)
	{
		if (lounched && !forcibly)
		{
			return;
		}
		lounched = true;
		if (currentState == null || currentState.name == string.Empty)
		{
			currentState = GetStateByName(defaultState);
			currentSituation = null;
		}
		if (currentState != null && currentSituation == null)
		{
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT, null);
		}
		// A timer below 1 (0 or -1) means no timer is running, so TimerEnd settles the state at
		// once.
		if (currentTimer < 1L)
		{
			TimerEnd();
		}
		AttachToParent();
		OnStateUpdate(AnimationSituation.NONE);
	}
	
	/// <summary>
	/// Clearing lounched makes FixedUpdate idle. Clearing the state lets LoadParameters rebuild it
	/// from data.
	/// </summary>
	public override void stop()
	{
		lounched = false;
		currentState = null;
		currentSituation = null;
	}
	
	public override void AttachToParent()
	{
		// Acts only when the parent ID is known and no parent is attached yet. If the tree is not
		// found, the fruit stays unattached and a later call can try again.
		if (parentID != 0 && myBuildingObject == null)
		{
			EntityTree entityByID = PlayerEntities.GetEntityByID<EntityTree>(parentID);
			if (entityByID != null)
			{
				myBuildingObject = entityByID;
				myTrans.parent = myBuildingObject.transform;
				entityByID.added(this);
			}
		}
	}
	
	public int ParentID()
	{
		if (parentID != 0)
		{
			return parentID;
		}
		// Falls back to the attached object's ID and caches it. The result is 0 when neither
		// source has one.
		if (myBuildingObject && myBuildingObject != null && myBuildingObject.ID != 0)
		{
			parentID = myBuildingObject.ID;
			return parentID;
		}
		return 0;
	}
	
	public override void LoadParameters(JSONObject data)
	{
		// Keys read are ID, p_id (parent), s (state name) and t (timer). A missing p_id resets the
		// parent to 0. A missing s leaves the state null after stop, so OnStateUpdate does
		// nothing.
		stop();
		if (data.HasField("ID"))
		{
			ID = (int)data.GetField("ID", null).n;
		}
		if (data.HasField("p_id"))
		{
			parentID = (int)data.GetField("p_id", null).n;
		}
		else
		{
			parentID = 0;
		}
		AttachToParent();
		if (data.HasField("s"))
		{
			currentState = GetStateByName(data.GetField("s", null).str);
			currentSituation = null;
		}
		if (data.HasField("t") && data.GetField("t", null).str != string.Empty)
		{
			// long.Parse throws on text that is not a number. The "-5" that Serialize writes loads
			// as -5, which lounch treats as no running timer.
			currentTimer = long.Parse(data.GetField("t", null).str);
		}
		OnStateUpdate(AnimationSituation.NONE);
	}
	
	public override JSONObject Serialize()
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("p_id", ParentID());
		jSONObject.AddField("asset", gameObject.name);
		jSONObject.AddField("ID", ID);
		if (currentState != null)
		{
			jSONObject.AddField("s", currentState.name);
		}
		// A timer of 0 is written as "-5", so a reload does not see a zero timer.
		if (currentTimer == 0L)
		{
			jSONObject.AddField("t", "-5");
		}
		else
		{
			jSONObject.AddField("t", currentTimer.ToString());
		}
		return jSONObject;
	}
	
	private void FixedUpdate()
	{
		if (!lounched)
		{
			return;
		}
		myDeltaTime += Time.fixedDeltaTime;
		if (myDeltaTime < 0.5f)
		{
			return;
		}
		myDeltaTime = 0f;
		if (currentTimer > 0L)
		{
			if (currentTimer < Clocks.time)
			{
				TimerEnd();
			}
			else
			{
				// Example: with a state timer of 100 and 25 left, percent = (1 - 25/100) * 100 =
				// 75. The result is capped at 100.
				float num = currentTimer - Clocks.time;
				if (currentState == null)
				{
					percent = 0f;
				}
				else
				{
					percent = (1f - num / currentState.timer) * 100f;
				}
				if (percent > 100f)
				{
					percent = 100f;
				}
				// The view is refreshed only when percent reaches the next view's threshold.
				if (percent >= nextPercent)
				{
					ChangeViewState(AnimationSituation.NONE);
				}
			}
		}
	}
	
	/// <summary>
	/// Forwards to the player. Without a player it reads false and writes are ignored.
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
		}
	}
	
	public void TimerEnd()
	{
		Traning.changeState(EnableAction.ENTITY_TIMER_END, gameObject);
		// -1 marks the timer as finished. Percent 100 and nextPercent -1 make the next view check
		// choose the final view.
		currentTimer = -1L;
		nextPercent = -1f;
		percent = 100f;
		// A state with no drops advances on its own, but only when its next state needs no items.
		// A state with drops stays and waits for harvest, so only its view is refreshed.
		if (currentState == null || currentState.dropItems == null || currentState.dropItems.Length < 1)
		{
			if (currentState != null && currentState.nextState != null && currentState.nextState != string.Empty)
			{
				EntityStateType stateByName = GetStateByName(currentState.nextState);
				if (stateByName.requiredItems == null || stateByName.requiredItems.Length < 1)
				{
					NextState();
				}
			}
		}
		else
		{
			OnStateUpdate(AnimationSituation.NONE);
		}
	}
	
	public void OnStateUpdate(AnimationSituation pSituation)
	{
		if (currentState == null)
		{
			return;
		}
		Show();
		ChangeViewState(pSituation);
		if (gameObject != null && Control.instance != null)
		{
			Control.instance.updateState(this);
		}
		// The flag is set by boost when no similar entity is found, and it is used up once. The
		// menu opens on this fruit if the new state has drops; otherwise Control, which boost
		// disabled, is enabled again.
		if (openMenuOnStateChange)
		{
			openMenuOnStateChange = false;
			if (currentState.dropItems != null && currentState.dropItems.Length > 0)
			{
				Control.instance.ChangeCurrentTarget(gameObject);
				Control.instance.doShowMenu();
			}
			else
			{
				Control.Enable();
			}
		}
	}
	
	/// <summary>
	/// Checks every required item before removing any, so a partial payment cannot happen. It
	/// returns the required list when something is short and removes nothing. It returns null when
	/// the price was paid or nothing was required.
	/// </summary>
	private ItemPrice[] getPrice(string pName)
	{
		EntityStateType stateByName = GetStateByName(pName);
		if (stateByName.requiredItems.Length > 0)
		{
			ItemPrice[] requiredItems = stateByName.requiredItems;
			for (int i = 0; i < requiredItems.Length; i++)
			{
				ItemPrice itemPrice = requiredItems[i];
				if (PlayerItems.itemCount(itemPrice.typeName) < itemPrice.count)
				{
					return stateByName.requiredItems;
				}
			}
			ItemPrice[] requiredItems2 = stateByName.requiredItems;
			foreach (ItemPrice itemPrice2 in requiredItems2)
			{
				PlayerItems.RemoveItem(itemPrice2.typeName, itemPrice2.count, gameObject, "seed");
			}
		}
		return null;
	}
	
	public override bool setJob(string pName)
	{
		return false;
	}
	
	/// <summary>
	/// The price is free when no timer runs, when the remaining time is under Game.freeSpeedUpTime,
	/// or when training has not enabled boost cost. Example: 5000 remaining gives (int)(5000/1800 +
	/// 1) = 3 rubies.
	/// </summary>
	public override int boostPrice()
	{
		if (currentTimer < 1L)
		{
			return 0;
		}
		float num = currentTimer - Clocks.time;
		if (num < Game.freeSpeedUpTime)
		{
			return 0;
		}
		if (Traning.isEnabled(EnableAction.COST_BOOST_PRICE, string.Empty))
		{
			return (int)(num / 1800f + 1f);
		}
		return 0;
	}
	
	public override void boost()
	{
		int num = PlayerItems.itemCount("ruby");
		int num2 = boostPrice();
		string text = currentProduct();
		if (num >= num2)
		{
			// Analytics calls are wrapped so that a logging failure cannot stop the speed-up
			// itself.
			try
			{
				if (currentState != null && currentState.plaintState == PlaintState.BROKEN && text == string.Empty)
				{
					NerdFlurry.log("Monetization - Speed-up Construction", NerdFlurry.str("Building ID", name) + NerdFlurry.num("Rubies", num2) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
				}
				else if (text != string.Empty)
				{
					NerdFlurry.log("Monetization - Speed-up Production", NerdFlurry.str("Resource ID", text) + NerdFlurry.num("Rubies", num2) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
					NerdFlurry.log("Monetization - Speed-up Production - " + text, NerdFlurry.str("Resource ID", text) + NerdFlurry.num("Rubies", num2) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
				}
			}
			catch
			{
				UnityEngine.Debug.LogError("Error log when boost");
			}
			PlayerItems.RemoveItem("ruby", num2, gameObject, "boost");
			EntityBase entityBase = EntityBase.findNearSimilar(this, true);
			if (entityBase != null)
			{
				StartCoroutine(Control.instance.delayChangeTarget(entityBase.gameObject));
			}
			else
			{
				openMenuOnStateChange = true;
				Control.Disable();
			}
			// Setting the timer to now lets FixedUpdate call TimerEnd as soon as the clock moves
			// past it.
			currentTimer = Clocks.time;
			StoryList.speedUp(text);
		}
		else
		{
			// Shows the shortfall, which is the price minus the rubies held.
			StartCoroutine(GUID.instance.notEnoughtDelay("ruby", num2 - num, "Speed-up"));
		}
		Traning.changeState(EnableAction.ENTITY_BOOST, null);
	}
	
	public override void ChangeState(string stateName)
	{
		if (states.Length == 0)
		{
			return;
		}
		// Drops are rolled for the old state before the switch, so harvesting yields the finishing
		// stage's items.
		Drop();
		currentState = GetStateByName(stateName);
		// A HARVEST state removes the fruit and skips the timer and view updates.
		if (currentState.plaintState == PlaintState.HARVEST)
		{
			destroyMe();
			return;
		}
		if (currentState.timer > 0)
		{
			currentTimer = Clocks.time + currentState.timer;
		}
		else
		{
			// A state timer of 0 gives -1, so no timer runs in the new state.
			currentTimer = -1L;
		}
		percent = 0f;
		currentView = null;
		currentSituation = null;
		// The view is refreshed once the new timer is set, so it shows the new stage's first view.
		OnStateUpdate(AnimationSituation.NONE);
		if (Profile.Loaded && GUID.instance != null && Traning.isEnabled(EnableAction.QUEST_CHECK, string.Empty))
		{
			GUID.instance.facedQList.checkAll();
		}
	}

	public override PlaintState ActionState()
	{
		// SOW counts as growing only while its timer is above 1 and as ready otherwise. Any
		// plaintState not named here is reported as GROW.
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
			if (currentTimer > 1L)
			{
				return PlaintState.GROW;
			}
			return PlaintState.READY;
		}
		return PlaintState.GROW;
	}

	public override void NextState()
	{
		if (currentState == null)
		{
			return;
		}
		// An empty or self-referencing nextState leaves the state unchanged.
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
	/// The first situation that matches pName (when not empty) or pSit (when not NONE) is returned.
	/// Otherwise the last DEFAULT situation is returned. AutoChangeType is consulted only when the
	/// state has no DEFAULT situation.
	/// </summary>
	public static SituationView getSituation(EntityStateType state, string pName, AnimationSituation pSit = AnimationSituation.NONE, SituationView cs = null)
	{
		SituationView situationView = null;
		if (state == null)
		{
			return null;
		}
		foreach (SituationView situationView2 in state.situations)
		{
			if (situationView2.name == pName && pName != string.Empty || situationView2.situation == pSit && pSit != AnimationSituation.NONE)
			{
				return situationView2;
			}
			if (situationView2.situation == AnimationSituation.DEFAULT)
			{
				situationView = situationView2;
			}
		}
		if (situationView == null)
		{
			if (state.AutoChangeType == changeViewType.RANDOM)
			{
				// Weighted pick: AutoUseChance values add up until they pass a roll of 0 to 99.
				// Example: with weights 50 and 50 and a roll of 60, the second view is chosen.
				int num = UnityEngine.Random.Range(0, 100);
				int num2 = 0;
				SituationView situationView3 = null;
				for (int j = 0; j < state.situations.Length; j++)
				{
					SituationView situationView4 = state.situations[j];
					if (situationView4.AutoUseChance > 0)
					{
						if (situationView3 == null)
						{
							situationView3 = situationView4;
						}
						num2 += situationView4.AutoUseChance;
						if (num2 > num)
						{
							return situationView4;
						}
					}
				}
				// If the weights never pass the roll, the first weighted view is used. Example:
				// weights 30 and 20 with a roll of 70 reach only 50.
				if (situationView3 != null)
				{
					return situationView3;
				}
				if (situationView != null)
				{
					return situationView;
				}
				if (state.situations.Length > 0)
				{
					return state.situations[0];
				}
			}
			else if (state.AutoChangeType == changeViewType.SERIESLY)
			{
				// Returns the situation after cs and wraps to the first one when cs is last or not
				// found.
				if (cs != null)
				{
					for (int k = 0; k < state.situations.Length - 1; k++)
					{
						if (state.situations[k] == cs)
						{
							return state.situations[k + 1];
						}
					}
				}
				return state.situations[0];
			}
		}
		return situationView;
	}

	/// <summary>
	/// TABLE drops and running timers are never ready. When storage has room, the next state's
	/// price is checked through getPrice, which removes the items if they are affordable. When
	/// items are short or storage is full, the matching dialog is shown.
	/// </summary>
	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD)
	{
		if (dropType == DropType.TABLE)
		{
			return false;
		}
		if (currentTimer > 0L)
		{
			return false;
		}
		if (currentTimer < 1L && currentState.dropItems.Length > 0)
		{
			if (EntityStorage.instance.canAccommodate(currentState.dropItems))
			{
				if (getPrice(currentState.nextState) == null)
				{
					return true;
				}
				GUID.instance.notEnought(GetStateByName(currentState.nextState).requiredItems, this, currentState.nextState);
				return false;
			}
			GUID.instance.ShowStoreInc();
			return false;
		}
		return false;
	}
	
	public override void harvest()
	{
		// Harvest goes through NextState, so ChangeState rolls the drops and a HARVEST next state
		// destroys the fruit.
		NextState();
		Traning.changeState(EnableAction.ENTITY_HARVEST, null);
	}
	
	private void Drop()
	{
		if (currentState != null && currentState.dropItems != null && currentState.dropItems.Length > 0)
		{
			Traning.changeState(EnableAction.ENTITY_DROP, gameObject);
			EntityDropItem[] dropItems = currentState.dropItems;
			foreach (EntityDropItem entityDropItem in dropItems)
			{
				// Each drop is rolled on its own. A chance of 30 passes for rolls 0 to 29, which
				// is 30 percent.
				if (UnityEngine.Random.Range(0, 100) < entityDropItem.chance)
				{
					// Random.Range with int arguments excludes the upper bound, so it is maxCount + 1.
					int pCount = UnityEngine.Random.Range(entityDropItem.minCount, entityDropItem.maxCount + 1);
					dropItem(entityDropItem.itemType, pCount, "Harvest");
				}
			}
		}
	}
	
	private void destroyMe()
	{
		// The tree is told about the harvest before the game object is destroyed.
		if (myBuildingObject != null)
		{
			EntityTree entityTree = myBuildingObject.gameObject.GetComponent<EntityTree>();
			if (entityTree != null)
			{
				entityTree.harvestFruit(this);
			}
			else
			{
				UnityEngine.Debug.LogError("EntityTree not found!");
			}
		}
		Entities.DestroyEntity(gameObject);
	}
	
	public override void Show()
	{
		if (texturedObject && !texturedObject.activeSelf)
		{
			texturedObject.SetActive(true);
		}
	}
	
	public override void Hide()
	{
		if (texturedObject && texturedObject.activeSelf)
		{
			texturedObject.SetActive(false);
		}
	}
	
	private void OnAnimationComplete()
	{
		// TODEFAULT returns to the default situation after any other one finishes. For other
		// types, this only fills in a view when none is set.
		if (currentState.AutoChangeType == changeViewType.TODEFAULT && currentSituation.situation != AnimationSituation.DEFAULT)
		{
			currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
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
	
	public override void ChangeViewState(AnimationSituation pSituation)
	{
		// A situation is chosen again when none is set or a different one other than NONE is asked
		// for. NONE keeps the current situation.
		if (currentSituation == null || currentSituation.situation != pSituation && pSituation != AnimationSituation.NONE)
		{
			currentSituation = getSituation(currentState, string.Empty, pSituation);
			currentView = null;
		}
		if (currentSituation != null)
		{
			if (currentSituation.animation == AnimationType.PERCENT || currentSituation.animation == AnimationType.STATIC)
			{
				if (percent >= nextPercent || currentTimer < 1L)
				{
					int num = currentSituation.views.Length;
					// Keeps the last view whose threshold is at or below percent; the first view
					// is always taken. Example: thresholds 0, 50 and 100 at percent 60 choose the
					// second view, and nextPercent becomes 100.
					for (int i = 0; i < num; i++)
					{
						if (percent < currentSituation.views[i].percent && currentView != null)
						{
							break;
						}
						currentView = currentSituation.views[i];
						if (i < num - 1)
						{
							nextPercent = currentSituation.views[i + 1].percent;
						}
						else
						{
							nextPercent = 100f;
						}
					}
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
					return;
				}
			}
			// FRAME and SITUATION play only their first view, once, until currentView is cleared.
			if ((currentSituation.animation == AnimationType.FRAME || currentSituation.animation == AnimationType.SITUATION) && currentView == null)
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
	
	/// <summary>
	/// Returns the first drop type other than coin or ruby, or an empty string. Boost uses it to
	/// pick its log entry and to report to StoryList.
	/// </summary>
	public string currentProduct()
	{
		if (currentState == null || currentState.dropItems == null)
		{
			return string.Empty;
		}
		EntityDropItem[] dropItems = currentState.dropItems;
		foreach (EntityDropItem entityDropItem in dropItems)
		{
			if (entityDropItem.itemType != "coin" && entityDropItem.itemType != "ruby")
			{
				return entityDropItem.itemType;
			}
		}
		return string.Empty;
	}
	
	public override void placed()
	{
		afterPlaced();
	}
	
	public override void OnClick()
	{
	}
}
