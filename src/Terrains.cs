using UnityEngine;

/// <summary>
/// The farm's territories; enTerrs[i] tells whether territory i is open (territory 0, the start, is).
/// </summary>
public class Terrains : MonoBehaviour
{
	public static Terrains instance;
	public static string SerializedObjects;
	public bool[] enTerrs = new bool[] { true };

	void Awake()
	{
		instance = this;
	}

	public void disableColliders()
	{
	}

	public void doLoadData(JSONObject data)
	{
	}
}
