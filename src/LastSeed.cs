/// <summary>
/// Set when the player confirms giving away the last seeds of a kind; the next seed check is then skipped once.
/// </summary>
public class LastSeed
{
	public static bool confirmed;
}
