using UnityEngine;

public class FacedQuestList : MonoBehaviour
{
	public void init()
	{
	}

	public void checkAll()
	{
	}
}
