using UnityEngine;

/// <summary>
/// The player's social-network account.
/// </summary>
public class WrapperBase : MonoBehaviour
{
	public static WrapperBase instance;
	public static Friend myAcc;
	public static string serializedData = string.Empty;

	void Awake()
	{
		instance = this;
	}

	public bool connectionValid()
	{
		return false;
	}

	public void doPost(string name, string message, string picture, string link, string linkName, string caption, string description)
	{
	}

	public void PostScore()
	{
	}

	public void unSerialize()
	{
	}
}
