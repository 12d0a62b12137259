/// <summary>
/// Exposes the window's visible flag as a read-write property, Visible.
/// </summary>
public class DailyBonusWindow : GameWindow
{
	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}
}
