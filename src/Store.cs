/// <summary>
/// The storage's window, opened by tapping the storage; its upgrade button opens the upgrade window.
/// </summary>
public class Store : GameWindow
{
	public static Store instance;
	public ButtonClick upgradeButton;

	void Awake()
	{
		instance = this;
		upgradeButton.clickAction = delegate { visible = false; GUID.instance.ShowStoreInc(); };
	}
}
