// Stand-in for the Soomla Store billing SDK (Soomla.Store): the market answers unpaid (a purchase starts, then ends cancelled) unless a test armed BillingStandIn.PayNextPurchase(); prices in BillingStandIn.MarketLocale (US dollars), restores what BillingStandIn.Owned lists (nothing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		public string Name, Description, ItemId;
		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
	}

	public abstract class PurchaseType { }

	public class MarketItem
	{
		public string ProductId;
		public double Price;
		public string MarketPriceAndCurrency, MarketCurrencyCode;
		public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;
		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;
		public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action OnRestoreTransactionsStarted = delegate { };
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action<int> OnUnexpectedStoreError = delegate { };
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
	}

	public static class SoomlaStore
	{
		internal static readonly Dictionary<string, PurchasableVirtualItem> Items = new Dictionary<string, PurchasableVirtualItem>();

		public static bool Initialize(IStoreAssets storeAssets)
		{
			Items.Clear();
			foreach (VirtualGood g in storeAssets.GetGoods()) Items[g.ItemId] = g;
			foreach (VirtualCurrencyPack p in storeAssets.GetCurrencyPacks()) Items[p.ItemId] = p;
			StoreEvents.OnSoomlaStoreInitialized();
			RefreshMarketItemsDetails();
			RestoreTransactions();
			return true;
		}

		public static void RefreshMarketItemsDetails() => BillingStandIn.Later(() => {
			RegionInfo region = new RegionInfo(BillingStandIn.MarketLocale.Name);
			List<MarketItem> items = new List<MarketItem>();
			foreach (PurchasableVirtualItem item in Items.Values)
			{
				if (!(item.PurchaseType is PurchaseWithMarket pwm)) continue;
				pwm.MarketItem.MarketCurrencyCode = region.ISOCurrencySymbol;
				// Prices come from the catalogue's own Price formatted in MarketLocale, not from
				// the market. For example, 0.99 gives "$0.99" and currency code USD under en-US.
				pwm.MarketItem.MarketPriceAndCurrency = pwm.MarketItem.Price.ToString("C", BillingStandIn.MarketLocale);
				items.Add(pwm.MarketItem);
			}
			StoreEvents.OnMarketItemsRefreshFinished(items);
		});

		public static void RestoreTransactions() => BillingStandIn.Later(() => {
			StoreEvents.OnRestoreTransactionsStarted();
			// Restores replay OnMarketPurchase, with empty extras, for each id in Owned that the
			// catalogue knows, and skip unknown ids, where Soomla would ask the market for past
			// purchases.
			foreach (string itemId in BillingStandIn.Owned)
				if (Items.TryGetValue(itemId, out PurchasableVirtualItem item)) StoreEvents.OnMarketPurchase(item, "", new Dictionary<string, string>());
			StoreEvents.OnRestoreTransactionsFinished(true);
		});
	}

	public static class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = SoomlaStore.Items[itemId];
			StoreEvents.OnMarketPurchaseStarted(item);
			// The market pays only when PayNextPurchase was armed, and that switch covers a single
			// purchase. Otherwise OnMarketPurchaseCancelled follows after one second, where Soomla
			// would run the store's real checkout.
			BillingStandIn.Answer(item);
		}
	}

	public class BillingStandIn : MonoBehaviour
	{
		static GameObject market;
		static bool payNext;
		static int orders;
		internal static readonly Dictionary<string, string> IssuedReceipts = new Dictionary<string, string>();
		public static CultureInfo MarketLocale = CultureInfo.GetCultureInfo("en-US");
		public static readonly HashSet<string> Owned = new HashSet<string>();

		public static void PayNextPurchase() => payNext = true;

		static BillingStandIn Market()
		{
			if (market == null)
			{
				market = new GameObject("~SoomlaMarket");
				DontDestroyOnLoad(market);
			}
			return market.GetComponent<BillingStandIn>() ?? market.AddComponent<BillingStandIn>();
		}

		internal static void Later(Action answer) => Market().StartCoroutine(AfterAFrame(answer));

		static IEnumerator AfterAFrame(Action answer)
		{
			yield return null;
			answer();
		}

		internal static void Answer(PurchasableVirtualItem item)
		{
			bool paid = payNext;
			payNext = false;
			Market().StartCoroutine(Close(item, paid));
		}

		static IEnumerator Close(PurchasableVirtualItem item, bool paid)
		{
			yield return new WaitForSeconds(1f);
			if (!paid)
			{
				Debug.Log("Soomla: purchase of " + item.ItemId + " cancelled (unpaid)");
				StoreEvents.OnMarketPurchaseCancelled(item);
				yield break;
			}
			string orderId = "GPA.STANDIN-" + (++orders).ToString("D4");
			string token = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(orderId))).ToLowerInvariant();
			string json = JsonSerializer.Serialize(new Dictionary<string, object> {
				{ "orderId", orderId },
				{ "productId", ((PurchaseWithMarket)item.PurchaseType).MarketItem.ProductId },
				{ "purchaseTime", (long)(EngineHost.Now - DateTime.UnixEpoch).TotalMilliseconds },
				{ "purchaseState", 0 },
				{ "purchaseToken", token } });
			string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
			IssuedReceipts[json] = signature;
			Debug.Log("Soomla: purchase of " + item.ItemId + " paid by the test switch, order " + orderId);
			StoreEvents.OnMarketPurchase(item, "", new Dictionary<string, string> {
				{ "orderId", orderId }, { "purchaseToken", token }, { "originalJson", json }, { "signature", signature } });
		}
	}
}
