using UnityEngine;

/// <summary>
/// Chests placed on a friend's farm and the window that opens one.
/// </summary>
public class Chestprocessor : MonoBehaviour
{
	public static Chestprocessor instance;

	void Awake()
	{
		instance = this;
	}

	public static Vector3 findFreePlace(Vector3[] places)
	{
		return Vector3.zero;
	}

	public static bool windowVisible()
	{
		return false;
	}

	public static void hideWindow()
	{
	}

	public void clickChest(chestObject chest)
	{
	}

	public void PlaceNewChests(Friend friend)
	{
	}
}
