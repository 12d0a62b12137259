using UnityEngine;

public class Gifts : MonoBehaviour
{
	public static Gifts instance;
	public static EntityBase mailBoxObject;
	public static string serializedData = string.Empty;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Shows the mailbox full ("gift" state) while presents wait in serializedData, else in its default state.
	/// </summary>
	public void checkBoxState()
	{
		if (mailBoxObject)
			mailBoxObject.ChangeState(new JSONObject(serializedData).list.Count > 0 ? "gift" : mailBoxObject.defaultState);
	}
}
