using UnityEngine;

/// <summary>
/// A part of the farm that opens at a player level: below it, its collider catches taps and a tap tells the level.
/// </summary>
public class Section : MonoBehaviour
{
	public int level;

	public void CheckCollider()
	{
		GetComponent<Collider>().enabled = Player.instance.level < level;
	}

	public bool OnClick()
	{
		GUID.instance.message(Language.GetValue("SECTION"), Language.GetValue("SECTION_LEVEL", level.ToString()));
		return true;
	}
}
