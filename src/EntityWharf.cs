using UnityEngine;

/// <summary>
/// The wharf: a tourist that was served hands it a task (MakeTask), which moves it on to its next state. A state
/// with a timer ends when the timer runs out: the wharf pays that state's drops, shows the reward window and goes
/// on to the state after it. Its speed-up ends the timer at once, for rubies by the timer bar's rule. Saved with
/// the player's entities, with its state and the state's end time.
/// </summary>
public class EntityWharf : EntityBase
{
	public static EntityWharf instance;

	public void MakeTask(EntityTourist tourist)
	{
		NextState();
	}

	public override void AfterWake()
	{
		instance = this;
	}

	/// <summary>
	/// Only the own farm's wharf pays its player.
	/// </summary>
	void Update()
	{
		if (!lounched || !Profile.MyFarm || currentTimer < 1L || currentTimer > Clocks.time)
		{
			return;
		}
		foreach (EntityDropItem drop in currentState.dropItems)
		{
			if (Random.Range(0, 100) < drop.chance)
			{
				dropItem(drop.itemType, Random.Range(drop.minCount, drop.maxCount + 1), "Wharf");
			}
		}
		NextState();
		GUID.instance.wharfRewardWindow.visible = true;
	}

	public override void ChangeState(string stateName)
	{
		currentState = GetStateByName(stateName);
		currentSituation = null;
		currentTimer = currentState.timer > 0 ? Clocks.time + currentState.timer : -1L;
	}

	public override void lounch(bool forcibly = false)
	{
		if (lounched && !forcibly)
		{
			return;
		}
		lounched = true;
		if (currentState == null)
		{
			ChangeState(defaultState);
		}
		AttachToParent();
	}

	/// <summary>
	/// One ruby per started half hour left; nothing with no timer running or under Game.freeSpeedUpTime left.
	/// </summary>
	public override int boostPrice()
	{
		float left = currentTimer - Clocks.time;
		return currentTimer > 0L && left >= Game.freeSpeedUpTime && Traning.isEnabled(EnableAction.COST_BOOST_PRICE, string.Empty) ? (int)(left / 1800f + 1f) : 0;
	}

	/// <summary>
	/// Ends a running timer for its price, or shows the rubies missing and then the bank. With no timer it does nothing.
	/// </summary>
	public override void boost()
	{
		if (currentTimer < 1L)
		{
			return;
		}
		int rubies = PlayerItems.itemCount(PlayerItems.rubyName), price = boostPrice();
		if (rubies < price)
		{
			StartCoroutine(GUID.instance.notEnoughtDelay(PlayerItems.rubyName, price - rubies, "Speed-up"));
			return;
		}
		PlayerItems.RemoveItem(PlayerItems.rubyName, price, gameObject, "boost");
		currentTimer = Clocks.time;
		StoryList.speedUp(string.Empty);
	}

	/// <summary>
	/// Opens the wharf's window on the wharf.
	/// </summary>
	public override void OnClick()
	{
		GUID.instance.wharfWindow.entity = this;
		GUID.instance.wharfWindow.visible = true;
	}
}
