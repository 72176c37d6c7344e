/*
 * Handles each hit on the current block. It applies damage to GameData.currentBiome and rolls
 * per-pickaxe bonuses on active hits. When health reaches zero it awards the block (or runic
 * dust), rolls seasonal drops, and swaps to the next block after a short delay. The crack overlay
 * is drawn on the renderer found in Awake, using eleven materials loaded in Start, so both must
 * run before the first hit. nextLevelInProgress is set when a break begins and cleared only at the
 * end of changeLevel, so later hits in that delay still reach hitCurrentBlockHealth but cannot
 * award the same block again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockLevelManager : MonoBehaviour {
    /// <summary>
    /// Index 0 is the base material shown for an uncracked or just-broken block; indices 1 to 10
    /// are the crack stages animateToCrack steps through as health falls.
    /// </summary>
    private string[] blockCrack = new string[] { "destroy_mat", "destroy0_mat", "destroy1_mat", "destroy2_mat", "destroy3_mat", "destroy4_mat", "destroy5_mat", "destroy6_mat", "destroy7_mat", "destroy8_mat", "destroy9_mat" };

    /// <summary>
    /// Filled in Start in the same order as blockCrack, so its length must match that array or
    /// Start indexes past the end.
    /// </summary>
    private Material[] blockCrackMat = new Material[11];

    /// <summary>
    /// Chance per active hit, outside fire mode and only once the cooldown has run out, that the
    /// Torch pickaxe sets the player on fire (about 1 hit in 67).
    /// </summary>
    private const float TORCH_CHANCE_FIRE = 0.015f;

    /// <summary>
    /// Raised at the end of changeLevel, once the quad shows the new block.
    /// </summary>
    public event Action BlockChange;

    /// <summary>
    /// Raised when the BlackAndWhite instant-break roll succeeds, before the damage is applied.
    /// </summary>
    public event Action BWEffect;

    /// <summary>
    /// 5% per active hit with the BlackAndWhite pickaxe; a success replaces the damage with 10000.
    /// </summary>
    private const float BW_CHANCE_INSTANTBREAK = 0.05f;

    /// <summary>
    /// Seconds changeLevel waits before playing effects and swapping the block.
    /// </summary>
    private const float LEVEL_CHANGE_DELAY = 0.05f;

    /// <summary>
    /// 8% per active hit with the Chest pickaxe to add one to the number of blocks awarded if this
    /// hit breaks the block.
    /// </summary>
    private const float CHEST_CHANCE_DOUBLEBLOCK = 0.08f;

    private int currentBlockHealth;
    /// <summary>
    /// Set by EnchantBlock and cleared right after a break, so an enchantment covers the next block
    /// broken.
    /// </summary>
    private bool isNextBlockEnchanted = false;

    private Renderer blockBreakObjRenderer;

    /// <summary>
    /// Highest crack stage shown so far; shared by every running animateToCrack coroutine and reset
    /// to 0 on a break or by resetCrack.
    /// </summary>
    private int lastBreakIndex;

    /// <summary>
    /// True from the break in blockLevelHit until changeLevel finishes, so one block is awarded
    /// only once.
    /// </summary>
    private bool nextLevelInProgress = false;

    private void Awake() {
        // Needs a scene object named BlockCrack with a Renderer; animateToCrack and resetCrack
        // both write its material.
        blockBreakObjRenderer = GameObject.Find("BlockCrack").GetComponent<Renderer>();
    }

    // Use this for initialization
    private void Start() {
        // Assets are loaded by name from a Resources folder; with the as cast, a missing asset
        // leaves a null entry instead of throwing here.
        for (int i = 0; i < blockCrack.Length; i++) {
            //Loading in materials
            blockCrackMat[i] = Resources.Load("Textures/Materials/" + blockCrack[i]) as Material;
        }
    }

    public void EnchantBlock() {
        isNextBlockEnchanted = true;
    }

    public void DisenchantBlock() {
        isNextBlockEnchanted = false;
    }

    public bool IsBlockEnchanted() {
        return this.isNextBlockEnchanted;
    }

    public void setActiveLevel(Biome b) {
        // Runs changeLevel without the explosion, so the quad updates and BlockChange fires after
        // the usual delay; it also clears nextLevelInProgress.
        StartCoroutine(changeLevel(b));
    }

    /// <summary>
    /// iteration is the number of blocks awarded, so the break effect plays once per block. The
    /// enchanted state arrives by value because blockLevelHit clears the flag right after starting
    /// this coroutine.
    /// </summary>
    private IEnumerator changeLevel(Biome b, bool explode = false, bool isEnchanted = false, int iteration = 1) {
        yield return new WaitForSeconds(LEVEL_CHANGE_DELAY);

        if (explode) {
            for (int i = 0; i < iteration; i++) {
                blockExplosionEffect(b, isEnchanted);
            }
        }

        //Change Quad based on block
        ResourceManager.ActiveQuadManager.changeMat(b);

        if (BlockChange != null) { BlockChange(); }

        // Cleared last so a new break can begin only once the next block is in place.
        nextLevelInProgress = false;
    }

    private void blockExplosionEffect(Biome b, bool isEnchanted) {

        // On the lowest graphics setting a one-block inventory pop replaces the effect; since
        // changeLevel calls this once per awarded block, a break worth 3 blocks shows three pops.
        if(GameData.gfxQualitySetting == 0) {
            ResourceManager.inventoryPop.AddPop(
                ResourceManager.GetBlockInventoryTexture(Block.CurrentBlockToRealBlock(b.currentBlock.BlockType)),
                1
                );
            return; //Low setting we skip effect
        }

        // Dandelion and Orchid blocks use their own prefab instead of the pooled effect, and each
        // instance is destroyed after 5 seconds.
        if(b.currentBlock.BlockType == BlockIndex.DandelionDirt || b.currentBlock.BlockType == BlockIndex.DandelionTree)
        {
            //Additional special effect usually for only when there is a special event
            Destroy(
                //GameObject
                Instantiate(
                    //Base effect
                    Resources.Load("Prefabs/Biomes/DandelionEffect")
                ),
            5);
            return;
        }

        if(b.currentBlock.BlockType == BlockIndex.OrchidDirt || b.currentBlock.BlockType == BlockIndex.OrchidTree)
        {
            Destroy(
                Instantiate(
                    Resources.Load("Prefabs/Biomes/OrchidEffect")
                ),
            5);
            return;
        }

        // The pool can return null, and then no effect plays for this block.
        GameObject temp = ResourceManager.blockExplosionFromPool();

        if (temp != null) {
            temp.SetActive(true);

            //Figure out what the effect is and what the block type is.
            BlockBreakEffect bbe = temp.GetComponent<BlockBreakEffect>();
            bbe.isEnchanted = isEnchanted;
            bbe.changeMat(b);
            bbe.startAnimation();
        }
    }

    /// <summary>
    /// Damage of -1 means exactly the block's remaining health. Passive hits skip fire mode and the
    /// pickaxe rolls and play no dig sound, but they can still break the block and get the enchant
    /// and doubler bonuses.
    /// </summary>
    public void blockLevelHit(float damage, bool passiveHit) {
        // Blocks awarded if this hit breaks the block; the Chest pickaxe roll, the enchantment and
        // the block doubler add to it.
        int digCount = 1;
        Biome b = GameData.currentBiome;

        if (damage == -1) {
            damage = b.getCurrentBlockHealth();
        }

        if (!passiveHit) //Non-passive
        {
            //You can kill a block in one click if you're on fire!
            if (GameData.isOnFire) { damage = b.getCurrentBlockHealth(); }
            else {
                // At most one pickaxe roll per active hit, and none while on fire.
                switch (PickaxeController.activePickaxe) {
                    case Pickaxe.Torch:
                        //Chance to start the active pickaxe
                        if (GameData.cooldownSecondsRemain <= 0) {
                            double randTorchChance = ResourceManager.rand.NextDouble(); //Between 0->1
                            if (randTorchChance <= (double)TORCH_CHANCE_FIRE) {
                                PickaxeHeat.onFire(); //Active
                            }
                        }

                        break;
                    case Pickaxe.Bone:
                        //Chance to give wolf a bone when mining for PPS
                        double randBoneChance = ResourceManager.rand.NextDouble();
                        // The wolf chance lives in GameData and is passed by ref with its base
                        // value, so recalculateDropChance can replace it after an award.
                        if (randBoneChance <= GameData.BONE_CHANCE_WOLFPPS) {
                            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.BoneAward);
                            ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Companions/Wolf"));
                            GameData.AwardUnlockablePPSItem(Struts.PPSCompanion.Wolf);

                            //reset chance 
                            GameData.recalculateDropChance(
                                Struts.ItemType.Companion,
                                (int)Struts.PPSCompanion.Wolf,
                                ref GameData.BONE_CHANCE_WOLFPPS,
                                GameData.BASE_BONE_CHANCE_WOLFPPS);
                        }
                        break;
                    case Pickaxe.BlackAndWhite:
                        //Chance to destroy the block
                        double randBWChance = ResourceManager.rand.NextDouble();
                        if (randBWChance <= (double)BW_CHANCE_INSTANTBREAK) {
                            damage = 10000; //Instant Break!

                            if (BWEffect != null) { BWEffect(); }
                        }
                        break;
                    case Pickaxe.Chest:
                        //Chance to dig an extra block
                        double randChestChance = ResourceManager.rand.NextDouble();
                        if (randChestChance <= (double)CHEST_CHANCE_DOUBLEBLOCK) { digCount++; }
                        break;
                    default:
                        //Do nothing
                        break;
                }
            }
        }
        b.hitCurrentBlockHealth(damage);

        // A hit that lands while a break is pending goes to the else branch. There it animates the
        // crack, which drops back to stage 0 at once because health is not above zero, and on
        // active hits plays the dig sound.
        if (b.getCurrentBlockHealth() <= 0 && nextLevelInProgress == false) {
            //Call for next block gen
            if (this.isNextBlockEnchanted) {
                //Special Enchant
                digCount += Math.Max(((EnchantSpell)(PlayerController.EnchantSpell)).CurrentBlockLevelEnchantQuantity - 1, 0);

                //Play sound effect
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.EnchantBlockBreak);

                if (b.currentBlock.BlockType == BlockIndex.Runic) {
                    Achievements.UnlockSpecial(Achievements.SpecialEvent.EnchantRunicBlock);
                }
            }

            // Example: a lucky Chest roll gives 2, an enchant quantity of 3 adds 2 for 4, and a
            // doubler level of 1 adds 1. Five blocks are then awarded, both audio calls get 5, and
            // changeLevel plays 5 effects.
            digCount += GameData.BlockDoublerLevel; //Permanently upgradable multiblock drop.

            // Seasonal rolls run once per break, whatever digCount is.
            checkSpecialBreak(b);

            //Once resource is broken and block is cleared
            nextLevelInProgress = true;
            //Play sound effect
            ResourceManager.AudioManager.audioPlay(b.getBlockBreakAudio(), digCount);
            //Play sound effect
            ResourceManager.AudioManager.audioPlay(b.getBlockPickUpAudio(), digCount);

            if (GameData.vibrateEnabled) {
                Handheld.Vibrate();
            }

            // Runic blocks go to RunicDust instead of the inventory, and their indicator appears
            // 0.75 seconds later.
            if (b.currentBlock.BlockType == BlockIndex.Runic) {
                RunicDust.AwardRunic(digCount);

                ResourceManager.gameLogic.StartCoroutineWithDelay(
                    () => {
                        ResourceManager.imagePulse.showIndicator(ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic));
                    },
                    0.75f
                );
                ResourceManager.AudioManager.PlayRunicAdd();
            } else {
                GameData.addBlockToInventory(b.currentBlock.BlockType, digCount);
            }

            // The broken path sets the base material at once and resets lastBreakIndex, so the
            // next block starts uncracked.
            StartCoroutine(animateToCrack(b, true));

            StartCoroutine(
                changeLevel(
                    b,
                    true,
                    this.isNextBlockEnchanted,
                    digCount
                ));

            //Disenchant block (in case it's enchanted).
            this.DisenchantBlock();
        } else {
            StartCoroutine(animateToCrack(b, false));

            if (!passiveHit) {
                //Play sound effect
                ResourceManager.AudioManager.audioPlay(b.getBlockDigAudio(), 1);
            }
        }
    }

    /// <summary>
    /// Called once per break to roll event-only drops for GameData.ACTIVE_SEASON; any season other
    /// than Harvest or Winter does nothing.
    /// </summary>
    private void checkSpecialBreak(Biome currentBiome) {
        switch (GameData.ACTIVE_SEASON) {
            case Struts.SpecialEvent.Harvest:
                double rndSpecialSeasonalChance = ResourceManager.rand.NextDouble();

                // The Cornucopia drops only while its level is 0, and when it drops, the pumpkin
                // roll below is skipped for this break.
                if (rndSpecialSeasonalChance < GameData.CORNUCOPIA_CHANCE && GameData.seasonalItemLevels[(int)Struts.SeasonalItem.Cornucopia] == 0) {
                    ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
                    ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Seasonal/cornucopia"));
                    GameData.AwardUnlockableSeasonalItem(Struts.SeasonalItem.Cornucopia);

                    break; //Do not check other PPS Item chances.
                }

                //Now check the pumpkin pps chance
                if (PickaxeController.activePickaxe == Pickaxe.Pumpkin) {
                    // Pumpkin pickaxe only; a fresh roll is drawn rather than reusing the
                    // Cornucopia roll.
                    rndSpecialSeasonalChance = ResourceManager.rand.NextDouble();

                    if (rndSpecialSeasonalChance < GameData.PUMPKIN_CHANCE_PUMPKINPPS) {
                        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
                        ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Seasonal/pumpkin"));
                        GameData.AwardUnlockableSeasonalItem(Struts.SeasonalItem.Pumpkin);
                        
                        GameData.recalculateDropChance(
                                Struts.ItemType.SeasonalItem,
                                (int)Struts.SeasonalItem.Pumpkin,
                                ref GameData.PUMPKIN_CHANCE_PUMPKINPPS,
                                GameData.BASE_PUMPKIN_CHANCE_PUMPKINPPS);
                    }
                }
                break;
            case Struts.SpecialEvent.Winter:
                // Winter has two independent checks: the snowflake roll on Snow blocks and the
                // candy rules on Candy blocks.
                if (currentBiome.currentBlock.BlockType == BlockIndex.Snow) {
                    //check chance to award Snowflake item
                    rndSpecialSeasonalChance = ResourceManager.rand.NextDouble();

                    if (rndSpecialSeasonalChance < GameData.SNOWFLAKE_CHANCE_SNOWFLAKEPPS) {
                        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
                        ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Seasonal/snowflake"));
                        GameData.AwardUnlockableSeasonalItem(Struts.SeasonalItem.Snowflake);

                        //reset chance 
                        GameData.recalculateDropChance(
                                Struts.ItemType.SeasonalItem,
                                (int)Struts.SeasonalItem.Snowflake,
                                ref GameData.SNOWFLAKE_CHANCE_SNOWFLAKEPPS,
                                GameData.BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS);
                    }
                }
                if (PickaxeController.activePickaxe == Pickaxe.Candy && currentBiome.currentBlock.BlockType == BlockIndex.Candy) {
                    Achievements.UnlockSpecial(Achievements.SpecialEvent.CandyPickaxeonCandyBlock);

                    // The Santa hat can drop only while it is not owned and SantaHatActive is set.
                    // The roll is a flat 25% with no recalculation, and updatePPS runs after the
                    // flag changes.
                    if (GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.SantaHat] == false &&
                        GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.SantaHatActive] == true) {
                        //check chance to award Santa hat
                        rndSpecialSeasonalChance = ResourceManager.rand.NextDouble();

                        if (rndSpecialSeasonalChance < 0.25) {
                            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemPickaxe);
                            ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Seasonal/Santahat"));
                            GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.SantaHat] = true;
                            GameData.updatePPS();
                        }
                    }
                }
                break;
            default:
                //Do nothing
                break;
        }
    }

    /// <summary>
    /// Turns remaining health into a stage from 0 to 10 and steps lastBreakIndex up to it, one
    /// material every 0.01 s, so even a big hit shows every stage. Example: 30 of 100 health gives
    /// 10 - 3 = 7, and from stage 2 it shows 3, 4, 5, 6, 7. Stages only go back down through a
    /// reset to 0.
    /// </summary>
    private IEnumerator animateToCrack(Biome curBiome, bool Broken) {
        // Clamped at 0 so overkill damage cannot push the stage past 10, the last index of
        // blockCrackMat.
        float currentBlockHealth = Math.Max(0, curBiome.getCurrentBlockHealth());

        if (Broken) {
            lastBreakIndex = 0;
            blockBreakObjRenderer.material = blockCrackMat[0]; //it's been broken
        } else {
            float breakValue = 10 - (currentBlockHealth / curBiome.getCurrentBlockMaxHealth()) * 10;

            //Want smooth damage and not skipped images
            while ((int)breakValue > lastBreakIndex) {
                blockBreakObjRenderer.material = blockCrackMat[++lastBreakIndex];

                //In case user is quick clicker
                if (curBiome.getCurrentBlockHealth() <= 0) {
                    // The block reached zero health while stepping, so it jumps back to the base
                    // material instead of finishing the stages.
                    blockBreakObjRenderer.material = blockCrackMat[0];
                    lastBreakIndex = 0;
                    break;
                }

                yield return new WaitForSeconds(0.01f);
            }
        }

        yield return new WaitForSeconds(0.0f);
    }

    /// <summary>
    /// Puts the overlay back to the base material and stage 0 without waiting for a break.
    /// </summary>
    public void resetCrack() {
        lastBreakIndex = 0;
        blockBreakObjRenderer.material = blockCrackMat[0];
    }
}
