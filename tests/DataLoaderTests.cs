/*
 * Gives the loader three tables and runs one frame, then looks values up by table name, header and
 * row. The three tables are one without a file, one with a name and one whose name is empty.
 * Lookups that miss give null or a count of 0.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Tables loaded from CSV on Start and looked up by table name.
/// </summary>
public class DataLoaderTests : TestWorld
{
	private DataLoaderScript loader_;

	public DataLoaderTests()
	{
		GameObject go = new GameObject( "DataLoader" );
		loader_ = go.AddComponent<DataLoaderScript>();
		DataTable named = new DataTable();
		named.tableName = "Prices";
		// The quoted field keeps its comma, so row 0 of price reads 1,000. The table is found as
		// Prices, not by the asset's name.
		named.linkedCVSFile = new TextAsset( "ignored", "id,price\r\na,\"1,000\"\r\nb,20\r\n" );
		DataTable byAsset = new DataTable();
		byAsset.tableName = string.Empty;
		// With an empty table name the table is found under the asset's name, Shop. Its plain line
		// breaks parse like the other table's carriage-return ones.
		byAsset.linkedCVSFile = new TextAsset( "Shop", "goods,normal,pressed\nrecord_1000,n1,p1\n" );
		DataTable noFile = new DataTable();
		noFile.tableName = "Empty";
		loader_.arrayDataTable = new DataTable[] { noFile, named, byAsset };
		Engine.Step();
	}

	[Fact]
	public void LooksUpValuesByTableNameHeaderAndRow()
	{
		Assert.Equal( "1,000", loader_.GetValue( "Prices", "price", 0 ) );
		Assert.Equal( new object[] { "a", "b" }, (object[])loader_.GetValues( "Prices", "id" ) );
		Assert.Equal( 2, loader_.GetValueCount( "Prices" ) );
		Assert.Equal( new[] { "goods", "normal", "pressed" }, loader_.GetHeaders( "Shop" ) );
		Assert.Equal( "p1", loader_.GetValue( "Shop", "pressed", 0 ) );
	}

	[Fact]
	public void UnknownTablesRowsAndHeadersGiveNothing()
	{
		Assert.Null( loader_.GetValue( "Missing", "id", 0 ) );
		Assert.Equal( 0, loader_.GetValueCount( "Empty" ) );
		Assert.Null( loader_.GetHeaders( "Missing" ) );
		// Prices has two data rows, so row 2 is past the end and gives null.
		Assert.Null( loader_.GetValue( "Prices", "id", 2 ) );
		Assert.Null( loader_.GetValue( "Prices", "nothing", 0 ) );
	}
}
