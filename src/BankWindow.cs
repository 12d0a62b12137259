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

	void Awake()
	{
		Billing.Paid += PlayerItems.purchase;
	}

	void OnDestroy()
	{
		Billing.Paid -= PlayerItems.purchase;
	}

	/// <summary>
	/// Asks the store to bill the good; it is granted (PlayerItems.purchase) only when the store reports it paid.
	/// </summary>
	public void buy(string sku)
	{
		Billing.Buy(sku);
	}
}
