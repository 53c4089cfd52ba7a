/*
 * Keeps one persistent object alive across scenes. On its first Start it writes default values for
 * missing encrypted preference keys and starts Unity Ads where ads are supported. StartLoad stores
 * the target scene in the shared SceneLoaderDataHandler and then runs two chained coroutines. The
 * first loads the Loading scene and tears down the caller's scene logic. The second loads the
 * target scene, tears down the loading scene's logic and resets the stored target to Empty.
 */
using System.Collections;
using UnityEngine;

using System;
using UnityEngine.Advertisements;
public class SceneLoaderScript : SingletonMonoBehaviour < SceneLoaderScript >
{
	private const string UNITY_ADS_GAME_ID = "YOUR_UNITY_ADS_GAME_ID";

	/// <summary>
	/// Each key listed here is set to 0 in Start only if it is absent, so values already saved are
	/// left as they are.
	/// </summary>
	private static readonly string[] zeroIntPrefsKeys_ =
	{
		"736IV4NE", "28ON3XT1", "GRA7J783", "4C0885N4", "UO075Q12", "2V17332M", "0LGSEUK8", "WA155U01",
		"S0E34Y8E", "Y1A66X07", "X7V7T03E", "H0ORH00X", "5GR3GSGX", "J7TONNQU", "628Q6K8O", "2USDV074",
		"J2MD2JVR", "SKSMK41D", "5W7S2287", "VBC585DN", "832CKW0F", "QEFA8S32", "55G56A06", "E74G1P33",
		"01218S3D", "3K8EL1P0", "7402L5BR", "RR0VC6CQ", "4YXX0YPG", "57M78E34", "B7083428", "R446TO6J",
		"1865BCX8", "S1308R76", "0O57348B", "XC2FK18W", "6YVGT5E5", "76TT4477", "6SQEV4I5", "2G542M3D",
		"8LPJEE4P", "0UM86V21", "887H5V82", "E2ADQX74", "637RG6O2", "5AW4S3TF", "V07545U0", "W57WCI4U",
		"4FL1EBMC", "5K1S67A2", "AJ2ERN14", "H14K1B5V", "E2517IBM", "6N52FN35", "M01FJ3NH", "52Q01454",
		"7VQ886Q0", "01UE82TY", "5R2452R2", "PQRR4QCH", "I2B3543C", "JBSSBHCW", "00AJ825C", "GFTJX85N",
		"442G10KW", "R82Y0L0B", "5H6IY276", "6R6P6222", "Y5514P20", "80OMD0G8", "OY710FK3", "YL8C33PA",
		"3W4I6IY7", "A028D1X8", "6AP8MH36", "7QBI62W1", "74L452BR", "61U3K7FL", "HVAQ2356", "6L6XH6DD",
		"S5J4B25R", "8T67Q81W", "G2Y7RO52", "IXM28QST", "Y0SK56IR", "R8J5M60U", "EP6AQJ53", "171D65WB",
		"14W31C16", "T1P3LC65", "J7LKJ4P6", "XJ04P3A5", "8B050K7Q", "71KB66VB", "L8A423A2", "E42P0M26",
		"DFXH22P6", "A1KNY73T", "FYI0806B", "2T288B21", "N1242H1K", "3452JJPJ", "6RY1R4NY", "4L23LK22",
		"GY8MJ8JW", "K157357Y", "Q4UA55Y3", "823KONW3", "W4QIDR1J", "0F886SRK", "C28QH15A", "06KL55LR",
		"MVE35P1P", "685460I2", "T5RK6SD8", "H814K6DW", "B44WDON3", "C5LCKT2G", "5G0R0P6T", "AN615307",
		"841QCW2K", "I76B16RI", "N613JU08", "NQD7IVO4", "7QI7P58H", "1T8XB554", "137LL126", "4M171L70",
		"PD7MQ6X3", "Q04GG7P6", "C4MQGW55", "M3LRQ72J", "XLQ0N000", "7J77IK5N", "BAY4N7BO", "47RD8318",
		"5215QQWR", "M0634520", "D7HC15U8", "N5AA2O53", "8WE60J3A", "0Q7171KH", "5S7T5V8E", "TW44D330",
		"J7ND8P24", "75W76437", "3RA18EYO", "ED6VD28K", "LN4JNF33", "28S3ML22", "2RELAJIB", "6CCL338R",
		"THMRR668", "PV3OIAM0", "83CQ0XYN", "8AV47T2M", "5AJIE22B", "D11Y7733", "24Y7D2T0", "L43R4I4J",
		"WO2V67J3", "3B5040RD", "3NY3J110", "N773QTK8", "Q6NUS574", "S2V7P12X", "8CB2EH7B", "TNMA28N4",
		"0BHF3T8K", "48N7DQ13", "21XV30B2", "R3H53W1P", "7N6BSXDR", "KS6A113E", "GS6G23JT", "CI3UT41H",
		"8HIK5QT2", "2718P5RT", "4TS3V4CQ", "B172W61O", "0D33FJE0", "30L0NI73", "2HT68405", "430IJL1D",
		"6Q4W5FYX", "1ERD2163", "WAKXVA83", "7L6SYA31", "KOY64P7W", "488F7MS1", "BXNJ1ILY", "2WQ2GYFM",
		"AE4045HA", "PPGSN3SN", "7737S243", "85HGF12I", "M682J26D", "SH78KXI0", "AOHCYY8F", "352UI6T5",
		"LYQ508OJ", "0G0L344Q", "MWU6DH5P", "POOOMD4K", "56UGG272", "1Y07LO7M", "XXSS6602", "JCK0JQ5A",
		"42QUH3YD", "5E07Y636", "5M62N3ME", "8833IO4O", "HSGE1JY8", "5UXLY1FX", "01R8330H", "42TJM2NC",
		"VNMER7GJ", "C7L7K02D", "Y0F58G50", "PI65C2IG", "01K47JNB", "IW4E031W", "4PX4RUMW", "3HH1JFY5",
		"Y5EW60PX", "K73X8G84", "68T8P3X1", "160P2WQE", "KOW0B72I", "73YAY1BP", "U2N8LW8H", "QIW656BL",
		"6XK0XF8Y", "84HV8B04", "M61B2828", "E341JAK8", "QAWK67UO", "CW5CLOR5", "5I82PTUQ", "5863V65D",
		"21D4ASMK", "TU63YRDO", "661S1LDA"
	};

	private SceneLoaderDataHandler cashedDataHandler_;
	/// <summary>
	/// Looks up the singleton on first use and caches it. While the instance is still missing it
	/// retries on every access and logs an error each time, then returns null.
	/// </summary>
	private SceneLoaderDataHandler dataHandler_
	{
		get
		{
			if ( cashedDataHandler_ == null )
			{
				cashedDataHandler_ = SceneLoaderDataHandler.instance;
			}
			if ( cashedDataHandler_ == null )
			{
				Log.OutputError( "SceneLoaderScript :: SceneLoaderDataHandler : Can not found SceneLoaderDataHandler Instance" );
			}
			return cashedDataHandler_;
		}
	}

	private void Start()
	{
		// The coroutines below run on this object across two level loads, and Unity stops a
		// coroutine when its object is destroyed, so this object must outlive each scene switch.
		DontDestroyOnLoad( this );

		// Every default below is written only when its key is missing, so settings the player has
		// changed survive restarts.
		if( !EncryptedPlayerPrefs.HasKey( "JCX84T82" ) )
		{
			EncryptedPlayerPrefs.SetFloat( "JCX84T82", AudioPlayerScript.maxVolume );
		}

		if( !EncryptedPlayerPrefs.HasKey( "Q2QB327C" ) )
		{
			EncryptedPlayerPrefs.SetFloat( "Q2QB327C", AudioPlayerScript.maxVolume );
		}
		if( !EncryptedPlayerPrefs.HasKey( "E3JG8NVT" ) )
		{
			EncryptedPlayerPrefs.SetFloat( "E3JG8NVT", DJListSceneDataHandler.settingNoteSynchroDefault );
		}

		if( !EncryptedPlayerPrefs.HasKey( "5420K47H" ) )
		{
			EncryptedPlayerPrefs.SetString( "5420K47H", AppReference.eVibrateSetting.low.ToString() );
		}
		if( !EncryptedPlayerPrefs.HasKey( "50W7WD5H" ) )
		{
			EncryptedPlayerPrefs.SetString( "50W7WD5H", DJListSceneDataHandler.settingUseVoiceEffectDefault.ToString() );
		}
		if( !EncryptedPlayerPrefs.HasKey( "30Q6X46X" ) )
		{
			EncryptedPlayerPrefs.SetString( "30Q6X46X", DJListSceneDataHandler.settingUseBGEffectDefault.ToString() );
		}

		// On a first run this writes 0 under every listed key. On later runs it only checks that
		// each key exists.
		foreach( string key in zeroIntPrefsKeys_ )
		{
			if( !EncryptedPlayerPrefs.HasKey( key ) )
			{
				EncryptedPlayerPrefs.SetInt( key, 0 );
			}
		}

		if( Advertisement.isSupported )
		{
			// The second argument is test mode, passed as false.
			Advertisement.Initialize( UNITY_ADS_GAME_ID, false );
		}
	}

	public void StartLoad( AppReference.eSceneType _nextSceneType , InterfaceSceneLogic _currentSceneInstance )
	{
		// Empty is the value ClearLoadInfo_ writes once a transition has finished, so a request
		// for Empty is logged as an error and ignored.
		if( AppReference.eSceneType.Empty.Equals( _nextSceneType ) )
		{
			Log.OutputError( "SceneLoaderScript :: Loading Information Not Ready." );
			return;
		}

		// A request made while a level is already loading is dropped without a log, so
		// nextSceneType is not overwritten partway through a transition.
		if( Application.isLoadingLevel )
		{
			return;
		}

		// This must be stored before the coroutine starts, because AsyncSceneLoad_ reads it only
		// after the Loading scene has arrived.
		dataHandler_.nextSceneType = _nextSceneType;

		// Started by name with the caller's scene logic as its single argument.
		StartCoroutine( "AsyncPrepareLoad_" , _currentSceneInstance );
	}

	private IEnumerator AsyncPrepareLoad_( InterfaceSceneLogic _currentSceneInstance )
	{
		AsyncOperation async = Application.LoadLevelAsync( AppReference.GetSceneString( AppReference.eSceneType.Loading ) );

		yield return async;

		// A null caller is accepted, and then nothing is torn down. Otherwise its elements are
		// disabled before its object is destroyed, once the Loading scene is active.
		if( _currentSceneInstance != null )
		{
			_currentSceneInstance.DisableSceneElements();

			GameObject.Destroy( _currentSceneInstance.GetGameObject() );
		}

		StartCoroutine( "AsyncSceneLoad_" );

		yield break;
	}

	private IEnumerator AsyncSceneLoad_()
	{
		// Loads the target that StartLoad stored in the data handler.
		AsyncOperation async = Application.LoadLevelAsync( AppReference.GetSceneString( dataHandler_.nextSceneType ) );

		yield return async;

		// Expects the Loading scene to have created its logic singleton, and tears it down the
		// same way as the previous scene.
		AbstractSceneLogicScript < LoadingSceneLogicScript >.instance.DisableSceneElements();

		GameObject.Destroy( AbstractSceneLogicScript < LoadingSceneLogicScript >.instance.gameObject );

		// Resetting the target to Empty leaves no pending scene behind after the transition.
		ClearLoadInfo_();

		yield break;
	}

	private void ClearLoadInfo_()
	{
		dataHandler_.nextSceneType = AppReference.eSceneType.Empty;
	}
}
