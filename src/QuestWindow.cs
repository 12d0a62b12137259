public class QuestWindow : GameWindow
{
	public static QuestWindow instance;

	void Awake()
	{
		instance = this;
	}
}
