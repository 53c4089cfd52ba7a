/*
 * Loads each inspector-linked CSV TextAsset into a list of rows, each a dictionary from header to
 * value, and answers lookups by table name, header and row index. Start runs Load_ once and keeps
 * the object across scene loads. The lookup methods find the first table whose name matches and
 * delegate to that DataTable, returning null or 0 when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataTable
{
	[HideInInspector]
	public string				tableName;
	
	[SerializeField]
	public TextAsset			linkedCVSFile		= null;
	
	/// <summary>
	/// Filled by Load_ through CSVReader.Read, and it stays null for tables without a linked file.
	/// </summary>
	public List< Dictionary< string, object > > listDataTable	= null;
	
	public object GetValue( string _dataHeader, int _dataIndex ) {
		if( null == listDataTable ) {
			return null;
		}
		if( 0 >= listDataTable.Count ) {
			return null;
		}
		// An index equal to or past the row count returns null, and so does a row without the
		// header.
		if( listDataTable.Count <= _dataIndex ) {
			return null;
		}
		object val;
		if( listDataTable[ _dataIndex ].TryGetValue( _dataHeader, out val ) ) {
			return val;
		}
		return null;
	}
	
	public object[] GetValues( string _dataHeader ) {
		if( null == listDataTable ) {
			return null;
		}
		if( 0 >= listDataTable.Count ) {
			return null;
		}
		// Rows lacking the header are skipped, so the result can be shorter than the row count and
		// its positions need not match row indices.
		List<object>	valuesList	= new List<object>();
		for( int i = 0, iLength = listDataTable.Count; i < iLength; ++ i ) {
			object val;
			if( listDataTable[i].TryGetValue( _dataHeader, out val ) ) {
				valuesList.Add( val );
			}
		}
		return valuesList.ToArray();
	}
	
	public string[] GetHeaders() {
		if( null == listDataTable ) {
			return null;
		}
		if( 0 >= listDataTable.Count ) {
			return null;
		}
		
		// Headers come from the first row only, in that dictionary's key order.
		string[] headers	= new string[ listDataTable[0].Keys.Count ];
		listDataTable[0].Keys.CopyTo( headers, 0 );
		return headers;
	}
	
	public int GetValueCount() {
		if( null == listDataTable ) {
			return 0;
		}
		return listDataTable.Count;
	}
}

public class DataLoaderScript : SingletonMonoBehaviour<DataLoaderScript>
{
	[SerializeField]
	public DataTable[] arrayDataTable	= null;
    
/*-- Code --*/
	private void Start() {
		DontDestroyOnLoad( this );
		Load_();
	}
	
	private void Load_() {
		if( null == arrayDataTable ) {
			return;
		}
		if( 0 >= arrayDataTable.Length ) {
			return;
		}
		
		for( int i = 0, iLength = arrayDataTable.Length; i < iLength; ++ i ) {
			DataTable target			= arrayDataTable[i];
			if( null == target ) {
				continue;
			}
			if( null == target.linkedCVSFile ) {
				continue;
			}
			target.listDataTable		= CSVReader.Read( target.linkedCVSFile );
			// A table left with an empty name in the inspector takes the CSV asset's name, which
			// the lookups then compare against.
			if( string.Empty.Equals( target.tableName ) ) {
				target.tableName		= target.linkedCVSFile.name;
			}
		}
	}
	
	public object GetValue( string _tableName, string _dataHeader, int _dataIndex ) {
		if( null == arrayDataTable ) {
			return null;
		}
		if( 0 >= arrayDataTable.Length ) {
			return null;
		}
		
		DataTable target			= null;
		bool isFound				= false;
		// Linear search that skips tables without a file. The comparison is case-sensitive, and
		// the first of several equal names wins.
		for( int i = 0, iLength = arrayDataTable.Length; i < iLength; ++ i ) {
			target					= arrayDataTable[i];
			if( null == target ) {
				continue;
			}
			if( null == target.linkedCVSFile ) {
				continue;
			}
			if( target.tableName.Equals( _tableName ) ) {
				isFound				= true;
				break;
			}
		}
		
		if( isFound ) {
			return target.GetValue( _dataHeader, _dataIndex );
		}
		return null;
	}
	
	/// <summary>
	/// Returns the object[] from DataTable.GetValues typed as object, so callers must cast it.
	/// </summary>
	public object GetValues( string _tableName, string _dataHeader ) {
		if( null == arrayDataTable ) {
			return null;
		}
		if( 0 >= arrayDataTable.Length ) {
			return null;
		}
		
		DataTable target			= null;
		bool isFound				= false;
		for( int i = 0, iLength = arrayDataTable.Length; i < iLength; ++ i ) {
			target					= arrayDataTable[i];
			if( null == target ) {
				continue;
			}
			if( null == target.linkedCVSFile ) {
				continue;
			}
			if( target.tableName.Equals( _tableName ) ) {
				isFound				= true;
				break;
			}
		}
		
		if( isFound ) {
			return target.GetValues( _dataHeader );
		}
		return null;
	}
	
	public string[] GetHeaders( string _tableName ) {
		if( null == arrayDataTable ) {
			return null;
		}
		if( 0 >= arrayDataTable.Length ) {
			return null;
		}
		
		DataTable target			= null;
		bool isFound				= false;
		for( int i = 0, iLength = arrayDataTable.Length; i < iLength; ++ i ) {
			target					= arrayDataTable[i];
			if( null == target ) {
				continue;
			}
			if( null == target.linkedCVSFile ) {
				continue;
			}
			if( target.tableName.Equals( _tableName ) ) {
				isFound				= true;
				break;
			}
		}
		
		if( isFound ) {
			return target.GetHeaders();
		}
		return null;
	}
	
	/// <summary>
	/// Zero means either that no table has this name or that the table has no rows.
	/// </summary>
	public int GetValueCount( string _tableName ) {
		if( null == arrayDataTable ) {
			return 0;
		}
		if( 0 >= arrayDataTable.Length ) {
			return 0;
		}
		
		DataTable target			= null;
		bool isFound				= false;
		for( int i = 0, iLength = arrayDataTable.Length; i < iLength; ++ i ) {
			target					= arrayDataTable[i];
			if( null == target ) {
				continue;
			}
			if( null == target.linkedCVSFile ) {
				continue;
			}
			if( target.tableName.Equals( _tableName ) ) {
				isFound				= true;
				break;
			}
		}
		
		if( isFound ) {
			return target.GetValueCount();
		}
		return 0;
	}
}
