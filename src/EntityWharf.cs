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

	public override void ChangeState(string stateName)
	{
		currentState = GetStateByName(stateName);
		currentSituation = null;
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

	public override void LoadParameters(JSONObject data)
	{
		if (data.HasField("ID"))
		{
			ID = (int)data.GetField("ID").n;
		}
		lounch();
	}

	public override JSONObject Serialize() { return null; }
	/// <summary>
	/// Opens the wharf's window on the wharf.
	/// </summary>
	public override void OnClick()
	{
		GUID.instance.wharfWindow.entity = this;
		GUID.instance.wharfWindow.visible = true;
	}
}
