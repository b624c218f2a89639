// Stand-in for the OpenIAB store billing. It answers unpaid: a purchase fails, unless a test's own call
// to PayForTests makes the store pay. What is bought stays in the inventory until it is consumed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public class Purchase
	{
		public string Sku;
	}

	public class Inventory
	{
		internal Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase> ();
		public bool HasPurchase (string sku) { return purchases.ContainsKey (sku); }
		public Purchase GetPurchase (string sku) { return purchases [sku]; }
	}

	public enum OptionsVerifyMode { VERIFY_EVERYTHING }

	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public int checkInventoryTimeoutMs, discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames, availableStoreNames;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "google", STORE_YANDEX = "yandex", STORE_SLIDEME = "slideme";
	}

	public static class OpenIABEventManager
	{
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, consumePurchaseFailedEvent;
		public static Action<Inventory> queryInventorySucceededEvent;
		public static Action<Purchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
		public static Action<int, string> purchaseFailedEvent;
	}

	public static class OpenIAB
	{
		static Dictionary<string, string> skus = new Dictionary<string, string> ();
		static Inventory owned = new Inventory ();
		static bool pays;

		/// <summary>For tests only: whether the store takes the payment.</summary>
		public static void PayForTests (bool paid) { pays = paid; }

		public static void mapSku (string sku, string storeName, string storeSku)
		{
			skus [sku] = storeSku;
			Debug.Log ("OpenIAB: " + sku + " mapped on " + storeName);
		}

		public static void init (Options options)
		{
			Debug.Log ("OpenIAB: billing started on " + string.Join (", ", options.availableStoreNames));
			// Always reports billing supported, at once; the real library first binds to a store
			// and may report it unsupported.
			OpenIABEventManager.billingSupportedEvent?.Invoke ();
		}

		public static void purchaseProduct (string sku, string developerPayload)
		{
			if (!pays || !skus.ContainsKey (sku))
			{
				OpenIABEventManager.purchaseFailedEvent?.Invoke (1, sku + " was not paid");
				return;
			}
			owned.purchases [sku] = new Purchase { Sku = sku };
			OpenIABEventManager.purchaseSucceededEvent?.Invoke (owned.purchases [sku]);
		}

		public static void queryInventory (string[] inAppSkus = null)
		{
			OpenIABEventManager.queryInventorySucceededEvent?.Invoke (new Inventory { purchases = new Dictionary<string, Purchase> (owned.purchases) });
		}

		public static void consumeProduct (Purchase purchase)
		{
			// Succeeds for any purchase, even one never bought; the real store reports a failure.
			owned.purchases.Remove (purchase.Sku);
			OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke (purchase);
		}
	}
}
