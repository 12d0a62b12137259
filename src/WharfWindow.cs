/// <summary>
/// The wharf's window; its speed-up button boosts the entity the window was opened for.
/// </summary>
public class WharfWindow : GameWindow
{
	public static WharfWindow instance;
	public EntityBase entity;

	void Awake()
	{
		instance = this;
	}

	public void doBoost()
	{
		if (entity != null)
			entity.boost();
	}
}
