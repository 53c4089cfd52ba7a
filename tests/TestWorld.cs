using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// A fresh engine and fresh game singletons for each test, with its own save file and resource
/// folder in a temporary directory.
/// </summary>
public abstract class TestWorld : IDisposable
{
	protected readonly string folder_ = Path.Combine( Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString( "N" ) );

	protected TestWorld()
	{
		Directory.CreateDirectory( folder_ );
		PlayerPrefs.path = Path.Combine( folder_, "save.txt" );
		Resources.rootPath = Path.Combine( folder_, "Resources" );
		ResetStatics();
		Engine.Reset();
	}

	/// <summary>
	/// What a new launch of the program starts with: no singleton of the game's classes alive.
	/// </summary>
	public static void ResetStatics()
	{
		foreach( Type type in typeof( EncryptedPlayerPrefs ).Assembly.GetTypes() )
		{
			if( null == type.Namespace || !( type.Namespace.StartsWith( "Soomla" ) || type.Namespace.StartsWith( "UnityEngine.Advertisements" ) ) ) continue;
			foreach( FieldInfo field in type.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
			{
				if( !field.IsInitOnly && !field.IsLiteral ) field.SetValue( null, null );
			}
		}
		foreach( Type type in typeof( AppReference ).Assembly.GetTypes() )
		{
			for( Type t = type; null != t; t = t.BaseType )
			{
				if( t.IsGenericType && !t.ContainsGenericParameters && t.Assembly == typeof( AppReference ).Assembly )
				{
					foreach( FieldInfo field in t.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
					{
						if( !field.IsInitOnly && !field.IsLiteral ) field.SetValue( null, null );
					}
				}
			}
		}
	}

	protected void WriteResource( string _path, string _text )
	{
		string file = Path.Combine( Resources.rootPath, _path );
		Directory.CreateDirectory( Path.GetDirectoryName( file ) );
		File.WriteAllText( file, _text );
	}

	public void Dispose()
	{
		try { Directory.Delete( folder_, true ); } catch( IOException ) {}
	}
}
