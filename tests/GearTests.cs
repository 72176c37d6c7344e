using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// Buying gear and items in the store's Buy Gear tab, the gear collection (inventory Gear tab) and statistics.
public class GearTests : IDisposable
{
	readonly bool[] biomesWere;

	// Each test starts calm (Game.Home: no popup, mob, fire or mob roll on the way); its end gives back the biomes.
	public GearTests()
	{
		Game.Home();
		// Cloned so that Dispose can put back the biomes each test unlocks or locks.
		biomesWere = (bool[])GameData.biomesUnlocked.Clone();
		Assert.False(GameData.isOnFire);
		ClearGear();
	}

	/// <summary>
	/// xUnit builds a new GearTests for each test, so this runs after every test, including failed
	/// ones.
	/// </summary>
	public void Dispose()
	{
		if (Label("Buy Gear") != null) ScrollTop(); // the store opens again where it was left
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(3f);
		// Copies into the existing array rather than assigning the clone, so code holding
		// GameData.biomesUnlocked sees the restored values.
		Array.Copy(biomesWere, GameData.biomesUnlocked, biomesWere.Length);
		ClearGear();
	}

	static EngineHost.DrawnItem Label(string text) => EngineHost.Drawn.FirstOrDefault(d => d.Kind == "label" && d.Text == text);

	// No gear, items, treasures or season; prestige 0.
	static void ClearGear()
	{
		Array.Clear(GameData.ppsEquipmentLevels);
		Array.Clear(GameData.biomeItems);
		Array.Clear(GameData.ppsCompanionLevels);
		Array.Clear(GameData.seasonalItemLevels);
		Array.Clear(GameData.chestTreasures);
		Array.Clear(GameData.seasonalTreasures);
		GameData.FuelMultiplier = GameData.LighterMultiplier = 0f;
		GameData.BlockDoublerLevel = 0;
		Season(null);
		PrestigeController.SetupPrestige(0);
		// Recomputes picksPS from the cleared gear, so the tests can assert exact PPS such as 1.0
		// after one purchase.
		GameData.updatePPS();
	}

	// A season runs while the title data's event list holds its code with a future end (null: the harvest has ended).
	static void Season(string code)
	{
		GameData.specialEventList = code == null ? "harvest:0" : code + ":4102444800";
		// The event list is read only here, so a changed list takes effect only after this call.
		GameData.ProcessVersionAndEvents();
	}

	// Unlocks the Plain biome and those named, locks the others (the test's end restores them).
	static void UnlockOnly(params Struts.Biomes[] biomes)
	{
		// Starts at 1: index 0 is never changed here.
		for (int i = 1; i < GameData.biomesUnlocked.Length; i++)
			GameData.biomesUnlocked[i] = biomes.Contains((Struts.Biomes)i);
	}

	// Game seconds until the fire goes out.
	static float FireTime()
	{
		int frames = 0;
		// Stops after 3600 frames so a fire that never goes out cannot hang the test; the result
		// is then 3600 × Step.
		while (GameData.isOnFire && frames < 3600) { EngineHost.Frame(); frames++; }
		return frames * EngineHost.Step;
	}

	// Just after the 5 s tick that counts the fire's cooldown down, so none comes in the next seconds.
	static void AfterHeatTick()
	{
		// 1000 is a marker: the loop ends on the first frame the tick changes it, or after 200
		// frames if none does.
		GameData.cooldownSecondsRemain = 1000f;
		for (int i = 0; i < 200 && GameData.cooldownSecondsRemain == 1000f; i++) EngineHost.Frame();
	}

	static void SetRunic(int amount)
	{
		int have = RunicDust.GetRunic();
		if (have > amount) RunicDust.SpendRunic(have - amount, Struts.ItemType.None);
		else if (have < amount) RunicDust.AwardRunic(amount - have);
	}

	static void Give(Inventory.ItemCost cost, int amount)
	{
		// Runic is counted by RunicDust, not in activeBlockInventory, so it is set through
		// SetRunic.
		if (cost.currencyBlock == BlockIndex.Runic) SetRunic(amount);
		else GameData.activeBlockInventory[(int)cost.currencyBlock] = amount;
	}

	static int Held(BlockIndex block) => block == BlockIndex.Runic ? RunicDust.GetRunic() : GameData.activeBlockInventory[(int)block];

	static void OpenBuyGear()
	{
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(1f);
		EngineHost.Tap(360, 1200); // Store
		EngineHost.Wait(0.5f);
		EngineHost.Tap(130, 300); // its Buy Gear tab, when another store tab was the last one open
		EngineHost.Wait(0.5f);
		// On failure the message holds the drawn screen text, to show where the taps landed.
		Assert.True(Label("Buy Gear") != null, EngineHost.ScreenText());
	}

	static void ScrollTop()
	{
		// Each drag pulls the list down; four are taken as enough to reach its top from anywhere.
		for (int i = 0; i < 4; i++) { EngineHost.Drag(360, 400, 360, 1000); EngineHost.Wait(1f); }
	}

	static EngineHost.DrawnItem ScrollTo(string title) => ScrollTo(t => t == title);

	// Scrolls the open list to its top, then down until a label that matches is well inside the frame; null if never.
	static EngineHost.DrawnItem ScrollTo(Func<string, bool> match)
	{
		ScrollTop();
		for (int i = 0; i < 25; i++)
		{
			// Only labels between y 330 and 900 count, so the button tapped 60 px below the title
			// is still on screen.
			var l = EngineHost.Drawn.FirstOrDefault(d => d.Kind == "label" && match(d.Text) && d.Rect.y >= 330 && d.Rect.y <= 900);
			if (l != null) return l;
			// Steps of 150 px, well under the 570 px window, so no row can jump past the window
			// between two checks.
			EngineHost.Drag(360, 800, 360, 650);
			EngineHost.Wait(1.5f);
		}
		return null;
	}

	// Whether the store row whose title is `row` shows `text` (its line below the title or its cost).
	static bool InRow(EngineHost.DrawnItem row, string text) =>
		EngineHost.Drawn.Any(d => d.Text == text && d.Rect.y > row.Rect.y && d.Rect.y < row.Rect.y + 100);

	// Taps the cost button of a store row.
	static void Tap(EngineHost.DrawnItem row)
	{
		// x 590 is the column of the cost buttons, 60 px below the row's title.
		EngineHost.Tap(590, row.Rect.y + 60);
		EngineHost.Wait(0.5f);
	}

	static void Buy(string title)
	{
		var row = ScrollTo(title);
		Assert.True(row != null, "no store row " + title);
		Tap(row);
	}

	[Fact]
	public void BuyingAGearLevelSpendsBlocksRaisesPPSAndShowsTheNextLevel()
	{
		// 50 Dirt is exactly the helmet's cost, so none should be left; the 7 Clay shows up as
		// "7/50" on the next row.
		GameData.activeBlockInventory[(int)BlockIndex.Dirt] = 50;
		GameData.activeBlockInventory[(int)BlockIndex.Clay] = 7;
		OpenBuyGear();
		var row = ScrollTo("Tier 1 Cloth Helmet");
		Assert.True(InRow(row, "+1 PPS") && InRow(row, "50"));
		Tap(row);

		Assert.Equal(1, GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Helmet]);
		Assert.Equal(0, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);
		// Exactly 1.0 because ClearGear left every other PPS source at zero.
		Assert.Equal(1.0, GameData.picksPS);
		Assert.True(Shows("1 pps"));
		var next = ScrollTo("Tier 1 Clay Helmet");
		Assert.NotNull(next);
		Assert.True(InRow(next, "+2 PPS") && InRow(next, "7/50"));
	}

	[Fact]
	public void GearAtItsLastLevelIsNoLongerSoldAndAnUpgradeIsRefused()
	{
		int last = PPSGear.FinalLevelForItem(Struts.PPSEquipment.Mace);
		GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Mace] = last;
		// The cost one level past the last is handed over in full, so the refusal can be checked
		// to have spent none of it.
		var cost = PPSGear.GetCostForPPS(Struts.PPSEquipment.Mace, last + 1);
		Give(cost, cost.cost);
		OpenBuyGear();
		Assert.Null(ScrollTo(t => t.Contains("Mace")));

		// Called directly because the store no longer has a row to tap.
		Assert.False(GameData.upgradePPSItem(Struts.PPSEquipment.Mace, cost));
		Assert.Equal(last, GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Mace]);
		Assert.Equal(cost.cost, Held(cost.currencyBlock));
	}

	[Fact]
	public void ABiomeItemIsSoldOnlyOnceItsBiomeIsUnlockedAndOncePerPrestigeLevel()
	{
		UnlockOnly();
		GameData.activeBlockInventory[(int)BlockIndex.Sand] = 1000;
		OpenBuyGear();
		Assert.Null(ScrollTo("Head Scarf"));
		Assert.True(Shows("Unlock biomes to\ndiscover new Gear"));
		// The direct purchase is refused too, not only hidden, while the Desert is locked.
		Assert.False(PPSBiomeItems.AttemptPurchase(Struts.BiomeItem.HeadScarf));
		Assert.Equal(1000, GameData.activeBlockInventory[(int)BlockIndex.Sand]);

		GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = true;
		OpenBuyGear();
		var row = ScrollTo("Head Scarf");
		Assert.True(InRow(row, "+45 PPS") && InRow(row, "500"));
		Tap(row);
		Assert.Equal(1, GameData.biomeItems[(int)Struts.BiomeItem.HeadScarf]);
		Assert.Equal(500, GameData.activeBlockInventory[(int)BlockIndex.Sand]);
		Assert.Equal(45.0, GameData.picksPS);
		// Once bought, the item is not offered again at this prestige level.
		Assert.Null(ScrollTo("Head Scarf"));

		PrestigeController.SetupPrestige(1);
		OpenBuyGear();
		Assert.NotNull(ScrollTo("Head Scarf Level 2"));
	}

	[Fact]
	public void FuelLighterAndBlockDoublerBuyAndTakeEffect()
	{
		// 750 Coal, 750 Gravel and 300 Runic are what the three purchases cost together; the
		// asserts below expect all of it spent.
		GameData.activeBlockInventory[(int)BlockIndex.Coal] = 750;
		GameData.activeBlockInventory[(int)BlockIndex.Gravel] = 750;
		SetRunic(300);
		OpenBuyGear();
		Buy("Fuel Level 1");
		var lighter = ScrollTo("Lighter Level 1");
		Assert.True(lighter != null, "no store row Lighter Level 1");
		// Waits out a tick first, so none lands between the Lighter purchase and the 540 s check.
		AfterHeatTick();
		Tap(lighter);
		Assert.Equal(540f, GameData.cooldownSecondsRemain, 3);
		Buy("Block Doubler");
		Assert.Equal(0.1f, GameData.FuelMultiplier, 5);
		Assert.Equal(0.1f, GameData.LighterMultiplier, 5);
		Assert.Equal(1, GameData.BlockDoublerLevel);
		Assert.Equal(0, GameData.activeBlockInventory[(int)BlockIndex.Coal]);
		Assert.Equal(0, GameData.activeBlockInventory[(int)BlockIndex.Gravel]);
		Assert.Equal(0, RunicDust.GetRunic());
		Assert.NotNull(ScrollTo("Fuel Level 2"));
		Assert.NotNull(ScrollTo("Block Tripler"));

		// the Block Doubler: one more block from each break
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(2f);
		ResourceManager.BlockLevelManager.DisenchantBlock();
		double blocks = GameData.totalBlocks;
		ResourceManager.BlockLevelManager.blockLevelHit(-1, false);
		// The doubler gives 2 blocks per break; 3 are allowed only while the Chest pickaxe is
		// active.
		Assert.InRange(GameData.totalBlocks - blocks, 2, PickaxeController.activePickaxe == Pickaxe.Chest ? 3 : 2);

		// the Lighter: a 10% shorter cooldown; Fuel: 10% more fire from the next fire on
		PickaxeHeat.onFire();
		Assert.True(GameData.isOnFire);
		Assert.Equal(540f, GameData.cooldownSecondsRemain, 3);
		// The first fire is left to burn out; only the fire after it gets Fuel's 10%.
		FireTime();
		PickaxeHeat.onFire();
		// 15 × 1.1 + 1.25 = 17.75 s, within 0.25 s.
		Assert.Equal(15f * 1.1f + 1.25f, FireTime(), 0.25f);
	}

	[Fact]
	public void InstantCreepCallsACreepAndInstantFireSetsThePickaxeOnFire()
	{
		SetRunic(30);
		OpenBuyGear();
		Buy("Instant Creep");
		Assert.True(ResourceManager.MobController.MobIsActive());
		Assert.True(ResourceManager.mainGUI.isDefaultGUI());
		// Instant Creep costs 10 of the 30 Runic; Instant Fire takes the other 20.
		Assert.Equal(20, RunicDust.GetRunic());
		ResourceManager.MobController.ClearMob();
		OpenBuyGear();
		Buy("Instant Fire");
		Assert.True(GameData.isOnFire);
		Assert.Equal(0, RunicDust.GetRunic());
		Assert.InRange(FireTime(), 60f, 62f);
	}

	[Fact]
	public void ASeasonalTreasureIsSoldInItsSeasonAndAddsItsPercentToPPS()
	{
		// 25 Pumpkin is exactly the pie's cost; the 8000 Snow shows that holding a block does not
		// bring an out-of-season item into the store.
		GameData.activeBlockInventory[(int)BlockIndex.Pumpkin] = 25;
		GameData.activeBlockInventory[(int)BlockIndex.Snow] = 8000;
		OpenBuyGear();
		// ClearGear ended the harvest, so the pie is not sold yet.
		Assert.Null(ScrollTo("Pumpkin Pie"));

		Season("harvest");
		OpenBuyGear();
		Assert.Null(ScrollTo("Snow Golem"));
		var row = ScrollTo("Pumpkin Pie");
		Assert.True(InRow(row, "+10% PPS") && InRow(row, "25"));
		Tap(row); // no gear yet: no idle hits mine a pumpkin meanwhile
		Assert.True(GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.PumpkinPie]);
		Assert.Equal(0, GameData.activeBlockInventory[(int)BlockIndex.Pumpkin]);
		GameData.biomeItems[(int)Struts.BiomeItem.ClayPot] = 1;
		GameData.updatePPS();
		// The Clay Pot's 20 PPS raised by the pie's 10%: 20 × 1.1 = 22.
		Assert.Equal(22.0, GameData.picksPS, 9);
		Assert.Null(ScrollTo("Pumpkin Pie"));
	}

	[Fact]
	public void TheRandomCompanionBuysALevel()
	{
		UnlockOnly(); // a locked biome's row closes the list, so the companion's row can scroll up into view
		// A cost below 1 means no offer has been rolled yet.
		if (GameData.randPPSitemCost < 1) GameData.generateRandomPPSForPurchase();
		var companion = (Struts.PPSCompanion)GameData.randPPSitem;
		var block = (BlockIndex)GameData.randBlockPPSitemIndex;
		GameData.activeBlockInventory[(int)block] = GameData.randPPSitemCost;
		double strength = Struts.getPPSCompanionStrength(companion);
		OpenBuyGear();
		var row = ScrollTo(companion.ToString());
		// The strength is formatted the way the row prints it, e.g. "+25 PPS".
		Assert.True(InRow(row, "+" + strength + " PPS"));
		Tap(row);
		Assert.Equal(1, GameData.ppsCompanionLevels[(int)companion]);
		Assert.Equal(0, GameData.activeBlockInventory[(int)block]);
		Assert.Equal(strength, GameData.picksPS);
		Assert.True(GameData.randPPSitemCost > 0);
	}

	[Fact]
	public void TooFewBlocksIsRefusedAndRepeatedTriesShowTheFlyby()
	{
		GameData.activeBlockInventory[(int)BlockIndex.Dirt] = 3;
		OpenBuyGear();
		var row = ScrollTo("Tier 1 Cloth Chestpiece");
		Assert.True(InRow(row, "3/100"));
		bool flyby = false;
		// The flyby does not come on every refused tap, so any of the five counts.
		for (int i = 0; i < 5; i++) { Tap(row); flyby |= Shows("Oh noes!"); }
		Assert.True(flyby);
		Assert.Equal(0, GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Chestpiece]);
		Assert.Equal(3, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);
	}

	[Fact]
	public void TheGearTabShowsOwnedLockedAndHiddenItemsAndTheirInfo()
	{
		// Moon unlocked and Desert locked, so the Moon group shows and the Desert group does not.
		UnlockOnly(Struts.Biomes.Moon);
		GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Helmet] = 3;
		GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots] = 1;
		GameData.biomeItems[(int)Struts.BiomeItem.ClayPot] = 1;
		GameData.ppsCompanionLevels[(int)Struts.PPSCompanion.Wolf] = 1;
		GameData.updatePPS();
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(1f);
		EngineHost.Tap(120, 1200); // Inventory
		EngineHost.Wait(0.5f);
		EngineHost.Tap(436, 300); // its Gear tab
		EngineHost.Wait(0.5f);
		ScrollTo("Armor");
		foreach (string group in new[] { "Weapons", "Plain Biome", "Moon Biome", "Companions" })
			Assert.True(Shows(group), group);
		foreach (string group in new[] { "Desert Biome", "Chest Treasures", "Harvest Season", "Special Items" })
			Assert.False(Shows(group), group);
		// Drags up to the bottom of the list, where the unlocked count is drawn.
		for (int i = 0; i < 6; i++) { EngineHost.Drag(360, 1000, 360, 400); EngineHost.Wait(1f); }
		Assert.True(Shows("6 / 177 unlocked"));
		ScrollTo("Armor");

		Assert.Equal(new[] { "Tier 1 Leather Helmet", "6 PPS", "Level 3" }, Info("Armor", 1, 3));
		Assert.Equal(new[] { "Tier 1 Cloth Chestpiece", "2.5 PPS" }, Info("Armor", 0, 2));
		// An item not owned shows its name with "???" in place of its stats.
		Assert.Equal(new[] { "Asteroid Key", "???" }, Info("Moon Biome", 4, 2));
	}

	// Taps item `index` of a gear group and reads the info popup's texts (the last `count` drawn), then dismisses it.
	static string[] Info(string group, int index, int count)
	{
		var header = Label(group);
		// Item buttons sit 28 px (±4) below their group header; sorted left to right, `index`
		// picks one. ElementAt throws if the row is shorter.
		var item = EngineHost.Drawn.Where(d => d.Kind == "button" && Math.Abs(d.Rect.y - header.Rect.y - 28) < 4).OrderBy(d => d.Rect.x).ElementAt(index);
		EngineHost.Tap(item.Rect.center.x, item.Rect.center.y);
		EngineHost.Wait(1f);
		// The popup is drawn last, so its labels are the last ones.
		string[] texts = EngineHost.Drawn.Where(d => d.Kind == "label").Select(d => d.Text).TakeLast(count).ToArray();
		// A tap high on the screen, away from the popup, dismisses it.
		EngineHost.Tap(360, 200);
		EngineHost.Wait(1f);
		return texts;
	}

	[Fact]
	public void StatisticsShowThePPSMadeUpOfGearItemsCompanionsAndSeasonalItemsWithTheTreasureBonus()
	{
		GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots] = 1;
		GameData.biomeItems[(int)Struts.BiomeItem.ClayPot] = 1;
		GameData.ppsCompanionLevels[(int)Struts.PPSCompanion.Wolf] = 1;
		GameData.seasonalItemLevels[(int)Struts.SeasonalItem.Pumpkin] = 1;
		GameData.chestTreasures[(int)Struts.ChestTreasure.Map] = true;
		GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.Jack] = true;
		GameData.updatePPS();
		// 96.5 × 1.15 = 110.975: the Map and the Jack add 15% together.
		Assert.Equal((1.5 + 20 + 25 + 50) * 1.15, GameData.picksPS, 9);

		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(1f);
		EngineHost.Tap(670, 150); // Settings/Stats
		EngineHost.Wait(0.5f);
		EngineHost.Tap(360, 300); // its Statistics tab
		EngineHost.Wait(0.5f);
		ScrollTo("Current Picks:");
		// Statistics rounds the total: 96.5 base, 15%, 111 PPS.
		Assert.Equal("96.5", Stat("Base PPS:"));
		Assert.Equal("15%", Stat("PPS Multiplier:"));
		Assert.Equal("111", Stat("Picks Per Second (PPS):"));
		Assert.Equal(string.Format("{0:n0}", GameData.currentPicks), Stat("Current Picks:"));
	}

	static string Stat(string title)
	{
		var t = Label(title);
		// The value is the other label drawn at the same height as its title; First throws if
		// there is none.
		return EngineHost.Drawn.First(d => d.Kind == "label" && d != t && d.Rect.y == t.Rect.y).Text;
	}
}
