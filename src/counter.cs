/// <summary>
/// Holds an integer count that is set at construction and raised or lowered by Add.
/// </summary>
public class counter
{
	public int count;

	public counter(int pCount)
	{
		count = pCount;
	}

	public void Add(int pCount)
	{
		count += pCount;
	}
}
