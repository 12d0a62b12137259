/// <summary>
/// A game window that stores itself in the static instance when it awakes.
/// </summary>
public class Shop : GameWindow
{
	public static Shop instance;

	void Awake()
	{
		instance = this;
	}
}
