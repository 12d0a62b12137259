/// <summary>
/// Tells how to use a dock whose animals can work: what to drag them onto.
/// </summary>
public class AnimalHelp : GameWindow
{
	public UILabel label;

	public void Show(EntityBase entity)
	{
		label.text = Language.GetValue("ANIMAL_" + entity.GetComponent<EntityAnimalDock>().affectAction);
		visible = true;
	}

	public void Hide()
	{
		visible = false;
	}
}
