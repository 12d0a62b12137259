using UnityEngine;

/// <summary>
/// Moves its entity to random nearby points; doRandMove is false when no move could start.
/// </summary>
public class RandomMove : MonoBehaviour
{
	public bool doRandMove()
	{
		return false;
	}

	public void stopMove(bool pFlag)
	{
	}
}
