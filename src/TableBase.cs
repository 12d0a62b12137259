using UnityEngine;


/// <summary>
/// Represents table row base class
/// </summary>
public class TableBase : MonoBehaviour
{
	/// <summary>
	/// Gets the price.
	/// </summary>
	/// <returns>The price.</returns>
	/// <param name="cell">Cell.</param>
	public static ItemPrice[] GetPrice (string cell)
	{
		// Only an exact empty string yields no prices; a null cell throws on Split, and whitespace
		// still goes on to be parsed.
		if(cell == string.Empty){
			return new ItemPrice[0];
		}
		
		string[] cells = cell.Split(',');
		ItemPrice[] prices = new ItemPrice[cells.Length];
		
		int index = 0;
		foreach(string v in cells){
			// Each entry must hold "id:amount", e.g. " gold:50" gives id "gold", amount 50; a
			// missing colon or non-numeric amount throws.
			string[] keyVal = v.Trim().Split(':');
			prices[index] = new ItemPrice(keyVal[0], int.Parse(keyVal[1]));
			++index;
		}
		
		return prices;
	}
	
	/// <summary>
	/// Gets the cell.
	/// </summary>
	/// <returns>The cell.</returns>
	/// <param name="row">Table row.</param> Table[i]
	/// <param name="column">Column number as object to make it optional.</param>
	public static string GetCell(string[] row, object column, string defaultValue = "")
	{
		if(column == null){
			return defaultValue;
		}
		
		// The column must box an int; any other boxed type throws on this cast.
		int columnNumber = (int)column;
		
		if(row.Length <= columnNumber){
			return defaultValue;
		}
		
		string cValue = row[columnNumber];
		if(cValue == string.Empty){
			return defaultValue;
		}
		
		return cValue;
	}
	
	/// <summary>
	/// Gets the int.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="row">Table row.</param> Table[i]
	/// <param name="column">Column.</param>
	/// <param name="defaultValue">Value used when the cell is missing or empty.</param>
	public static int GetInt(string[] row, object column, int defaultValue = 0)
	{
		string value = GetCell(row, column, defaultValue.ToString());
		// Reached only when defaultValue's text is empty, which an int's ToString never is.
		if(value == string.Empty){
			return 0;
		}
		else{
			return int.Parse(value);
		}
	}
}
