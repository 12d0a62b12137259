public class BankWindow : GameWindow
{
	/// <summary>
	/// Where the bank was opened from, reported with a purchase.
	/// </summary>
	public static string from = string.Empty;
}
