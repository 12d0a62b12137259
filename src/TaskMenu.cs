using UnityEngine;

public class TaskMenu : MonoBehaviour
{
	public void init(EntityBase entity, bool pFlag)
	{
	}
}
