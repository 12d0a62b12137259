public class Store : GameWindow
{
	public static Store instance;

	void Awake()
	{
		instance = this;
	}
}
