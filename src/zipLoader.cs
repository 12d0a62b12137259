using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads a profile stored as one zip file (one entry per profile key) into <see cref="loaded"/>.
/// </summary>
public class zipLoader
{
	public bool doneNorm;
	public Dictionary<string, string> loaded = new Dictionary<string, string>();

	public IEnumerator Load(string pUrl, string pID)
	{
		yield break;
	}
}
