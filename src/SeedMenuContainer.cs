using UnityEngine;

public class SeedMenuContainer : MonoBehaviour
{
	public void CheckDrag()
	{
	}

	public bool init(GameObject target)
	{
		return false;
	}

	public void visibleChilds(bool visible)
	{
		foreach (Transform child in GetComponentsInChildren<Transform>(true))
		{
			if (child.parent == transform)
				child.gameObject.SetActive(visible);
		}
	}
}
