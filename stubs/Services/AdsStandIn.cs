// Stand-in for the ads SDK (interstitial ads): no network, so no ad is ever available or shown. The shown/closed
// callbacks exist for the game to subscribe; only a test's own call fires them.
using System;
using UnityEngine;

namespace Services
{
	public static class AdsStandIn
	{
		public static Action onAdShown;
		public static Action onAdClosed;

		// Answers through onLoaded whether an ad could be loaded: never here.
		public static void requestAd(string placement, Action<bool> onLoaded)
		{
			Debug.Log("Ads: no ad available for '" + placement + "'");
			if (onLoaded != null)
			{
				onLoaded(false);
			}
		}

		// Returns whether an ad was shown: never here.
		public static bool showAd(string placement)
		{
			Debug.Log("Ads: no ad to show for '" + placement + "'");
			return false;
		}
	}
}
