/*
 * Describes one minable block type: its enum index, health, spawn range, material and dig and
 * break sound clips, all filled in by the constructor from Unity Resources paths. Current health
 * starts at the maximum and is the only value with a public setter, so callers wear it down as the
 * block is hit. Two static helpers map block indices. One folds decorative variants into a base
 * index, and the other picks the mesh and material used to show an index, taking gem-style assets
 * from ResourceManager tables and falling back to a cube with the block's own material. The
 * constructor and that fallback share one material loader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block within the game.
/// </summary>
public class Block
{
    /// <summary>
    /// Creates a block, loading its material and sound clips from resources.
    /// </summary>
    public Block(BlockIndex blocktype, string[] audioDig, string[] audioBreak, float blockmaxhealth, double[] range)
    {
        // Both clip lists are created before the loops below fill them, so a block built with
        // empty path arrays still has empty, non-null lists.
        BlockAudioDig = new List<AudioClip>();
        BlockAudioBreak = new List<AudioClip>();
        BlockType = blocktype;
        BlockMaxHealth = blockmaxhealth;
        // A new block starts at full health, and after that only BlockCurrentHealth changes.
        BlockCurrentHealth = blockmaxhealth;
        // The caller's array itself is kept, not a copy, so later edits to it by the caller show
        // through here.
        BlockRarity = range;
        // Uses the same path rule as the fallback in BlockMeshAndMaterial, so a missing asset
        // gives null here too.
        BlockMaterial = BlockID_to_Material(blocktype);
        foreach (string digClip in audioDig)
        {
            // Clips load in the order of the path array. A path with no AudioClip behind it adds a
            // null entry, since Resources.Load returns null when nothing is found and the as cast
            // yields null for any other asset type.
            BlockAudioDig.Add(Resources.Load(digClip) as AudioClip);
        }
        foreach (string breakClip in audioBreak)
        {
            // Follows the same rule as the dig clips: order is kept and an unresolvable path adds
            // null.
            BlockAudioBreak.Add(Resources.Load(breakClip) as AudioClip);
        }
    }

    /// <summary>
    /// The block's location in the sprite sheet (i.e. what the block will display as).
    /// </summary>
    public BlockIndex BlockType
    {
        get;
        private set; 

    }
    /// <summary>
    /// Texture of the block.
    /// </summary>
    public Material BlockMaterial
    {
        get;
        private set;
    }
    /// <summary>
    /// Noises played when the block is hit.
    /// </summary>
    public List<AudioClip> BlockAudioDig
    {
        get;
        private set;
    }
    /// <summary>
    /// Noises played when the block is destroyed.
    /// </summary>
    public List<AudioClip> BlockAudioBreak
    {
        get;
        private set;
    }

    /// <summary>
    /// Max HP the block has.
    /// </summary>
    public float BlockMaxHealth
    {
        get;
        private set;
    }
    /// <summary>
    /// Starts equal to BlockMaxHealth. The setter is public and has no clamp, so callers must keep
    /// the value within range themselves.
    /// </summary>
    public float BlockCurrentHealth
    {
        get;
        set;
    }
    /// <summary>
    /// Likelihood this block will spawn. Values below 1 are added as a running sum
    /// to ensure that from [0-1] integrals are generated where each value indicates
    /// 1 - the total ranges of percentages above it.
    /// e.g. {.50, 0.25, 0.25} all sum to 99% so pick a number between {0-0.5, 0.5-75, 0.75-1}
    /// </summary>
    public Double[] BlockRarity
    {
        get;
        private set;
    }
    /// <summary>
    /// Picks out the actual texture from a tier 2 (broken) block
    /// </summary>
    public static BlockIndex CurrentBlockToRealBlock(BlockIndex currentBlock)
    {
        // Checks the variant groups in turn and returns the base index of the first group that
        // holds the input, e.g. Grass, GrassTop and SnowSide all give Dirt.
        if (currentBlock == BlockIndex.Grass ||
            currentBlock == BlockIndex.GrassTop ||
            currentBlock == BlockIndex.SnowSide)
        {
            return BlockIndex.Dirt;
        }
        else if(currentBlock == BlockIndex.BirchWood ||
            currentBlock == BlockIndex.TreeSpruce)
        {
            return BlockIndex.Wood;
        }
        else if(currentBlock == BlockIndex.SandstoneCarved ||
            currentBlock == BlockIndex.SandstoneSide ||
            currentBlock == BlockIndex.SandstoneSmooth)
        {
            return BlockIndex.Sandstone;
        }
        else if(currentBlock == BlockIndex.StoneMoss1 ||
            currentBlock == BlockIndex.StoneMoss2 ||
            currentBlock == BlockIndex.StoneBrick ||
            currentBlock == BlockIndex.StoneBrick2 ||
            currentBlock == BlockIndex.StoneBrick3)
        {
            return BlockIndex.Stone;
        }
        else if(currentBlock == BlockIndex.PodzolTop)
        {
            return BlockIndex.Podzol;
        }
        else if(currentBlock == BlockIndex.RedSandstoneCarved ||
            currentBlock == BlockIndex.RedSandstoneMix ||
            currentBlock == BlockIndex.RedSandstoneSide)
        {
            return BlockIndex.RedSandstone;
        }
        else if(currentBlock == BlockIndex.DandelionDirt ||
            currentBlock == BlockIndex.DandelionTree)
        {
            // Flower variants map to their seed index rather than to a block, and DandelionSeeds
            // and OrchidSeeds each have their own case in BlockMeshAndMaterial.
            return BlockIndex.DandelionSeeds;
        }
        else if(currentBlock == BlockIndex.OrchidDirt ||
            currentBlock == BlockIndex.OrchidTree)
        {
            return BlockIndex.OrchidSeeds;
        }
        else if (currentBlock == BlockIndex.PrismarineBricks ||
            currentBlock == BlockIndex.PrismarineDark ||
            currentBlock == BlockIndex.PrismarineRough)
        {
            return BlockIndex.Prismarine;
        }
        // Any index outside the groups above, base indices included, comes back unchanged, e.g.
        // Stone returns Stone. No base index appears in any group, so calling this twice gives the
        // same result as calling it once.
        return currentBlock;
    }
    /// <summary>
    /// Pulls the block's sprite off the sprite sheet.
    /// </summary>
    public static Material BlockID_to_Material(BlockIndex blockid)
    {
        // Load in texture from resources
        string address = "Textures/Materials/" + blockid.ToString() + "_mat";

        // The path is built from the enum name, e.g. BlockIndex.Stone loads
        // "Textures/Materials/Stone_mat". Renaming an enum member therefore needs a matching asset
        // rename, and a missing asset returns null.
        return Resources.Load(address) as Material;
    }
    /// <summary>
    /// Pairs the mesh and the material used to draw a block index. Only BlockMeshAndMaterial fills
    /// it.
    /// </summary>
    public struct BlockResourceDefinition
    {
        public Mesh mesh;
        public Material material;
    }

    public static BlockResourceDefinition BlockMeshAndMaterial(BlockIndex blockId)
    {
        // Left unassigned here. Every case below, default included, sets both fields before its
        // break, which is what lets the struct be returned without separate initialisation.
        BlockResourceDefinition definition;
        switch (blockId)
        {
            case BlockIndex.CoffeeBeans:
                // Here and below, mesh and material are looked up separately, so several items
                // share a mesh shape but keep their own material, e.g. Gold, Iron, Aluminum and
                // NetherBrick all use the Ingot mesh.
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Pellets];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.CoffeeBeans];
                break;
            case BlockIndex.Diamond:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Diamond];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Diamond];
                break;
            case BlockIndex.Coal:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Coal];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Coal];
                break;
            case BlockIndex.Ruby:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ruby];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Ruby];
                break;
            case BlockIndex.Emerald:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Emerald];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Emerald];
                break;
            case BlockIndex.Gold:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ingot];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Gold];
                break;
            case BlockIndex.Iron:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ingot];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Iron];
                break;
            case BlockIndex.Lapis:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Lapis];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Lapis];
                break;
            case BlockIndex.NetherQuartz:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.NetherQuartz];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.NetherQuartz];
                break;
            case BlockIndex.NetherBrick:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ingot];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.NetherBrick];
                break;
            case BlockIndex.Redstone:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Powder];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Redstone];
                break;
            case BlockIndex.GlowStone:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Powder];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.GlowStone];
                break;
            case BlockIndex.Runic:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Powder];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Runic];
                break;
            case BlockIndex.Aluminum:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ingot];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Aluminum];
                break;
            case BlockIndex.Topaz:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.IngotSquare];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Topaz];
                break;
            case BlockIndex.Coral:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Coral];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Coral];
                break;
            // The three prismarine variants fall through to Prismarine and get the same mesh and
            // material, matching how CurrentBlockToRealBlock folds them into Prismarine.
            case BlockIndex.PrismarineBricks:
            case BlockIndex.PrismarineDark:
            case BlockIndex.PrismarineRough:
            case BlockIndex.Prismarine:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Prismarine];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Prismarine];
                break;
            case BlockIndex.Jade:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.IngotSquare];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Jade];
                break;
            case BlockIndex.MoonRock:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.MoonRock];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.MoonRock];
                break;
            case BlockIndex.Pearl:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Pearl];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Pearl];
                break;
            case BlockIndex.AlienOoze:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.AlienOozeDrop];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.AlienOozeDrop];
                break;
            case BlockIndex.DandelionSeeds:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Petals];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Dandelion];
                break;
            case BlockIndex.OrchidSeeds:
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Petals];
                definition.material = ResourceManager.gemMatierals[ResourceManager.Gems.Orchid];
                break;
            default:
                // Every index without its own case is drawn as the Cube mesh with its material
                // loaded by enum name, e.g. Dirt uses "Textures/Materials/Dirt_mat".
                definition.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Cube];
                definition.material = BlockID_to_Material(blockId);
                break;
        }
        return definition;
    }
}
