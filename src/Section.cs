using UnityEngine;

public class Section : MonoBehaviour
{
	public void CheckCollider()
	{
	}

	public bool OnClick()
	{
		return false;
	}
}
