using UnityEngine;

public class Sections : MonoBehaviour
{
	public static Sections instance;
	public static bool changed;
	public static string SerializedObjects;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Opens the sections the player's level has reached.
	/// </summary>
	public void loadData()
	{
		foreach (Section section in GetComponentsInChildren<Section>(true))
		{
			section.CheckCollider();
		}
	}
}
