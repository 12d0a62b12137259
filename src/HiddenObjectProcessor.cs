using UnityEngine;

/// <summary>
/// The hidden-object game: objects hidden at places around the farm, found by tapping them (hit) or through a
/// paid hint (getHidden, hintCount). A negative timeStatus is minus the seconds left on the countdown.
/// </summary>
public class HiddenObjectProcessor : MonoBehaviour
{
	public static HiddenObjectProcessor Instance;
	public static Vector3[] places = new Vector3[0];
	public static int hintCount;
	public static long timeStatus;

	void Awake()
	{
		Instance = this;
	}

	public static bool hit()
	{
		return false;
	}

	public static hiddenGameObject getHidden(string spriteName)
	{
		return null;
	}

	public void hitTo(hiddenGameObject ho)
	{
	}

	public void doRewart()
	{
	}
}
