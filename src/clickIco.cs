using UnityEngine;

/// <summary>
/// The icon over an entity on a friend's farm; tapping it hides the icon.
/// </summary>
public class clickIco : MonoBehaviour
{
	public void go(EntityBase entity)
	{
		gameObject.SetActive(false);
	}
}
