using UnityEngine;

/// <summary>
/// The menu of a factory: shows the job it is on.
/// </summary>
public class TaskMenu : MonoBehaviour
{
	public UILabel label;
	public EntityBase entity;

	public void init(EntityBase pEntity, bool pFlag)
	{
		entity = pEntity;
		label.text = entity.name + ": " + (entity.currentState != null ? entity.currentState.name : string.Empty);
	}
}
