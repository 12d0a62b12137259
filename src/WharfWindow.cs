/// <summary>
/// The wharf's window: the time left on the entity it was opened for and the rubies that finish it now; its
/// speed-up button boosts that entity.
/// </summary>
public class WharfWindow : GameWindow
{
	public static WharfWindow instance;
	public EntityBase entity;
	public UILabel timeLabel, priceLabel;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		timeLabel.text = Clocks.ConvertTime(entity.currentTimer - Clocks.time);
		priceLabel.text = entity.boostPrice().ToString();
	}

	public void doBoost()
	{
		if (entity != null)
			entity.boost();
	}
}
