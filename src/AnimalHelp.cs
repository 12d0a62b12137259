using UnityEngine;

public class AnimalHelp : MonoBehaviour
{
	EntityBase entity;

	public void Show(EntityBase pEntity)
	{
		entity = pEntity;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		entity = null;
		gameObject.SetActive(false);
	}
}
