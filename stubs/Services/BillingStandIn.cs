// Stand-in for the store's billing SDK (in-app purchases): initialises when asked and answers that nothing was bought,
// as nothing can be bought here. Stand-in-only: reachable = false makes the store keep silent, as with no network.
using System;
using UnityEngine;

namespace Services
{
	public static class BillingStandIn
	{
		public static bool reachable = true;

		public static void initialize(string[] productIds, Action onInitialized, Action<string> onFailed)
		{
			if (!reachable)
			{
				Debug.Log("Billing: no answer");
				return;
			}
			Debug.Log("Billing: initialised with " + productIds.Length + " products");
			if (onInitialized != null)
			{
				onInitialized();
			}
		}
	}
}
