/*
 * Rolls everything one chest gives, all at construction: blocks with quantities, and possibly one
 * PPS companion or seasonal item, one pickaxe and one chest or seasonal treasure. Each nullable
 * result stays null when its roll fails or nothing is eligible. Block picks pass through
 * RemoveIneligibleBlocks, which reads generatedBlocks as it fills, so later slots avoid blocks
 * already chosen. Chances and quantity ranges depend on chest size, and future picks come from
 * biomes above GameData.TopBiomeIndex(). rollBlocks also hands the shuffled blocks to
 * ResourceManager.psChest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChestDrops {
    #region Generation
    /// <summary>
    /// The MAX values are exclusive because UnityEngine.Random.Range with ints never returns its
    /// upper bound, so a small-chest common stack is 15 to 24.
    /// </summary>
    private const Int32 SMALL_CHEST_COMMON_MIN = 15;
    private const Int32 SMALL_CHEST_COMMON_MAX = 25;

    private const Int32 SMALL_CHEST_RARE_MIN = 9;
    private const Int32 SMALL_CHEST_RARE_MAX = 12;

    /// <summary>
    /// Future blocks, from biomes above the top one, come in smaller stacks than current ones of
    /// the same rarity.
    /// </summary>
    private const Int32 SMALL_CHEST_FUTURE_COMMON_MIN = 11;
    private const Int32 SMALL_CHEST_FUTURE_COMMON_MAX = 16;
    private const Int32 SMALL_CHEST_FUTURE_RARE_MIN = 2;
    private const Int32 SMALL_CHEST_FUTURE_RARE_MAX = 5;

    private const Int32 BIG_CHEST_COMMON_MIN = 80;
    private const Int32 BIG_CHEST_COMMON_MAX = 300;

    private const Int32 BIG_CHEST_RARE_MIN = 30;
    private const Int32 BIG_CHEST_RARE_MAX = 60;

    private const Int32 BIG_CHEST_FUTURE_COMMON_MIN = 60;
    private const Int32 BIG_CHEST_FUTURE_COMMON_MAX = 220;
    private const Int32 BIG_CHEST_FUTURE_RARE_MIN = 15;
    private const Int32 BIG_CHEST_FUTURE_RARE_MAX = 40;
    #endregion

    #region Item/Treasure Chances
    /// <summary>
    /// Small chest only: 5% chance that slot 0 is a future block, and 10% of those are rare, so
    /// 0.5% future rare and 4.5% future common overall.
    /// </summary>
    private const Double SMALL_FUTURE_BLOCK = 0.05;
    private const Double SMALL_FUTURE_RARE = 0.10;
    /// <summary>
    /// Per-slot chance that a remaining slot becomes a rare block instead of a common.
    /// </summary>
    private const Double SMALL_CHEST_REMAINING_RARE = 0.03;
    private const Double BIG_CHEST_REMAINING_RARE = 0.10;

    /// <summary>
    /// RollFor passes when the roll is at or below the chance, and NextDouble stays below 1, so a
    /// big chest always gets a companion or seasonal item.
    /// </summary>
    private const Double SMALL_CHEST_PPS = 0.20;
    private const Double BIG_CHEST_PPS = 1;

    /// <summary>
    /// Used twice in rollTreasure: once to award any treasure and once more to keep rare treasures
    /// eligible.
    /// </summary>
    private const Double SMALL_CHEST_UPGRADE = 0.05;
    private const Double BIG_CHEST_UPGRADE = 0.4;

    /// <summary>
    /// Pickaxe drop chance: 0.5% for a small chest, 25% for a big one.
    /// </summary>
    private const Double SMALL_CHEST_PICKAXE = 0.005;
    private const Double BIG_CHEST_PICKAXE = 0.25;
    #endregion

    public ChestDrops(Struts.ChestSize ChestSize) {
        this.size = ChestSize;
        this.genPPScompanion = null;
        this.genSeasonalItem = null;
        this.genChestTreasure = null;
        this.genSeasonalTreasure = null;
        this.genPickaxe = null;
        // The arrays share indexes: blockQuantity[i] is the stack size of generatedBlocks[i], and
        // ShuffleBlockArray swaps them together.
        this.generatedBlocks = new BlockIndex[ChestAnimation.NUM_OF_BLOCKS_IN_CHEST];
        this.blockQuantity = new Int32[ChestAnimation.NUM_OF_BLOCKS_IN_CHEST];

        // Apart from the shared random sources, each roll writes only its own fields, and
        // rollBlocks reads generatedBlocks only after the arrays above exist.
        this.rollBlocks();
        this.rollPPSItem();
        this.rollPickAxe();
        this.rollTreasure();
    }

    #region Getters

    public Struts.ChestSize size { get; private set; }

    public BlockIndex[] generatedBlocks { get; private set; }

    public Int32[] blockQuantity { get; private set; }

    /// <summary>
    /// The PPS roll fills at most one of genPPScompanion and genSeasonalItem; the treasure roll
    /// fills at most one of genChestTreasure and genSeasonalTreasure.
    /// </summary>
    public Struts.PPSCompanion? genPPScompanion { get; private set; }

    public Struts.SeasonalItem? genSeasonalItem { get; private set; }

    public Struts.ChestTreasure? genChestTreasure { get; private set; }

    public Struts.SeasonalTreasure? genSeasonalTreasure { get; private set; }

    public Pickaxe? genPickaxe { get; private set; }

    #endregion

    /// <summary>
    /// NextDouble lies in [0, 1), so a chance of 1 always passes.
    /// </summary>
    private Boolean RollFor(Double chance) {
        Double roll = ResourceManager.rand.NextDouble();
        return roll <= chance;
    }

    /// <summary>
    /// Companions and eligible seasonal items share one uniform roll, each entry equally likely.
    /// Example: 3 companion values and 2 remaining seasonal items give Range(0, 5). Results 0 to 2
    /// become companions by casting the index, and 3 and 4 pick seasonal items 0 and 1.
    /// </summary>
    private void rollPPSItem() {
        Double chance = this.size == Struts.ChestSize.big ? BIG_CHEST_PPS : SMALL_CHEST_PPS;
        if (this.RollFor(chance)) {
            // The roll index is later cast straight to PPSCompanion, so the cast relies on its
            // values running 0 to Count - 1.
            Int32 PCHigh = (Struts.GetEnumValues(typeof(Struts.PPSCompanion))).Count;
            List<Struts.SeasonalItem> availableSeasonalItemList = new List<Struts.SeasonalItem>(Struts.SeasonalItem_availableList);
            // trim back the seasonalItemList
            //  REMINDER: Always check for a Size greater than 0
            if (availableSeasonalItemList.Count > 0) {
                // remove all unstackable Seasonal Item the player has already unlocked
                foreach (Struts.SeasonalItem sUN in Struts.SeasonalItem_unstackables) {
                    // Unstackable items the player already has a level in cannot drop again.
                    if (GameData.seasonalItemLevels[(int)sUN] > 0) {
                        availableSeasonalItemList.Remove(sUN);
                    }
                }
                // if this is a small chest, remove any seasonal items that are blacklisted from the Small Chest
                if (this.size != Struts.ChestSize.big) {
                    foreach (Struts.SeasonalItem smChestBlacklist in Struts.SeasonalItem_smChestBlacklist) {
                        if (availableSeasonalItemList.Contains(smChestBlacklist)) {
                            availableSeasonalItemList.Remove(smChestBlacklist);
                        }
                    }
                }

                // this is always blacklisted when a chest is opened
                foreach (Struts.SeasonalItem chestBlacklisted in Struts.SeasonalItem_ChestBlacklist) {
                    if (availableSeasonalItemList.Contains(chestBlacklisted)) {
                        availableSeasonalItemList.Remove(chestBlacklisted);
                    }
                }
            }
            int PCMax = PCHigh + availableSeasonalItemList.Count;

            // With an empty seasonal list, the roll covers companions only.
            int rollPCItem = UnityEngine.Random.Range(0, PCMax);

            if (rollPCItem >= PCHigh) {
                int sIrand = rollPCItem - PCHigh;
                this.genSeasonalItem = availableSeasonalItemList[sIrand];
            } else {
                this.genPPScompanion = (Struts.PPSCompanion)rollPCItem;
            }
        }
    }

    /// <summary>
    /// Rare treasures stay in the pool only if the same chance passes twice. A big chest awards a
    /// treasure 40% of the time and keeps rares eligible 16% of the time (0.4 x 0.4); a small chest
    /// gives 5% and 0.25%.
    /// </summary>
    private void rollTreasure() {
        Double chance = this.size == Struts.ChestSize.big ? BIG_CHEST_UPGRADE : SMALL_CHEST_UPGRADE;
        if (this.RollFor(chance)) {
            List<Int32> chestTreasuresList = Struts.GetEnumValues(typeof(Struts.ChestTreasure));

            //We can't award treausre we already have ...removing from reward list
            for (Int32 i = 0; i < GameData.chestTreasures.Length; i++) {
                // Owned flags are matched by array index to enum value, so a treasure's value must
                // equal its slot in GameData.chestTreasures.
                if (GameData.chestTreasures[i]) {
                    chestTreasuresList.Remove(i);
                }
            }

            // A second, independent roll; on failure every rare treasure is removed from the pool.
            if (!this.RollFor(chance)) {
                foreach (Struts.ChestTreasure chestTreasure in Struts.ChestTreasureRares) {
                    if (chestTreasuresList.Contains((Int32)chestTreasure)) {
                        chestTreasuresList.Remove((Int32)chestTreasure);
                    }
                }
            }


            // trim back the seasonalTreasureList (always uses chest blacklist)
            //  REMINDER: Always check for a Size greater than 0
            List<Struts.SeasonalTreasure> availableSeasonalTreasureList = new List<Struts.SeasonalTreasure>(Struts.SeasonalTreasure_availableList);
            if (availableSeasonalTreasureList.Count > 0) {
                // remove all blacklist Seasonal Item from chests
                foreach (Struts.SeasonalTreasure chestBlacklisted in Struts.SeasonalTreasure_ChestBlacklist) {
                    if (availableSeasonalTreasureList.Contains(chestBlacklisted)) {
                        availableSeasonalTreasureList.Remove(chestBlacklisted);
                    }
                }
                // then remove all items the player has already unlocked
                for (int i = 0; i < GameData.seasonalTreasures.Length; i++) {
                    // Drops seasonal treasures already unlocked, again matching array index to
                    // enum value.
                    if (availableSeasonalTreasureList.Contains((Struts.SeasonalTreasure)i) && GameData.seasonalTreasures[i]) {
                        availableSeasonalTreasureList.Remove((Struts.SeasonalTreasure)i);
                    }

                }
            }
            int TreasuresMax = chestTreasuresList.Count + availableSeasonalTreasureList.Count;
            // If nothing is left to give, no treasure is awarded even though the chance passed.
            if (TreasuresMax > 0) {
                int TreasureRoll = UnityEngine.Random.Range(0, TreasuresMax);
                if (TreasureRoll >= chestTreasuresList.Count) {
                    int rollTreasureLimit = TreasureRoll - chestTreasuresList.Count;
                    genSeasonalTreasure = availableSeasonalTreasureList[rollTreasureLimit];
                } else {
                    genChestTreasure = (Struts.ChestTreasure)chestTreasuresList[TreasureRoll];
                }
            }
        }
    }

    /// <summary>
    /// Candidates are filtered by PrunePickaxeDrops before one is picked at random.
    /// </summary>
    private void rollPickAxe() {
        //chance to unlock pickaxe
        Double chance = this.size == Struts.ChestSize.big ? BIG_CHEST_PICKAXE : SMALL_CHEST_PICKAXE;
        if (this.RollFor(chance)) {
            List<Pickaxe> dropables = PickaxeController.GetDropables();
            this.PrunePickaxeDrops(ref dropables);
            
            if (dropables.Count > 0) {
                this.genPickaxe = dropables[UnityEngine.Random.Range(0, dropables.Count)];
                // Fire gets one reroll, which can land on Fire again, so with 4 candidates Fire
                // comes out 1 time in 16 instead of 1 in 4.
                if (this.genPickaxe == Pickaxe.Fire) {//Cut rolling out Fire pickaxe
                    this.genPickaxe = dropables[UnityEngine.Random.Range(0, dropables.Count)];
                }
            }
        }
    }

    /// <summary>
    /// Removes pickaxes tied to a biome above the highest unlocked one and seasonal pickaxes of an
    /// inactive season; the list is changed in place.
    /// </summary>
    private void PrunePickaxeDrops(ref List<Pickaxe> pList) {
        //Find highest bioome index unlocked
        Int32 highIndex = 0;
        // Keeps the last true index, so with no biome unlocked highIndex stays 0.
        for (var i = 0; i < GameData.biomesUnlocked.Length; i++) {
            if (GameData.biomesUnlocked[i]) {
                highIndex = i;
            }
        }
        //Prune out
        List<Pickaxe> prunables = new List<Pickaxe>();
        foreach (Pickaxe p in pList) {
            if (((Int32)(PickaxeController.GetBiomeAffinity(p))) > highIndex) {
                prunables.Add(p);
            }

            // A pickaxe can be added to prunables twice; the second Remove finds nothing and
            // changes nothing.
            if (PickaxeController.isSeasonal(p) && GameData.ACTIVE_SEASON != PickaxeController.GetSeason(p)) {
                prunables.Add(p);
            }
        }

        //Not checking for downgrade... less than equal upgrade, better than equal
        foreach(Pickaxe prune in prunables) {
            // Removal waits until after the first loop because a list cannot change while foreach
            // is enumerating it.
            pList.Remove(prune);
        }
    }

    /// <summary>
    /// Big chest: slots 0 and 1 are future rares, slot 2 is a current rare, and each other slot is
    /// rare at 10% or else common. Small chest: slot 0 may be a future block, then each remaining
    /// slot is common unless it wins the 3% rare roll.
    /// </summary>
    private void rollBlocks() {
        if (this.size == Struts.ChestSize.big) {
            for (Int32 inList = 0; inList < 2; inList++) {
                this.generatedBlocks[inList] = this.GenFutureRareBlock(this.size);
            }

            this.generatedBlocks[2] = this.GenRareBlock();
            this.blockQuantity[2] = UnityEngine.Random.Range(BIG_CHEST_RARE_MIN, BIG_CHEST_RARE_MAX);

            for (Int32 inList = 3; inList < ChestAnimation.NUM_OF_BLOCKS_IN_CHEST; inList++) {
                if (this.RollFor(BIG_CHEST_REMAINING_RARE)) {
                    this.generatedBlocks[inList] = this.GenRareBlock();
                } else {
                    this.generatedBlocks[inList] = this.GenCommonBlock();
                }
            }
        } else { //small chest
            Int32 startIndex = 1;
            if (this.RollFor(SMALL_FUTURE_BLOCK)) {
                if (this.RollFor(SMALL_FUTURE_RARE)) {
                    this.generatedBlocks[0] = this.GenFutureRareBlock(this.size);
                } else {
                    this.generatedBlocks[0] = this.GenFutureCommonBlock(this.size);
                }
            } else {
                startIndex = 0;
            }

            for (Int32 inList = startIndex; inList < ChestAnimation.NUM_OF_BLOCKS_IN_CHEST; inList++) {
                // Slot 0 is never made rare here, and slot i can be rare only when
                // GameData.biomesUnlocked[i] is true, because the slot index doubles as a biome
                // index.
                if (inList > 0 && GameData.biomesUnlocked[inList] && this.RollFor(SMALL_CHEST_REMAINING_RARE)) {
                    this.generatedBlocks[inList] = this.GenRareBlock();
                } else {
                    this.generatedBlocks[inList] = this.GenCommonBlock();
                }
            }
        }

        // Quantities are rolled before the shuffle so each one moves with its block.
        this.GenBlockQuantities();
        this.ShuffleBlockArray();
        // psChest receives the final, shuffled order.
        ResourceManager.psChest.setBlocks(this.generatedBlocks);
    }

    /// <summary>
    /// The range depends on chest size, on whether the block is rare, and on whether its biome is
    /// above TopBiomeIndex. Example: a future rare in a small chest gets Range(2, 5), so 2 to 4.
    /// </summary>
    private void GenBlockQuantities() {
        for (Int32 inList = 0; inList < this.generatedBlocks.Length; inList++) {
            Int32 blockMin, blockMax;
            Boolean inFuture = Inventory.BiomeIndexForBlock(this.generatedBlocks[inList]) > GameData.TopBiomeIndex();

            if (inFuture) {
                if (Inventory.IsBlockRare(generatedBlocks[inList])) {
                    blockMin = this.size == Struts.ChestSize.big ? BIG_CHEST_FUTURE_RARE_MIN : SMALL_CHEST_FUTURE_RARE_MIN;
                    blockMax = this.size == Struts.ChestSize.big ? BIG_CHEST_FUTURE_RARE_MAX : SMALL_CHEST_FUTURE_RARE_MAX;
                } else {
                    blockMin = this.size == Struts.ChestSize.big ? BIG_CHEST_FUTURE_COMMON_MIN : SMALL_CHEST_FUTURE_COMMON_MIN;
                    blockMax = this.size == Struts.ChestSize.big ? BIG_CHEST_FUTURE_COMMON_MAX : SMALL_CHEST_FUTURE_COMMON_MAX;
                }
            } else {
                if (Inventory.IsBlockRare(generatedBlocks[inList])) {
                    blockMin = this.size == Struts.ChestSize.big ? BIG_CHEST_RARE_MIN : SMALL_CHEST_RARE_MIN;
                    blockMax = this.size == Struts.ChestSize.big ? BIG_CHEST_RARE_MAX : SMALL_CHEST_RARE_MAX;
                } else {
                    blockMin = this.size == Struts.ChestSize.big ? BIG_CHEST_COMMON_MIN : SMALL_CHEST_COMMON_MIN;
                    blockMax = this.size == Struts.ChestSize.big ? BIG_CHEST_COMMON_MAX : SMALL_CHEST_COMMON_MAX;
                }
            }
            this.blockQuantity[inList] = UnityEngine.Random.Range(blockMin, blockMax);
        }
    }

    /// <summary>
    /// Fisher-Yates shuffle: slot fst swaps with a random slot from fst to the end, so every order
    /// is equally likely, and quantities move with their blocks.
    /// </summary>
    private void ShuffleBlockArray() {
        for (Int32 fst = 0; fst < ChestAnimation.NUM_OF_BLOCKS_IN_CHEST; fst++) {
            // NextDouble is below 1, so idx is at most NUM_OF_BLOCKS_IN_CHEST - 1.
            var idx = (Int32)(fst + ResourceManager.rand.NextDouble() * (ChestAnimation.NUM_OF_BLOCKS_IN_CHEST - fst));
            if (idx != fst) {
                var tempB = this.generatedBlocks[idx];
                this.generatedBlocks[idx] = this.generatedBlocks[fst];
                this.generatedBlocks[fst] = tempB;
                var tempQ = this.blockQuantity[idx];
                this.blockQuantity[idx] = this.blockQuantity[fst];
                this.blockQuantity[fst] = tempQ;
            }
        }
    }

    /// <summary>
    /// Strips blocks already placed in the chest from a candidate list, one occurrence per chest
    /// slot, so new picks avoid duplicates.
    /// </summary>
    private void RemoveIneligibleBlocks(ref List<BlockIndex> bList) {
        for (Int32 inList = 0; inList < ChestAnimation.NUM_OF_BLOCKS_IN_CHEST; inList++) {
            if (bList.Contains(this.generatedBlocks[inList])) {
                bList.Remove(this.generatedBlocks[inList]);
            }
        }
    }

    /// <summary>
    /// Walks down from the forced or top biome and returns a random rare from the first biome whose
    /// list still has an unused block; falls back to a common.
    /// </summary>
    private BlockIndex GenRareBlock(Int32? forcedBiomeIndex = null) {//optional param, skip biome decision
        Int32 highIndex = forcedBiomeIndex != null ? forcedBiomeIndex.Value : GameData.TopBiomeIndex();

        for (Int32 biomeIndex = highIndex; biomeIndex >= 0; biomeIndex--) {
            List<BlockIndex> rareBlocksupTo = Inventory.Rare_UpToBiome((Struts.Biomes)biomeIndex);
            this.RemoveIneligibleBlocks(ref rareBlocksupTo);
            if (rareBlocksupTo.Count > 0) {
                return rareBlocksupTo[UnityEngine.Random.Range(0, rareBlocksupTo.Count)];
            }
        }
        return this.GenCommonBlock();//If no rares below current biome then gen a common.
    }

    /// <summary>
    /// A roll up to 0.55 takes the top biome, up to 0.9 a random lower biome (biome 0 when the top
    /// index is below 2), and otherwise the next biome up. Example: with top 4, a roll of 0.7 gives
    /// Range(0, 4), so biome 0 to 3.
    /// </summary>
    private BlockIndex GenCommonBlock() {
        Int32 aBiome;
        //Chance: 55% this, 35% next lower or below, 10% next higher
        Double chanceIncrement = 0.55;
        Double chanceDecrement = 0.9;
        Double rand = ResourceManager.rand.NextDouble();

        if (rand <= chanceIncrement) {
            aBiome = GameData.TopBiomeIndex();
        } else if (rand <= chanceDecrement) {
            if (GameData.TopBiomeIndex() < 2) {
                aBiome = 0;
            } else {
                aBiome = UnityEngine.Random.Range(0, GameData.TopBiomeIndex());
            }
        } else {
            aBiome = GameData.TopBiomeIndex() + 1;
        }

        // Up to three biomes are tried, stepping down each time, or up when at 0; if all are used
        // up, Dirt is returned.
        for (Int32 attempt = 0; attempt < 3; attempt++) {
            List<BlockIndex> commons = Inventory.Common_FromBiome((Struts.Biomes)aBiome);
            this.RemoveIneligibleBlocks(ref commons);
            if (commons.Count > 0) {
                return commons[UnityEngine.Random.Range(0, commons.Count)];
            }

            if (aBiome > 0) {
                aBiome--;
            } else {
                aBiome++;
            }
        }
        return BlockIndex.Dirt;
    }

    /// <summary>
    /// futureB counts the biomes above the top index. With more than one, a list of chances summing
    /// to 1 is built, one per future biome, then sorted largest first and walked cumulatively.
    /// Example, small chest with 3 future biomes: [0.9, 0.1] becomes [0.81, 0.09, 0.1], sorted
    /// [0.81, 0.1, 0.09]. A roll of 0.85 passes 0.81 but not 0.91, giving top + 2.
    /// </summary>
    private Struts.Biomes GenFutureBiome(Struts.ChestSize ChestSZ) {
        Struts.Biomes futureBiome;
        Int32 futureB = GameData.biomesUnlocked.Length - 1 - GameData.TopBiomeIndex();

        if (futureB > 1) {
            List<Double> PercentList = new List<Double>();
            if (ChestSZ == Struts.ChestSize.big) {
                PercentList.Add(0.5);//biome[0] chance to the player, biome[1] chance of getting this chance.
                PercentList.Add(0.5);//then we will decrement back toward 0 in the following loop
            } else {
                PercentList.Add(0.90);
                PercentList.Add(0.10);
            }
            futureB = futureB - 2;//already have 2 chances saved off

            while (futureB > 0) {
                futureB--;
                Double decrement = ChestSZ == Struts.ChestSize.big
                    ? 0.6
                    : 0.9;//for the smallchest, decrement each new biome chance from 10%->9%->8.1% etc...
                List<Double> tempList = new List<Double>();
                foreach (Double t in PercentList) {
                    tempList.Add(t * decrement);
                }
                // Each new biome takes 1 - decrement, so the list keeps summing to 1.
                tempList.Add(1 - decrement);
                PercentList = tempList;
            }
            // Largest first, so the nearest biome, top + 1, gets the biggest share and farther
            // biomes get smaller ones.
            PercentList.Sort();
            PercentList.Reverse();

            Double roll = ResourceManager.rand.NextDouble();
            Int32 FutureDest = -1;
            for (Int32 i = 0; i < PercentList.Count - 1; i++) {
                Double chance = PercentList[0];
                for (Int32 k = 1; k <= i; k++) {
                    chance = chance + PercentList[k];
                }
                if (roll < chance) {
                    FutureDest = i;
                    break;
                }
            }
            // No cumulative threshold was passed, so the last biome gets the remaining, smallest
            // share.
            if (FutureDest < 0) {
                futureBiome = (Struts.Biomes)(GameData.biomesUnlocked.Length - 1);
            } else {
                Int32 aBiome = GameData.TopBiomeIndex() + 1 + FutureDest;
                futureBiome = (Struts.Biomes)aBiome;
            }
        } else {//If you aren't 2 biomes early, you get the very next biome
            // With one future biome this is top + 1; with none it is the top biome itself.
            futureBiome = (Struts.Biomes)(GameData.biomesUnlocked.Length - 1);
        }
        return futureBiome;
    }

    /// <summary>
    /// A future biome at or below Cave draws from the rares up to Cave plus Iron; a higher one goes
    /// to GenRareBlock, which walks down from that biome.
    /// </summary>
    private BlockIndex GenFutureRareBlock(Struts.ChestSize ChestSZ) {
        Struts.Biomes futureBiome = this.GenFutureBiome(ChestSZ);
        if (futureBiome <= Struts.Biomes.Cave) {//because iron is in both Sand and Cave, but Sand has priority over Void
            List<BlockIndex> IorLower = Inventory.Rare_UpToBiome(Struts.Biomes.Cave);
            IorLower.Add(BlockIndex.Iron);
            this.RemoveIneligibleBlocks(ref IorLower);
            if (IorLower.Count > 0) {
                return IorLower[UnityEngine.Random.Range(0, IorLower.Count)];
            }
            return this.GenCommonBlock();//If no rares below current biome then gen a common.
        }
        return this.GenRareBlock((Int32?)futureBiome);
    }

    /// <summary>
    /// Chosen blocks are not filtered out here; this is called only for slot 0 of a small chest,
    /// which is filled before any other slot.
    /// </summary>
    private BlockIndex GenFutureCommonBlock(Struts.ChestSize ChestSZ) {
        Struts.Biomes futureBiome = this.GenFutureBiome(ChestSZ);
        List<BlockIndex> commons = Inventory.Common_FromBiome(futureBiome);
        return commons[UnityEngine.Random.Range(0, commons.Count)];
    }
}
