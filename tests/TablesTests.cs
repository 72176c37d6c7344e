/*
 * Checks the game's tables: which blocks each biome yields and how the inventory names and ranks
 * them, the winter season adding Candy as a rare, which currency each pickaxe price draws from,
 * and that the store catalogue and the IAP enum map to each other both ways. Tests that change
 * prestige or season data put them back in finally. The pickaxe test ends by making Wood active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using Xunit;

// Issue 3: the rules the game's tables (Struts, Inventory, BlockIndex, Pickaxe) carry that jobs rest on.
public class TablesTests
{
	/// <summary>
	/// The nine regular biomes; Winter is built separately in the season test.
	/// </summary>
	static Biome[] Biomes() => new Biome[] { new Plain(), new Desert(), new Snow(), new Cave(), new Nether(), new Mesa(), new Jungle(), new Ocean(), new Moon() };

	/// <summary>
	/// Maps each current block to its real block and leaves out Runic, so Runic needs no inventory
	/// row.
	/// </summary>
	static HashSet<BlockIndex> Yields(Biome biome) =>
		biome.currentBlocks.Select(b => Block.CurrentBlockToRealBlock(b.BlockType)).Where(b => b != BlockIndex.Runic).ToHashSet();

	[Fact]
	public void EveryBlockABiomeYieldsIsKeptByNameAndTheChestsBlocksOfABiomeAreMinedThere()
	{
		Game.Start();
		foreach (Biome biome in Biomes())
		{
			int at = (int)biome.biomeLocation;
			HashSet<BlockIndex> yields = Yields(biome);
			foreach (BlockIndex block in yields)
			{
				int row = Inventory.GetInventoryIndexForBlock(block);
				Assert.True(row >= 0, block + " has no inventory row");
				Assert.False(string.IsNullOrEmpty(Inventory.getName(row)));
				// A block must not count as a later biome's than the one it is mined in.
				Assert.True(Inventory.BiomeIndexForBlock(block) <= at, block + " mined in " + biome.biomeLocation + " counts as a later biome's");
			}
			// A biome's new rares are the rares up to it minus the rares up to the biome before.
			// The first biome subtracts nothing.
			List<BlockIndex> newRares = Inventory.Rare_UpToBiome(biome.biomeLocation).Except(at == 0 ? new List<BlockIndex>() : Inventory.Rare_UpToBiome((Struts.Biomes)(at - 1))).ToList();
			// Assert.Subset takes the superset first, so every common and every new rare must be
			// among the blocks the biome yields.
			Assert.Subset(yields, Inventory.Common_FromBiome(biome.biomeLocation).ToHashSet());
			Assert.Subset(yields, newRares.ToHashSet());
		}
	}

	[Fact]
	public void InWinterCandyIsATundraRareUntilTheSeasonEnds()
	{
		Game.Start();
		Assert.DoesNotContain(BlockIndex.Candy, Inventory.Rare_UpToBiome(Struts.Biomes.Moon));
		try
		{
			// The event string is "winter:" followed by an expiry in Unix seconds, here 30 days
			// ahead.
			GameData.specialEventList = "winter:" + DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds();
			GameData.ProcessVersionAndEvents();
			Assert.Contains(BlockIndex.Candy, Yields(new Winter()));
			// Rare up to Snow but not up to Desert: Candy joins the rares at Snow.
			Assert.Contains(BlockIndex.Candy, Inventory.Rare_UpToBiome(Struts.Biomes.Snow));
			Assert.DoesNotContain(BlockIndex.Candy, Inventory.Rare_UpToBiome(Struts.Biomes.Desert));
			Assert.True(Inventory.IsBlockRare(BlockIndex.Candy));
		}
		finally
		{
			// Clears the season even on failure, so later tests run without winter.
			GameData.specialEventList = string.Empty;
			GameData.ProcessVersionAndEvents();
		}
		Assert.DoesNotContain(BlockIndex.Candy, Inventory.Rare_UpToBiome(Struts.Biomes.Moon));
	}

	[Fact]
	public void ARunicPriceIsPaidFromRunicDustAndABlockPriceFromThatBlockToTheLastOne()
	{
		Game.Start();
		int prestige = PrestigeController.Level;
		PrestigeController.SetupPrestige(1);
		try
		{
			PickaxeController.UnlockPickaxe(Pickaxe.Torch);
			GameData.pickaxeLevels[(int)Pickaxe.Torch] = 1;
			// Empties runic dust so the balance is exactly what the next lines award.
			RunicDust.SpendRunic(RunicDust.GetRunic(), Struts.ItemType.None);
			RunicDust.AwardRunic(49);
			GameData.activeBlockInventory[(int)BlockIndex.Runic] = 1000; // the Runic block slot is no runic dust
			// 49 runic fails and spends nothing, while 50 succeeds and leaves 0, so the Torch
			// upgrade from level 1 to 2 costs exactly 50 runic.
			Assert.False(GameData.upgradePickaxeWithBlock(Pickaxe.Torch));
			Assert.Equal(49, RunicDust.GetRunic());
			RunicDust.AwardRunic(1);
			Assert.True(GameData.upgradePickaxeWithBlock(Pickaxe.Torch));
			Assert.Equal(0, RunicDust.GetRunic());
			Assert.Equal(1000, GameData.activeBlockInventory[(int)BlockIndex.Runic]);
			Assert.Equal(2, PickaxeController.GetLevel(Pickaxe.Torch));
		}
		finally { PrestigeController.SetupPrestige(prestige); }
		UnityEngine.EngineHost.Wait(6f);

		GameData.pickaxeLevels[(int)Pickaxe.Glass] = 0;
		// 99 Glass fails and 100 succeeds, leaving 0, so the Glass pickaxe's block price is
		// exactly 100.
		GameData.activeBlockInventory[(int)BlockIndex.Glass] = 99;
		Inventory.ItemCost cost = new Inventory.ItemCost(PickaxeController.GetPurchaseBlock(Pickaxe.Glass), PickaxeController.GetBlockCost(Pickaxe.Glass));
		Assert.False(GameData.purchasePickaxeWithBlock(Pickaxe.Glass, cost));
		Assert.Equal(99, GameData.activeBlockInventory[(int)BlockIndex.Glass]);
		GameData.activeBlockInventory[(int)BlockIndex.Glass] = 100;
		Assert.True(GameData.purchasePickaxeWithBlock(Pickaxe.Glass, cost));
		Assert.Equal(0, GameData.activeBlockInventory[(int)BlockIndex.Glass]);
		Assert.True(PickaxeController.IsUnlocked(Pickaxe.Glass));
		UnityEngine.EngineHost.Wait(9f);
		PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false);
	}

	[Fact]
	public void EachRunicPackInTheStoreCatalogueMapsBothWaysAtItsPriceAndNoOtherGoodDoes()
	{
		// The catalogue type is looked up by name in the game's assembly; passing true lets
		// Activator use a non-public constructor.
		IStoreAssets catalogue = (IStoreAssets)Activator.CreateInstance(typeof(GameData).Assembly.GetType("Soomla.Store.pStoreAssets"), true);
		List<Struts.IAP> packs = new List<Struts.IAP>();
		foreach (VirtualGood good in catalogue.GetGoods())
		{
			// The cast requires every good in the catalogue to be bought through the market.
			MarketItem market = ((PurchaseWithMarket)good.PurchaseType).MarketItem;
			if (Struts.IAPforSoomlaID(good.ItemId, out Struts.IAP iap))
			{
				packs.Add(iap);
				Assert.Equal(good.ItemId, Struts.SoomlaIDforIAP(iap));
				Assert.Equal(iap, Struts.IAPforProductID(market.ProductId));
				// The market price times 100, rounded, must equal the stored cost; for example,
				// 0.99 gives 99.
				Assert.Equal((int)Math.Round(market.Price * 100), Struts.CostIntForIAP(iap));
			}
			else
				Assert.Null(Struts.IAPforProductID(market.ProductId));
		}
		// The sorted packs must equal the enum's values, so each IAP appears exactly once in the
		// catalogue.
		Assert.Equal(Enum.GetValues<Struts.IAP>(), packs.OrderBy(p => p));
	}
}
