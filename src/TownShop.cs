public class TownShop : GameWindow
{
	public static TownShop instance;

	void Awake()
	{
		instance = this;
	}
}
