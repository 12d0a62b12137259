using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// Loads a profile stored as one zip file into <see cref="loaded"/>: each entry "user_KEY.txt" holds the text of
/// one profile key, as the files of a profile folder do.
/// </summary>
public class zipLoader
{
	public bool doneNorm;
	public Dictionary<string, string> loaded = new Dictionary<string, string>();

	public IEnumerator Load(string pUrl, string pID)
	{
		doneNorm = false;
		loaded.Clear();
		// The profile address arrives with a slash appended, as folder addresses do.
		WWW loader = new WWW(pUrl.TrimEnd('/') + "?rand=" + Clocks.time);
		yield return loader;
		if (!string.IsNullOrEmpty(loader.error))
		{
			Game.Log("zip of " + pID + " not loaded: " + loader.error);
			yield break;
		}
		using (ZipArchive zip = new ZipArchive(new MemoryStream(loader.bytes), ZipArchiveMode.Read))
		{
			foreach (ZipArchiveEntry entry in zip.Entries)
			{
				string key = Path.GetFileNameWithoutExtension(entry.Name);
				if (key.StartsWith("user_"))
				{
					using (StreamReader reader = new StreamReader(entry.Open()))
						loaded[key.Substring(5)] = reader.ReadToEnd();
				}
			}
		}
		doneNorm = true;
	}
}
