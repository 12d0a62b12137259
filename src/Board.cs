/// <summary>
/// The last board to wake is stored in the static instance.
/// </summary>
public class Board : GameWindow
{
	public static Board instance;

	void Awake()
	{
		instance = this;
	}
}
