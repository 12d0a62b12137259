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

	public void checkBoxState()
	{
	}
}
