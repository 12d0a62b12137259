/// <summary>
/// The bank, where rubies and coins are bought; title names the currency it was opened for.
/// </summary>
public class BankWindow : GameWindow
{
	/// <summary>
	/// Where the bank was opened from, reported with a purchase.
	/// </summary>
	public static string from = string.Empty;
	public UILabel title;
}
