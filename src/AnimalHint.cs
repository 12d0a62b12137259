using UnityEngine;

public class AnimalHint : MonoBehaviour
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
