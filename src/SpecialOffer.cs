/// <summary>
/// Offer hooks with empty bodies; offerVisible always returns false.
/// </summary>
public class SpecialOffer
{
	public static void loaded()
	{
	}

	public static bool offerVisible()
	{
		return false;
	}

	public static void hideOffer()
	{
	}

	public static void stopOffer()
	{
	}
}
