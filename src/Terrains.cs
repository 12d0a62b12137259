using UnityEngine;

/// <summary>
/// The farm's territories: the closedTerrain grounds under this object, in order, are territories 0, 1, ...;
/// enTerrs[i] tells whether territory i is open. Saved as the list of open territories.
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

	closedTerrain[] grounds()
	{
		return GetComponentsInChildren<closedTerrain>(true);
	}

	/// <summary>
	/// Turns off the colliders of open territories, so a tap there reaches the ground and the objects on it.
	/// </summary>
	public void disableColliders()
	{
		foreach (closedTerrain ground in grounds())
		{
			Collider collider = ground.GetComponent<Collider>();
			if (collider != null)
				collider.enabled = !ground.terrainEnabled;
		}
	}

	/// <summary>
	/// Opens the listed territories; with nothing saved only territory 0 is open.
	/// </summary>
	public void doLoadData(JSONObject data)
	{
		closedTerrain[] list = grounds();
		enTerrs = new bool[System.Math.Max(list.Length, 1)];
		enTerrs[0] = true;
		foreach (JSONObject open in data.list)
		{
			if ((int)open.n < enTerrs.Length)
				enTerrs[(int)open.n] = true;
		}
		for (int i = 0; i < list.Length; i++)
			list[i].terrainEnabled = enTerrs[i];
	}

	public string Serialize()
	{
		JSONObject open = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; i < enTerrs.Length; i++)
		{
			if (enTerrs[i])
				open.Add(new JSONObject(i.ToString()));
		}
		SerializedObjects = open.print();
		return SerializedObjects;
	}
}
