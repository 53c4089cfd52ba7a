// Stand-in for Unity Ads (namespace UnityEngine.Advertisements). Ads are a service that is not
// rebuilt here: once initialized, an ad is always ready, and showing one shows a blank ad that
// finishes at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		private static bool initialized_;

		public static bool isSupported { get { return true; } }

		public static void Initialize( string _appId, bool _testMode )
		{
			initialized_ = true;
		}

		public static bool isReady( string _zoneId = null )
		{
			return initialized_;
		}

		public static void Show( string _zoneId = null, ShowOptions _options = null )
		{
			Console.WriteLine( "[ad] a blank ad" + ( null == _zoneId ? string.Empty : " (" + _zoneId + ")" ) + " is shown and finishes" );
			if( null != _options && null != _options.resultCallback ) _options.resultCallback( ShowResult.Finished );
		}
	}
}
