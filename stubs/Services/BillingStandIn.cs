// Stand-in for the store's billing SDK (in-app purchases): initialises when asked with the caller's product list and
// answers that nothing was bought; a purchase fails as the store cannot be reached. Stand-in-only: recordPurchaseForTest,
// which only tests call, records a purchase on the account; reachable = false makes the store keep silent, as with no network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
	public static class BillingStandIn
	{
		static readonly List<string> _products = new List<string>();
		static readonly List<string> _owned = new List<string>();

		public static bool isInitialized { get; private set; }

		public static bool reachable = true;

		public static List<string> products
		{
			get { return _products; }
		}

		public static void initialize(string[] productIds, Action onInitialized, Action<string> onFailed)
		{
			if (!reachable)
			{
				Debug.Log("Billing: no answer");
				return;
			}
			_products.Clear();
			_products.AddRange(productIds);
			isInitialized = true;
			Debug.Log("Billing: initialised with " + _products.Count + " products");
			if (onInitialized != null)
			{
				onInitialized();
			}
		}

		// The products of the list that the account owns.
		public static string[] getPurchases()
		{
			return _owned.FindAll(x => _products.Contains(x)).ToArray();
		}

		public static void purchase(string productId, Action<string> onPurchased, Action<string, string> onFailed)
		{
			string error = isInitialized ? "store unavailable" : "not initialised";
			Debug.Log("Billing: purchase of '" + productId + "' failed: " + error);
			if (onFailed != null)
			{
				onFailed(productId, error);
			}
		}

		public static void recordPurchaseForTest(string productId)
		{
			if (!_owned.Contains(productId))
			{
				_owned.Add(productId);
			}
		}
	}
}
