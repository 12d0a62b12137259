using UnityEngine;

public enum carsState { wait }

public enum carDestEnum { SHOP_MONEY, SHOP_PRODUCT }

/// <summary>
/// The delivery car: takes a shop's order (setQuest) and carries it to dest along myWay.
/// </summary>
public class EntityCar : EntityBase
{
	public static string serializedCar;
	public carsState carState = carsState.wait;
	public carDestEnum dest;
	[System.NonSerialized]
	public GameObject coinMark;
	[System.NonSerialized]
	public EntityBase myWay;
	QuestType quest;

	public void setQuest(QuestType pQuest, carDestEnum destination)
	{
		quest = pQuest;
		dest = destination;
	}

	public override void AfterWake()
	{
		WhoAmI = EntityTypes.CAR;
	}

	public override void Show()
	{
		if (texturedObject != null && !texturedObject.activeSelf)
		{
			texturedObject.SetActive(true);
		}
	}

	public override void Hide()
	{
		if (texturedObject != null && texturedObject.activeSelf)
		{
			texturedObject.SetActive(false);
		}
	}

	public override PlaintState ActionState()
	{
		return currentState == null ? PlaintState.NONE : currentState.plaintState;
	}

	public override void ChangeState(string stateName)
	{
		currentState = GetStateByName(stateName);
		currentSituation = null;
	}

	public override void NextState()
	{
		if (currentState != null && !string.IsNullOrEmpty(currentState.nextState))
		{
			ChangeState(currentState.nextState);
		}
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
	}

	public override void stop()
	{
		lounched = false;
		currentState = null;
	}

	public override void LoadParameters(JSONObject data)
	{
		lounch();
	}

	public override JSONObject Serialize() { return null; }
	public override void AttachToParent() { }
	public override bool canAffect(AnimationSituation pAction) { return false; }
	public override void Affect(AnimationSituation pAction) { }
	public override bool setJob(string pName) { return false; }
	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD) { return false; }
	public override void harvest() { }
	public override void boost() { }
	public override int boostPrice() { return 0; }
	public override bool revert { get; set; }
	public override void ChangeViewState(AnimationSituation pSituation) { }
	public override void placed() { afterPlaced(); }
	public override void OnClick() { }
}
