// Stand-in for the third-party CSVReader helper: reads a CSV text asset into one dictionary per
// data row, keyed by the header row's names in column order. Quoted fields may hold commas,
// line breaks and doubled quotes; empty lines are skipped.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class CSVReader
{
	public static List<Dictionary<string, object>> Read( TextAsset _data )
	{
		List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
		if( null == _data ) return rows;
		List<List<string>> records = Split_( _data.text );
		if( 0 == records.Count ) return rows;
		List<string> header = records[0];
		for( int i = 1; i < records.Count; ++i )
		{
			Dictionary<string, object> row = new Dictionary<string, object>();
			for( int column = 0; column < header.Count; ++column )
			{
				row[ header[ column ] ] = column < records[i].Count ? records[i][ column ] : string.Empty;
			}
			rows.Add( row );
		}
		return rows;
	}

	private static List<List<string>> Split_( string _text )
	{
		List<List<string>> records = new List<List<string>>();
		List<string> record = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool lineHasContent = false;
		for( int i = 0; i < _text.Length; ++i )
		{
			char c = _text[i];
			if( quoted )
			{
				if( '"' != c ) field.Append( c );
				else if( i + 1 < _text.Length && '"' == _text[ i + 1 ] ) { field.Append( '"' ); ++i; }
				else quoted = false;
				continue;
			}
			switch( c )
			{
			case '"':
				quoted = true;
				lineHasContent = true;
				break;
			case ',':
				record.Add( field.ToString() );
				field.Length = 0;
				lineHasContent = true;
				break;
			case '\r':
				break;
			case '\n':
				if( lineHasContent || 0 < field.Length ) { record.Add( field.ToString() ); records.Add( record ); }
				record = new List<string>();
				field.Length = 0;
				lineHasContent = false;
				break;
			default:
				field.Append( c );
				lineHasContent = true;
				break;
			}
		}
		if( lineHasContent || 0 < field.Length ) { record.Add( field.ToString() ); records.Add( record ); }
		return records;
	}
}
