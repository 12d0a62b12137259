public class WharfWindow : GameWindow
{
	public static WharfWindow instance;

	void Awake()
	{
		instance = this;
	}

	public void doBoost()
	{
	}
}
