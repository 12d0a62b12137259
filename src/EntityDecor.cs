using UnityEngine;

/// <summary>
/// A decoration. One prefab holds every variant as a state; a saved decor's "asset" is its state's name, which
/// is how Entities.GetEntityPrefab finds the prefab again.
/// </summary>
public class EntityDecor : EntityBase
{
	public override JSONObject Serialize()
	{
		if (shopItem != null && shopItem.name == name)
		{
			return null;
		}
		if (serialized != null && !changed)
		{
			return serialized;
		}
		serialized = new JSONObject(JSONObject.Type.OBJECT);
		serialized.AddField("X", transform.position.x);
		serialized.AddField("Z", transform.position.z);
		serialized.AddField("asset", currentState != null ? currentState.name : gameObject.name);
		serialized.AddField("ID", ID);
		if (territory_id > 0)
		{
			serialized.AddField("terrID", territory_id);
		}
		return serialized;
	}

	public override void LoadParameters(JSONObject data)
	{
		if (data.HasField("ID"))
		{
			ID = (int)data.GetField("ID").n;
		}
		if (data.HasField("X"))
		{
			transform.position = new Vector3(data.GetField("X").n, transform.position.y, data.GetField("Z").n);
		}
		if (data.HasField("terrID"))
		{
			territory_id = (int)data.GetField("terrID").n;
		}
		ChangeState(data.HasField("asset") ? data.GetField("asset").str : defaultState);
		AttachToParent();
	}

	/// <summary>
	/// An unknown name falls back to the default state.
	/// </summary>
	public override void ChangeState(string stateName)
	{
		currentState = GetStateByName(stateName) ?? GetStateByName(defaultState);
		if (currentState != null && currentState.situations.Length > 0 && currentState.situations[0].views.Length > 0)
		{
			playAnimation(currentState.situations[0].views[0]);
		}
	}

	public override void lounch(bool forcibly = false)
	{
		if (currentState == null)
		{
			ChangeState(defaultState);
		}
		AttachToParent();
	}

	public override void AfterWake() { }
}
