/*
 * Checks two table-parsing helpers: a comma-separated list of name:count prices, and integer cells
 * read from a string row with a fallback default.
 */
using System;
using Xunit;

public class TableBaseTests
{
	[Fact]
	public void GetPriceParsesEachEntryAndRejectsABadCount()
	{
		// The space before gold must be trimmed from the parsed name.
		ItemPrice[] prices = TableBase.GetPrice(" gold:50, wood:3");
		Assert.Equal(2, prices.Length);
		Assert.Equal("gold", prices[0].typeName);
		Assert.Equal(50, prices[0].count);
		Assert.Equal("wood", prices[1].typeName);
		Assert.Equal(3, prices[1].count);

		Assert.Empty(TableBase.GetPrice(string.Empty));
		Assert.Throws<FormatException>(() => TableBase.GetPrice("gold:many"));
	}

	[Fact]
	public void GetIntFallsBackToTheDefaultOnlyForMissingCells()
	{
		string[] row = { "apple", "12", "", "x" };
		Assert.Equal(12, TableBase.GetInt(row, 1));
		// An empty cell, an index past the row's end and a null index all return the default; a
		// non-numeric cell throws.
		Assert.Equal(7, TableBase.GetInt(row, 2, 7));
		Assert.Equal(7, TableBase.GetInt(row, 9, 7));
		Assert.Equal(7, TableBase.GetInt(row, null, 7));
		Assert.Equal(0, TableBase.GetInt(row, 2));
		Assert.Throws<FormatException>(() => TableBase.GetInt(row, 3));
	}
}
