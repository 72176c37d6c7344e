/*
 * Covers runic dust: the store screen, market purchases and restores through Soomla and
 * BillingStandIn, and RunicDust's balance check. OpenRunicStore reaches the Buy Runic tab with
 * taps at fixed coordinates. Purchases are either tapped in the store or raised directly as
 * StoreEvents; BillingStandIn decides whether a tapped purchase is paid. RunicDust keeps a hash
 * beside its balance and resets the balance to zero when the two disagree. The market locale and
 * the owned-products set are put back in finally blocks, since billing state is shared by every
 * test in the process.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using Xunit;
using static Game;

// Issue 16: the runic store, purchases through the billing stand-in and receipt validation, restores, RunicDust's tamper check.
public class RunicTests
{
	static void OpenRunicStore()
	{
		Game.Home();
		// The Store button sits at (360,1200) and the Buy Runic tab at (590,328). Each tap gets
		// half a second to open its screen.
		EngineHost.Tap(360, 1200); // Store
		EngineHost.Wait(0.5f);
		EngineHost.Tap(590, 328); // Buy Runic tab
		EngineHost.Wait(0.5f);
		// The screen text is passed as the failure message, so a wrong screen shows what was drawn
		// instead.
		Assert.True(Shows("Buy Runic"), EngineHost.ScreenText());
	}

	[Fact]
	public void BuyRunicListsTheFourPacksAtTheMarketsLocalPrices()
	{
		Game.Start();
		CultureInfo de = CultureInfo.GetCultureInfo("de-DE");
		// German formatting puts the decimal comma and euro sign into the prices the store should
		// show.
		BillingStandIn.MarketLocale = de;
		try
		{
			// Market details are refreshed while the locale is German, before the store opens, so
			// the listed prices come out localized.
			SoomlaStore.RefreshMarketItemsDetails();
			EngineHost.Wait(0.5f);
			OpenRunicStore();
		}
		finally { BillingStandIn.MarketLocale = CultureInfo.GetCultureInfo("en-US"); }
		foreach ((string title, string amount, double price) in new[] { ("Pouch of Runic", "300", 2.99), ("Bag of Runic", "1000", 8.99), ("Chest of Runic", "2500", 19.99), ("Vault of Runic", "7000", 49.99) })
		{
			Assert.True(Shows(title));
			Assert.True(Shows(amount));
			// "C" with de-DE turns 2.99 into "2,99 €", the format each pack's price must appear
			// in.
			Assert.True(Shows(price.ToString("C", de)));
		}
	}

	[Fact]
	public void AnUnpaidPurchaseEndsCancelledOffersARetryAndGrantsNothing()
	{
		OpenRunicStore();
		int runic = RunicDust.GetRunic();
		// No PayNextPurchase call is made first, so this purchase goes unpaid.
		EngineHost.Tap(211, 570); // Pouch of Runic
		EngineHost.Wait(0.5f);
		// The screens follow a timetable: "In Progress" at 0.5 s, "Purchase Cancelled" by 1.5 s,
		// and the explanation by 3.5 s.
		Assert.True(Shows("In Progress"), EngineHost.ScreenText());
		EngineHost.Wait(1f);
		Assert.True(Shows("Purchase Cancelled"), EngineHost.ScreenText());
		EngineHost.Wait(2f);
		Assert.True(Shows("The transaction\nwas cancelled,\nno money was removed\nfrom your account"), EngineHost.ScreenText());
		TapText("Retry");
		Assert.True(Shows("In Progress"), EngineHost.ScreenText());
		// The retry also runs out unpaid. " X" then closes the popup, and the balance must be
		// unchanged.
		EngineHost.Wait(3.5f);
		TapText(" X");
		EngineHost.Wait(1f);
		Assert.Equal(runic, RunicDust.GetRunic());
	}

	[Fact]
	public void APaidPurchaseIsValidatedAndGrantsThePacksRunic()
	{
		OpenRunicStore();
		int runic = RunicDust.GetRunic(), bought = GameData.iAPsPurchased;
		// Marks the next purchase as paid, so tapping the Bag pack at (510,570) completes.
		BillingStandIn.PayNextPurchase();
		EngineHost.Tap(510, 570); // Bag of Runic
		EngineHost.Wait(1.3f);
		Assert.True(Shows("Success!"), EngineHost.ScreenText());
		// The Bag pack adds exactly 1000 runic and counts one more purchase.
		Assert.Equal(runic + 1000, RunicDust.GetRunic());
		Assert.Equal(bought + 1, GameData.iAPsPurchased);
		EngineHost.Wait(0.7f);
		// Two seconds after the tap, the RunicPurchased particle effect must be playing.
		Assert.True(GameObject.Find("RunicPurchased(Clone)").GetComponent<ParticleSystem>().isPlaying); // the runic shower
		EngineHost.Wait(3f);
	}

	[Fact]
	public void AReceiptTheStoreNeverIssuedIsRefusedAndGrantsNothing()
	{
		OpenRunicStore();
		int runic = RunicDust.GetRunic();
		// The item is built by hand with the small pack's product id and cost, without a tap in
		// the store.
		var item = new SingleUseVG("Runic SMALL", "", "runic_small", new PurchaseWithMarket("com.fentetix.pickcrafterapp.runic_small", 2.99));
		StoreEvents.OnMarketPurchaseStarted(item);
		EngineHost.Wait(0.5f);
		// The receipt's order id and signature never came from BillingStandIn. Validation refuses
		// it, so "Purchase Failed" shows and no runic is added.
		StoreEvents.OnMarketPurchase(item, "", new Dictionary<string, string> { { "originalJson", "{\"orderId\":\"GPA.FORGED\"}" }, { "signature", "forged" } });
		EngineHost.Wait(0.5f);
		Assert.True(Shows("Purchase Failed"), EngineHost.ScreenText());
		Assert.Equal(runic, RunicDust.GetRunic());
		EngineHost.Wait(3f);
	}

	[Fact]
	public void ThePacksMapToTheirProductsAndAmounts()
	{
		// Each row holds a pack, its Soomla id, its runic reward and its cost in cents, so
		// RunicSmall costs 299 cents, or 2.99.
		var packs = new[] { (Struts.IAP.RunicSmall, "runic_small", 300, 299), (Struts.IAP.RunicMed, "runic_med", 1000, 899), (Struts.IAP.RunicLarge, "runic_large", 2500, 1999), (Struts.IAP.RunicXLarge, "runic_xlarge", 7000, 4999) };
		foreach ((Struts.IAP iap, string id, int runic, int cents) in packs)
		{
			Assert.Equal(id, Struts.SoomlaIDforIAP(iap));
			Assert.True(Struts.IAPforSoomlaID(id, out Struts.IAP found));
			Assert.Equal(iap, found);
			// A market product id is the store prefix followed by the Soomla id.
			Assert.Equal(iap, Struts.IAPforProductID("com.fentetix.pickcrafterapp." + id));
			Assert.Equal(runic, Struts.RunicRewardForIAP(iap));
			Assert.Equal(cents, Struts.CostIntForIAP(iap));
			Assert.False(Struts.checkForDeprecatedIAPfromSoomlaID(id, out _));
		}
		// An id outside the pack table gives false.
		Assert.False(Struts.IAPforSoomlaID("bonepickaxe", out _));
	}

	[Fact]
	public void RestoringTransactionsGivesBackTheOldPickaxesButNoRunic()
	{
		Game.Start();
		int runic = RunicDust.GetRunic(), bw = (int)Pickaxe.BlackAndWhite, doubler = GameData.BlockDoublerLevel, level = GameData.pickaxeLevels[bw];
		bool unlocked = GameData.pickaxesUnlocked[bw];
		// The owned set lists the pickaxe, the doubler and a runic pack. After the restore, only
		// the first two come back; the pack adds no runic.
		BillingStandIn.Owned.UnionWith(new[] { "bwpickaxe", "block_doubler", "runic_small" });
		try
		{
			SoomlaStore.RestoreTransactions();
			EngineHost.Wait(1f);
		}
		finally { BillingStandIn.Owned.Clear(); }
		Assert.False(PickaxeController.IsLocked(Pickaxe.BlackAndWhite));
		Assert.True(GameData.BlockDoublerLevel >= 1);
		Assert.Equal(runic, RunicDust.GetRunic());
		// Nine seconds let the restored pickaxe's spin-in finish before the values are put back.
		EngineHost.Wait(9f); // the pickaxes' spin-in
		GameData.BlockDoublerLevel = doubler; // as it was for the other tests
		GameData.pickaxesUnlocked[bw] = unlocked;
		GameData.pickaxeLevels[bw] = level;
	}

	[Fact]
	public void RunicWhoseHashDoesNotMatchIsResetAndSpendingChecksTheBalance()
	{
		Game.Start();
		RunicDust.AwardRunic(40);
		RunicDust.GetRunicAndHash(out int runic, out string hash);
		// Spending one more than the balance fails and takes nothing.
		Assert.False(RunicDust.SpendRunic(runic + 1, Struts.ItemType.Chest));
		Assert.Equal(runic, RunicDust.GetRunic());

		// A balance of 500 more than the hash was made for no longer matches it, so the balance
		// resets to 0.
		RunicDust.SetupRunic(runic + 500, hash); // a save edited by hand
		Assert.Equal(0, RunicDust.GetRunic());

		RunicDust.AwardRunic(40);
		// Writing the private field through reflection changes the balance without updating its
		// hash. The next spend finds the mismatch, refuses, and resets the balance to 0.
		typeof(RunicDust).GetField("_runic", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 9999); // memory edited
		Assert.False(RunicDust.SpendRunic(100, Struts.ItemType.Chest));
		Assert.Equal(0, RunicDust.GetRunic());
	}
}
