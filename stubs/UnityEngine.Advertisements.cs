// Stand-in for Unity Ads 1.x (UnityEngine.Advertisements), the ad service AdManager.cs uses:
// Initialize makes the zones ready; Show prints that the ad was shown and reports Finished
// through the options' callback on the next frame (Failed if the service was never initialized).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished, Skipped, Failed }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		internal static bool initialized;

		public static void Initialize (string appId, bool testMode)
		{
			initialized = true;
		}

		public static bool isReady (string zone)
		{
			return initialized;
		}

		public static void Show (string zone, ShowOptions options)
		{
			ShowResult result = initialized ? ShowResult.Finished : ShowResult.Failed;
			if (initialized)
				Engine.Out.WriteLine ("[Ad] shown: " + zone);
			Engine.Later (() => {
				if (options != null && options.resultCallback != null)
					options.resultCallback (result);
			});
		}
	}
}
