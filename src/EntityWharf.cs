using UnityEngine;

/// <summary>
/// The wharf: a tourist that was served hands it a task (MakeTask), which moves it on to its next state.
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
		AttachToParent();
	}

	public override void stop()
	{
		lounched = false;
		currentState = null;
	}

	public override void AttachToParent()
	{
		if (myTrans.parent == null)
		{
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}

	public override void LoadParameters(JSONObject data)
	{
		if (data.HasField("ID"))
		{
			ID = (int)data.GetField("ID").n;
		}
		lounch();
	}

	public override JSONObject Serialize() { return null; }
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
	/// <summary>
	/// Opens the wharf's window on the wharf.
	/// </summary>
	public override void OnClick()
	{
		GUID.instance.wharfWindow.entity = this;
		GUID.instance.wharfWindow.visible = true;
	}
}
