using UnityEngine;

/// <summary>
/// Ground of a territory; tapping it while not enabled offers the territory for sale.
/// </summary>
public class closedTerrain : MonoBehaviour
{
	public bool terrainEnabled;
}
