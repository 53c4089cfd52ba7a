// Stand-in for the third-party EncryptedPlayerPrefs helper. It keeps the values in the engine
// stand-in's saved values (PlayerPrefs) under the game's own key names, with no encryption.
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static bool HasKey( string _key ) { return PlayerPrefs.HasKey( _key ); }

	public static int GetInt( string _key ) { return PlayerPrefs.GetInt( _key ); }

	public static float GetFloat( string _key ) { return PlayerPrefs.GetFloat( _key ); }

	public static string GetString( string _key ) { return PlayerPrefs.GetString( _key ); }

	public static void SetInt( string _key, int _value ) { PlayerPrefs.SetInt( _key, _value ); }

	public static void SetFloat( string _key, float _value ) { PlayerPrefs.SetFloat( _key, _value ); }

	public static void SetString( string _key, string _value ) { PlayerPrefs.SetString( _key, _value ); }
}
