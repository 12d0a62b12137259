using UnityEngine;

public class DropContainer : MonoBehaviour
{
	public void DropItem(string pName, GameObject pObject, int pCount)
	{
	}
}
