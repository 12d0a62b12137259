/// <summary>
/// Tells that the animals of a dock are resting; it closes itself once they are back at work.
/// </summary>
public class AnimalHint : GameWindow
{
	public UILabel label;
	EntityBase entity;

	public void Show(EntityBase pEntity)
	{
		entity = pEntity;
		label.text = Language.GetValue("ANIMAL_REST", entity.name);
		visible = true;
	}

	public void Hide()
	{
		entity = null;
		visible = false;
	}

	void Update()
	{
		if (entity != null && entity.ActionState() == PlaintState.GROW)
			Hide();
	}
}
