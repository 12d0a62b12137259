/*
 * Runs a shop building as a timed state machine. LoadParameters restores the ID, active quest,
 * worker slots, state and timer from JSON, then calls lounch. Serialize writes the same keys back.
 * Update runs about every half second: it shows or hides a coin mark according to the state's
 * plaintState, and it advances to the next state once currentTimer passes Clocks.time, updating
 * percent as progress. ChangeState resets the timer and view, then calls UpdateState, which starts
 * the countdown, and OnStateUpdate, which picks an animation through getSituation. OnClick routes
 * taps by state to repair, harvest through the shared car, a timer bar or the town shop.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityShop : EntityBase
{

  

    public int workNum = 3;
    /// <summary>
    /// There are three worker slots, and an empty string means the slot is free. Serialize and
    /// LoadParameters both key each slot as "Worker" plus its index.
    /// </summary>
    public string[] workerIDs = new string[] { string.Empty, string.Empty, string.Empty };
    /// <summary>
    /// This is the Time.time at which the coin mark animation next replays, always a multiple of 4.
    /// A value of -1 means the mark cycle is not running.
    /// </summary>
    private int timer = -1;

    [System.NonSerialized]
    private PercentView currentView;

    /// <summary>
    /// Accumulates frame time so that Update's body runs roughly every 0.5 seconds instead of every
    /// frame.
    /// </summary>
    private float myDeltaTime;

	public SpriteSheetMovieClipBehaviour coinMark;
    public string[] myGoods;
    public override void AfterWake()
    {
    }


    public override bool canAffect(AnimationSituation pAction)
    {
        return false;
    }


    public override void Affect(AnimationSituation pAction)
    {
    }


    /// <summary>
    /// With forcibly set, this runs again even when already launched. A missing or unnamed state
    /// starts from defaultState, which resets the timer. A restored state keeps its timer and only
    /// refreshes its view.
    /// </summary>
    public override void lounch(bool forcibly = false)
    {
        if (lounched && !forcibly)
            return;

        lounched = true;

        if (currentState == null || currentState.name == string.Empty)
            ChangeState(defaultState);
        else
            OnStateUpdate(AnimationSituation.DEFAULT);
    }

    public override void stop()
    {
        lounched = false;
        // Clearing the state makes the next lounch go through ChangeState(defaultState), unless
        // LoadParameters restores a state first.
        currentState = null;
        currentSituation = null;
    }


    public override void AttachToParent()
    {
    }


    public override void LoadParameters(JSONObject data)
    {
        // stop clears lounched, so the lounch call at the end of this method is not skipped.
        stop();
        lastSet.Clear();
        if (data.HasField("ID"))
            ID = (int)data["ID"].n;

        if (coinMark != null && coinMark.gameObject.activeSelf)
            coinMark.gameObject.SetActive(false);

        if (data.HasField("activeQuest"))
        {
            // The quest is stored as a printed JSON string inside the object, matching Serialize,
            // so it is parsed a second time here.
            var qtype = new JSONObject(data["activeQuest"].str);
            CurrentQuest = new QuestType(qtype);
            foreach (var item in CurrentQuest.requiredItems)
            {
                lastSet.Add(new ItemPrice(item.itemName, item.count));
            }
        }
        else
            CurrentQuest = null;


        if (data.HasField("shopWorkers"))
        {
            var qtype = new JSONObject(data["shopWorkers"].str);
            for (int i = 0; i < workerIDs.Length; i++)
            {
                if (qtype.HasField("Worker" + i))
                {
                    workerIDs[i] = qtype["Worker" + i].str;
                    // A known worker has its friend's works count raised. An ID missing from
                    // Friends.instance.friends is cleared to empty. Slots without a key keep their
                    // previous value.
                    if (workerIDs[i] != string.Empty)
                        if (Friends.instance.friends.ContainsKey(workerIDs[i]))
                            Friends.instance.friends[workerIDs[i]].works++;
                        else
                            workerIDs[i] = string.Empty;
                }
            }
        }
        else
        {
            for (int i = 0; i < workerIDs.Length; i++)
            {
                workerIDs[i] = string.Empty;
            }
        }


        if (data.HasField("state"))
        {
            // The state is assigned directly rather than through ChangeState, so the saved timer
            // is not reset to 0. Nulling the situation makes ChangeViewState choose one again.
            currentState = GetStateByName(data["state"].str);
            currentSituation = null;
            if (data.HasField("stateVals"))
            {
                currentState.unserialize(data["stateVals"]);
            }

        }
        // The timer is stored as a string. A saved 0 comes back as -5, which is neither 0 nor -1.
        // UpdateState then neither restarts nor advances it, and Update shows percent as 100.
        if (data.HasField("timer") && data["timer"].str != string.Empty)
            currentTimer = long.Parse(data["timer"].str);

        lounch();
    }

    public override JSONObject Serialize()
    {
        JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);


        obj.AddField("asset", gameObject.name);
        obj.AddField("ID", ID);
        var woper = new JSONObject(JSONObject.Type.OBJECT);
        for (int i = 0; i < workerIDs.Length; i++)
        {
            woper.AddField("Worker" + i, workerIDs[i]);
        }
        // The worker object is nested as a printed string, and LoadParameters parses it again.
        obj.AddField("shopWorkers", woper.print());

        if (CurrentQuest != null)
        {
            obj.AddField("activeQuest", CurrentQuest.serialize(false).print());
        }

        if (currentState != null)
        {
            obj.AddField("state", currentState.name);
            obj.AddField("stateVals", currentState.serialize());

        }

        // A timer of 0 exists only between ChangeState and UpdateState starting the countdown. It
        // is written as "-5".
        if (currentTimer == 0)
            obj.AddField("timer", "-5");
        else
            obj.AddField("timer", currentTimer.ToString());
        return obj;

    }

    /// <summary>
    /// вычисляет состояния автомата в зависимости от таймера
    /// </summary>
    void Update()
    {

		// Nothing runs until lounch sets the flag, and stop clears it again.
		if (!lounched)
			return;


        myDeltaTime += Time.deltaTime;
        if (myDeltaTime < 0.5f)
            return;

        myDeltaTime = 0.0f;

		// If the coin mark was hidden elsewhere, for example by LoadParameters or after harvest
		// passes it to the car, the cycle is reset. The state checks below can then show the mark
		// again.
		if (timer > 0 && !coinMark.gameObject.activeSelf)
			timer = -1;
		else if (timer > 0 && Time.time > timer)
		{
			// Rounds up to the next multiple of 4 seconds. At Time.time 9.3 this gives ((int)2.325
			// + 1) * 4 = 12, so every shop's mark replays on the same beat.
			timer = ((int)(Time.time/4.0f)+1)*4;
			coinMark.spriteSheet.playAnim(0);
		}
		else
		{

            if (timer > 0 && (currentState.plaintState == PlaintState.GROW || currentState.plaintState == PlaintState.BROKEN)) {
				timer = -1;
				coinMark.gameObject.SetActive(false);
			}
			
			// READY shows the "tableReady" symbol and EMPTY shows "tableSleep". In both cases the
			// mark is activated and Awake is run again after symbolName is set.
			if (timer < 0  && currentState.plaintState == PlaintState.READY) {
				timer = ((int)(Time.time/4.0f)+1)*4;
				coinMark.symbolName ="tableReady";
				coinMark.gameObject.SetActive (true);
				coinMark.Awake ();
			}
			else if (timer < 0  && currentState.plaintState == PlaintState.EMPTY)
			{
				timer = ((int)(Time.time/4.0f)+1)*4;
				coinMark.symbolName = "tableSleep";
				coinMark.gameObject.SetActive (true);
				coinMark.Awake ();
			}
		}

        // When the countdown expires, Traning is notified and the state advances. Setting -1
        // beforehand marks the countdown as finished for UpdateState.
        if (currentTimer < Clocks.time && currentTimer > 0)
        {
			Traning.changeState(EnableAction.ENTITY_TIMER_END, gameObject);
            currentTimer = -1;
            NextState();
        } 
        else if (currentTimer > 0)
        {
            float deltaTimer = currentTimer - Clocks.time;
            // More than a day left (86,400 s) is treated as stale, and the countdown restarts at
            // the state's full duration from now.
            if (deltaTimer > 24 * 60 * 60)//1 день
            {
                currentTimer = currentState.timer + Clocks.time;
            }

            if (currentState == null)
                percent = 0;
            else
                percent = (1.0f - deltaTimer / (currentState.timer)) * 100.0f;

            if (percent > 100)
                percent = 100;
        }
        else
        {
            // Without a running countdown (0, -1 or -5), progress is shown as complete.
            percent = 100;
        }
    }

    public override bool revert
    {
        get;
        set;
    }

    public void UpdateState(bool action, bool success, AnimationSituation pSituation)
    {
        if (states.Length == 0)
        {
            return;
        }

        // A timer of 0 means the state was just entered. A state with a 300 s duration entered at
        // Clocks.time 1000 ends at 1300. A state without a duration gets -1 and waits for a
        // successful action.
        if (currentTimer == 0)
        {
            if (currentState.timer > 0)
                currentTimer = Clocks.time + currentState.timer;
            else
            {
                currentTimer = -1;
            }
        }


        // ChangeState passes success false, so a no-duration state only advances through a call
        // such as OnSuccess, which passes true.
        if (currentTimer == -1 && success)
        {

            NextState();
        }
        OnStateUpdate(pSituation);
    }

    //выставление параметров для ячейки
    public void OnStateUpdate(AnimationSituation pSituation)
    {
        if (currentState == null)
            return;



        Show();
        ChangeViewState(pSituation);

        // Passes this entity to Control after the view has been refreshed.
        if (gameObject != null && Control.instance != null)
            Control.instance.updateState(this);
    }



    private ItemPrice[] getPrice(string pName)
    {
        var st = GetStateByName(pName);
        if (st.requiredItems.Length > 0)
        {
            foreach (var item in st.requiredItems)
            {
                if (PlayerItems.itemCount(item.typeName) < item.count)
                {
                    return st.requiredItems;
                }
            }

            foreach (var item in st.requiredItems)
            {
                PlayerItems.RemoveItem(item.typeName, item.count, this.gameObject, "seed");
            }
        }
        return null;
    }

    public override bool setJob(string pName)
    {
        return false;
    }

    /// <summary>
    /// A value below 1 means no countdown is running, so the boost costs nothing.
    /// </summary>
    public override int boostPrice()
    {
        if (currentTimer < 1)
            return 0;

        float timeLeft = currentTimer - Clocks.time;

        if (timeLeft < Game.freeSpeedUpTime)
            return 0;

        if (Traning.isEnabled(EnableAction.COST_BOOST_PRICE))
        {
            // Costs one ruby per half hour plus one, truncated. With 2700 s left the cost is
            // (int)(2700/1800 + 1) = 2. It is free when Traning has not enabled COST_BOOST_PRICE.
            return (int)((timeLeft / (3600.0f / 2.0f)) + 1);
        }
        else
            return 0;
    }

    public override void boost()
    {
        int curRuby = PlayerItems.itemCount("ruby");
        int boostprice = boostPrice();
        var prodName = currentProduct();
        if (curRuby >= boostprice)
        {
            // Logging is wrapped so that an exception while building the events only writes an
            // error and does not stop the purchase below.
            try
            {
                if (currentState != null && currentState.plaintState == PlaintState.BROKEN && prodName == string.Empty)
                {
                    NerdFlurry.log("Monetization - Speed-up Construction", NerdFlurry.str("Building ID", name) + NerdFlurry.num("Rubies", boostprice) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
                }
                else if (prodName != string.Empty)
                {
                    NerdFlurry.log("Monetization - Speed-up Production", NerdFlurry.str("Resource ID", prodName) + NerdFlurry.num("Rubies", boostprice) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
                    NerdFlurry.log("Monetization - Speed-up Production - " + prodName, NerdFlurry.str("Resource ID", prodName) + NerdFlurry.num("Rubies", boostprice) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime());
                }
            }
            catch
            {
                Debug.LogError("Error log when boost");
            }

            PlayerItems.RemoveItem("ruby", boostprice, gameObject, "boost");
            Control.Enable();
            // The timer is set one second ahead rather than finished directly, so Update ends it
            // through its normal expiry path on a later tick.
            currentTimer = Clocks.time + 1;
            StoryList.speedUp(prodName);
			Sections.changed = true;
        }
        else
        {
            StartCoroutine(GUID.instance.notEnoughtDelay("ruby", boostprice - curRuby, "Speed-up"));
        }

        // Traning is notified whether or not the player could pay.
        Traning.changeState(EnableAction.ENTITY_BOOST, null);
    }

    public override void ChangeState(string stateName)
    {
        if (states.Length == 0)
        {
            return;
        }

        currentState = GetStateByName(stateName);

        // A zero timer tells UpdateState to start the new state's countdown. Clearing the view and
        // situation makes ChangeViewState choose afresh.
        currentTimer = 0;
        percent = 0;

        currentView = null;
        currentSituation = null;
        UpdateState(false, false, AnimationSituation.NONE);
        // Quests are rechecked only after the profile has loaded and when Traning enables
        // QUEST_CHECK.
        if (Profile.Loaded && GUID.instance != null)
        {
            
			if (Traning.isEnabled(EnableAction.QUEST_CHECK)) {
				Sections.changed = true;
				GUID.instance.facedQList.checkAll ();
			}
        }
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

        // SOW counts as GROW while its countdown runs and as READY after it. Every other
        // plaintState, such as GROW or BROKEN, falls through to GROW.
        if (currentState.plaintState == PlaintState.SOW)
        {
			if( currentTimer > 0 )
            	return PlaintState.GROW;
			
			return PlaintState.READY;
        }

        return PlaintState.GROW;
    }

    public override void NextState()
    {
        if (currentState == null)
            return;

        if (currentState.nextState != string.Empty)
        {
			// A state whose next state is itself stays put instead of being re-entered, which
			// would reset its timer and view.
			if (currentState.nextState == currentState.name)
				return;
            ChangeState(currentState.nextState);
        }
    }

	/// <summary>
	/// Returns the first situation matching a non-empty name or a non-NONE situation. Otherwise it
	/// keeps the last DEFAULT situation seen. Only when a state has no DEFAULT does AutoChangeType
	/// decide between a weighted random pick and a series step. Any other type yields null.
	/// </summary>
	public static SituationView getSituation( EntityStateType state, string pName, AnimationSituation pSit = AnimationSituation.NONE, SituationView cs = null )
	{
		SituationView s = null;
		if (state == null)
			return null;

		foreach (var item in state.situations)
		{
			if ((item.name == pName && pName != string.Empty )|| (item.situation == pSit && pSit != AnimationSituation.NONE))
				return item;


			if ( item.situation == AnimationSituation.DEFAULT )
				s = item;
		}

		if ( s == null )
		{
			if (state.AutoChangeType == changeViewType.RANDOM)
			{
				// rn is between 0 and 99. Chances are summed in order, and the first situation
				// whose running sum passes rn is chosen. If the chances sum to less than 100, a
				// roll past the sum falls back to the first chanced item.
				int rn = Random.Range(0, 100);
				int cv = 0;
				SituationView last = null;
				for (int i = 0; i < state.situations.Length; i++)
				{
					var item = state.situations[i];
					if (item.AutoUseChance > 0)
					{
						if (last == null)
							last = item;
						cv += item.AutoUseChance;
						if (cv > rn)
						{
							return item;
						}
					}
				}

				if (last != null)
					return last;
				
				if (s != null)
					return s;

				if (state.situations.Length > 0)
					return state.situations[0];
			}
			else if (state.AutoChangeType == changeViewType.SERIESLY)
			{
				if( cs != null )
				{
					for (int i = 0; i < state.situations.Length-1; i++)
					{
						if( state.situations[i] == cs )
							return state.situations[i+1];
					}
				}
				// In series mode this returns the situation after cs. It wraps to the first one
				// when cs is last, absent or null.
				return state.situations[0];
			}
		}


		return s;
	}


    public override bool IsReadyForDrop( DropType dropType = DropType.FIELD )
    {
        return false;
    }


	public override void harvest ()
	{
		// Harvesting needs an active quest.
		if (CurrentQuest == null)
			return;

		if(GUID.instance.Car.carState == carsState.wait)
		{
			var th = GUID.instance.Car;
			// The waiting car takes the quest and the coin mark object with a SHOP_MONEY
			// destination, and the shop moves to its "sleep" state.
			th.setQuest(CurrentQuest, carDestEnum.SHOP_MONEY);
			th.coinMark = coinMark.gameObject;
			ChangeState("sleep");
			Sections.changed = true;
		}
		else
		{
			// While the car is busy, the town shop window closes and the camera follows the car.
			TownShop.instance.visible = false;
			IsoCameraMove.SetTarget (GUID.instance.Car.gameObject, false);
		}
	}


    /// <summary>
    /// Rebuilt in LoadParameters as name and count pairs from the active quest's required items.
    /// </summary>
    public List<ItemPrice> lastSet;

    public QuestType CurrentQuest;

    public void OnSuccess(ItemPrice[] requiredItems)
    {
        foreach (var price in requiredItems)
        {
            PlayerItems.RemoveItem(price.typeName, price.count, this.gameObject, "seed");
        }
        // Success advances only a no-duration state whose timer is -1. The view always switches to
        // the HARVEST situation.
        UpdateState(true, true, AnimationSituation.HARVEST);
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

    void OnAnimationComplete()
    {
        // Under TODEFAULT, a finished non-default situation switches back to DEFAULT. Otherwise a
        // new view is chosen only when currentView was cleared.
        if (currentState.AutoChangeType == changeViewType.TODEFAULT && currentSituation.situation != AnimationSituation.DEFAULT)
        {
            currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT); ;
        }
        else
        {
            if (currentView != null)
                return;
        }


        // Only the first view of a situation is played. A view with no name, or one that
        // playAnimation rejects, hides the object.
        currentView = currentSituation.views[0];
        if (currentView.name != string.Empty)
        {
            if (playAnimation(currentView))
                Show();
            else
                Hide();

        }
        else
        {
            Hide();
        }
    }

    public override void ChangeViewState(AnimationSituation pSituation)
    {

        // A new situation is chosen when none is set or a different non-NONE one is asked for.
        // NONE keeps the current situation.
        if (currentSituation == null || ( currentSituation.situation != pSituation && pSituation != AnimationSituation.NONE ) )
        {
            currentSituation = getSituation(currentState, string.Empty, pSituation);
            currentView = null;
        }

        if (currentSituation != null )
        {
            currentView = currentSituation.views[0];
            if (currentView.name != string.Empty)
            {
                // Sound plays only when both the view's playSound flag and the global sound
                // setting are on.
                if (currentView.playSound && SoundControl.instance.enableSounds)
                {
                    audio.Play();
                }

                if (playAnimation(currentView))
                    Show();
                else
                    Hide();

            }
            else
            {
                Hide();
            }
        }
    }


    /// <summary>
    /// Returns the first drop item that is neither coin nor ruby, or empty. boost uses it for its
    /// logs and for StoryList.speedUp.
    /// </summary>
    public string currentProduct()
    {
        if (currentState == null || currentState.dropItems == null)
            return string.Empty;
        foreach (var item in currentState.dropItems)
        {
            if (item.itemType != "coin" && item.itemType != "ruby")
                return item.itemType;
        }

        return string.Empty;
    }


    public override void placed()
    {

        afterPlaced();
    }

    public override void OnClick()
    {
        if (currentState == null)
            return;
        if (currentState.plaintState == PlaintState.BROKEN)
        {
            GUID.instance.showRepairWindow(this, "repair");
        }
        else
        if (currentState.plaintState == PlaintState.READY)
        {
            if (GUID.instance.Car.carState == carsState.wait)
            {
                harvest();
            }

            // In READY the camera always follows the car, even when the car was busy and harvest
            // did not run.
            IsoCameraMove.SetTarget(GUID.instance.Car.gameObject, false);
            Control.flag = true;
        }
        else if (currentState.plaintState == PlaintState.GROW)
        {

            // The camera follows the car when it is already heading to this shop for products,
            // matched by object name. Otherwise the timer bar opens for this shop.
            if (GUID.instance.Car.carState != carsState.wait && GUID.instance.Car.dest == carDestEnum.SHOP_PRODUCT && GUID.instance.Car.myWay.name == gameObject.name)
            {
                IsoCameraMove.SetTarget(GUID.instance.Car.gameObject, false);
                Control.flag = true;
            }
            else
            {
                NGUITools.SetActive(Control.instance.timerBar.gameObject, true);
                Control.instance.timerBar.init(this);
            }
        }
        else if (ActionState() == PlaintState.GROW)
        {
            IsoCameraMove.SetTarget(GUID.instance.Car.gameObject, false);
            Control.flag = true;
        }
        else if (ActionState() == PlaintState.EMPTY)
        {
            GUID.instance.showTownShop(this);
        }
    }

	public Vector3 spriteShift;
	public Vector2 drawScale;
}
