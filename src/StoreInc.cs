public class StoreInc : GameWindow
{
	public static StoreInc instance;

	void Awake()
	{
		instance = this;
	}
}
