using UnityEngine;

/// <summary>
/// Walks its entity along a path, forwards or back, and sends "wayDone" at the end.
/// </summary>
public class Pather : MonoBehaviour
{
	public bool first;

	public void doMove(bool back)
	{
	}

	public void stopMove(bool pFlag)
	{
	}
}
