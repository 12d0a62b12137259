using UnityEngine;

/// <summary>
/// A spot on a tree where one fruit hangs.
/// </summary>
public class positioner : MonoBehaviour
{
	public bool busy;
	public GameObject myObject;
}
