using System;
using UnityEngine;

public enum carsState { wait, go, back }

public enum carDestEnum { SHOP_MONEY, SHOP_PRODUCT }

/// <summary>
/// The delivery car: setQuest hands it a shop's order, and it drives out to that shop (myWay) and back over the
/// timers of its "go" and "back" states; back from a SHOP_MONEY trip it pays the order's coins and waits again.
/// The trip is kept in serializedCar (the profile's "car" key) and taken up again at launch, on the own farm only.
/// </summary>
public class EntityCar : EntityBase
{
	public static string serializedCar = string.Empty;
	public carsState carState = carsState.wait;
	public carDestEnum dest;
	[NonSerialized]
	public GameObject coinMark;
	[NonSerialized]
	public EntityBase myWay;
	QuestType quest;
	Vector3 home;

	void Start()
	{
		home = transform.position;
	}

	/// <summary>
	/// Sets off with the order to the shop that holds it.
	/// </summary>
	public void setQuest(QuestType pQuest, carDestEnum destination)
	{
		quest = pQuest;
		dest = destination;
		myWay = Shop(shop => shop.CurrentQuest == pQuest);
		currentTimer = Clocks.time;
		ChangeState(carsState.go.ToString());
	}

	/// <summary>
	/// The town's shop that matches.
	/// </summary>
	static EntityShop Shop(Predicate<EntityShop> match)
	{
		return Array.Find(Sections.instance.GetComponentsInChildren<EntityShop>(true), match);
	}

	void Update()
	{
		if (!lounched || carState == carsState.wait)
			return;
		// The shop's coin mark goes with the order.
		if (coinMark != null)
		{
			coinMark.SetActive(false);
			coinMark = null;
		}
		if (currentTimer <= Clocks.time)
		{
			if (carState == carsState.back)
			{
				arrive();
				return;
			}
			NextState();
		}
		if (myWay == null)
			return;
		float part = Mathf.Clamp(1f - (currentTimer - Clocks.time) / (float)currentState.timer, 0f, 1f);
		Vector3 from = carState == carsState.go ? home : myWay.transform.position;
		Vector3 to = carState == carsState.go ? myWay.transform.position : home;
		transform.position = from + (to - from) * part;
	}

	void arrive()
	{
		transform.position = home;
		if (dest == carDestEnum.SHOP_MONEY)
		{
			int coins = 0;
			foreach (QuestItem item in quest.requiredItems)
				coins += QuestTable.ItemPrice(item.itemName) * item.count;
			PlayerItems.AddItem(PlayerItems.coinName, coins, gameObject, false, false);
		}
		quest = null;
		myWay = null;
		ChangeState(carsState.wait.ToString());
	}

	public override void AfterWake()
	{
		WhoAmI = EntityTypes.CAR;
		// A farm load wakes every entity again: the car then takes its trip up anew from serializedCar.
		stop();
	}

	/// <summary>
	/// States are named after carsState. A leg's end time runs on from the previous one, so a trip that went on
	/// while the game was closed ends when it would have.
	/// </summary>
	public override void ChangeState(string stateName)
	{
		currentState = GetStateByName(stateName);
		currentSituation = null;
		carState = (carsState)Enum.Parse(typeof(carsState), stateName);
		currentTimer = carState == carsState.wait ? -1 : currentTimer + currentState.timer;
		ChangeViewState(AnimationSituation.DEFAULT);
		serializedCar = Serialize().print();
	}

	public override void lounch(bool forcibly = false)
	{
		if ((lounched && !forcibly) || !Profile.MyFarm)
		{
			return;
		}
		lounched = true;
		LoadParameters(new JSONObject(serializedCar));
	}

	public override void LoadParameters(JSONObject data)
	{
		if (!data.HasField("state") || data["state"].str == carsState.wait.ToString())
		{
			ChangeState(carsState.wait.ToString());
			return;
		}
		quest = new QuestType(new JSONObject(data["quest"].str));
		dest = (carDestEnum)Enum.Parse(typeof(carDestEnum), data["dest"].str);
		int way = (int)data["way"].n;
		myWay = Shop(shop => shop.ID == way);
		currentTimer = long.Parse(data["timer"].str);
		currentState = GetStateByName(data["state"].str);
		carState = (carsState)Enum.Parse(typeof(carsState), currentState.name);
		ChangeViewState(AnimationSituation.DEFAULT);
	}

	public override JSONObject Serialize()
	{
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("state", carState.ToString());
		if (carState != carsState.wait)
		{
			obj.AddField("timer", currentTimer.ToString());
			obj.AddField("dest", dest.ToString());
			obj.AddField("way", myWay != null ? myWay.ID : 0);
			obj.AddField("quest", quest.serialize(true).print());
		}
		return obj;
	}

	public override void ChangeViewState(AnimationSituation pSituation)
	{
		if (currentState != null && currentState.situations.Length > 0 && playAnimation(currentState.situations[0].views[0]))
			Show();
	}

	public override void OnClick()
	{
		IsoCameraMove.SetTarget(gameObject, false);
	}

	public override void AttachToParent() { }
}
