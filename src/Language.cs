public class Language
{
	public static string curLang = "en";

	public static void doLoad(string data)
	{
	}

	/// <summary>
	/// The text for a key; with no text table loaded, the key itself.
	/// </summary>
	public static string GetValue(string key, string param1 = "", string param2 = "")
	{
		return key;
	}
}
