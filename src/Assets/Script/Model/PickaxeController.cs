/*
 * Builds a fixed table of pickaxe blueprints once, in the static constructor, keyed by the Pickaxe
 * enum. Each player's progress is read from and written to GameData arrays indexed by the enum's
 * integer value: a level of 0 means locked. Non-vanity damage is the blueprint base damage times a
 * prestige-derived multiplier for the level. Vanity damage is a percentage of the strongest
 * unlocked non-vanity pickaxe. Crit chance grows linearly with level. The same table drives
 * unlocking, upgrade gating, shop prices, chest drops, UI stat text and texture paths.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public static class PickaxeController
{
    /// <summary>
    /// Default maxLevel for every blueprint that does not set its own; blueprints that set maxLevel
    /// to 1 can never be upgraded.
    /// </summary>
    private const int PICKAXE_MAX_LEVEL = 9;
    /// <summary>
    /// setActivePickaxe assigns this only after an unlock check, and UpgradePickaxe compares
    /// against it to decide whether current damage stats need refreshing.
    /// </summary>
    public static Pickaxe activePickaxe;
    /// <summary>
    /// Raised only by SignalPickaxeUpgradeEvent; UpgradePickaxe does not raise it, so callers that
    /// want listeners notified must signal separately.
    /// </summary>
    public static event Action PickaxeUpgraded;
    /// <summary>
    /// Display order for pickaxe lists, independent of both the enum's numeric values and the order
    /// blueprints are added to pLevels.
    /// </summary>
    public static Pickaxe[] PickaxeRenderOrder =
    {
        Pickaxe.Wood,
        Pickaxe.Clay,
        Pickaxe.Pumpkin,
        Pickaxe.Cactus,
        Pickaxe.Sandstone,
        Pickaxe.Glass,
        Pickaxe.Ice,
        Pickaxe.Stone,
        Pickaxe.Iron,
        Pickaxe.Lapis,
        Pickaxe.Gold,
        Pickaxe.Diamond,
        Pickaxe.Emerald,
        Pickaxe.Obsidian,
        Pickaxe.Bedrock,
        Pickaxe.Ruby,
        Pickaxe.CookieStaff,
        Pickaxe.RedSandstone,
        Pickaxe.Topaz,
        Pickaxe.Jade,
        Pickaxe.Trident,
        Pickaxe.Pearl,
        Pickaxe.Moon,
        Pickaxe.Alien,
        Pickaxe.Bone,
        Pickaxe.BlackAndWhite,
        Pickaxe.Creep,
        Pickaxe.Candy,
        Pickaxe.Torch,
        Pickaxe.Chest,
        Pickaxe.Fire,
    };

    /// <summary>
    /// One blueprint per Pickaxe; any lookup for a pickaxe without an entry throws
    /// KeyNotFoundException from the dictionary indexer.
    /// </summary>
    private static Dictionary<Pickaxe, PickaxeBlueprint> pLevels;

    /// <summary>
    /// GetImagePath appends the lower-cased pickaxe name and a level to this, e.g.
    /// "Textures/Pickaxes/pickaxe_iron_3".
    /// </summary>
    private static string imgPath = "Textures/Pickaxes/pickaxe_";
    /// <summary>
    /// Set once from the Wood blueprint during static construction, so it holds 10.
    /// </summary>
    public static float baseDamage;

    /// <summary>
    /// Runs once, before any first use of the class; Dictionary.Add throws on a duplicate key, so
    /// each Pickaxe value may be registered only once. Values computed here, such as the Candy
    /// locked text, are fixed for the rest of the session.
    /// </summary>
    static PickaxeController()
    {
        pLevels = new Dictionary<Pickaxe, PickaxeBlueprint>();

        // Wood is the starting pickaxe and is neither sold nor dropped. Its unscaled baseDamage is
        // also the floor that _getBestPickaxe starts from.
        PickaxeBlueprint p0 = new PickaxeBlueprint(Pickaxe.Wood);
        p0.dropable = false;
        p0.purchasable = false;
        p0.currencyBlock = BlockIndex.Wood;
        p0.blockCost = 25;
        p0.baseDamage = 10;
        p0.damageScalar = 0.1f;
        p0.critChance = 0.01f;
        p0.critChanceScalar = 0.01f;
        p0.prestigeOffset = 0;
        p0.description = "Pickaxe crafted from Wood";
        p0.lockedInfo = "impossibru!";
        p0.biomeAffinity = Struts.Biomes.Plain;
        pLevels.Add(p0.pickaxe, p0);
        
        // Read after p0 is filled in, so it captures Wood's damage of 10 rather than the blueprint
        // default of 0.
        baseDamage = p0.baseDamage;
        
        // Non-vanity blueprints follow one pattern: a rising baseDamage that is scaled by level, a
        // starting critChance, and a per-level crit increment.
        PickaxeBlueprint p1 = new PickaxeBlueprint(Pickaxe.Clay);
        p1.dropable = false;
        p1.purchasable = true;
        p1.currencyBlock = BlockIndex.Clay;
        p1.blockCost = 100;
        p1.baseDamage = 15;
        p1.damageScalar = 0.1f;
        p1.critChance = 0.01f;
        p1.critChanceScalar = 0.01f;
        p1.description = "Pickaxe molded from Clay";
        p1.lockedInfo = "Can be unlocked\n in the Store";
        p1.biomeAffinity = Struts.Biomes.Plain;
        pLevels.Add(p1.pickaxe, p1);


        PickaxeBlueprint p12 = new PickaxeBlueprint(Pickaxe.Cactus);
        p12.dropable = false;
        p12.purchasable = true;
        p12.currencyBlock = BlockIndex.Cactus;
        p12.blockCost = 250;
        p12.baseDamage = 20;
        p12.damageScalar = 0.1f;
        p12.critChance = 0.02f;
        p12.critChanceScalar = 0.01f;
        p12.description = "Prickly Pickaxe carefully\ncrafted from Cactus";
        p12.lockedInfo = "Can be unlocked\nin the Store";
        p12.biomeAffinity = Struts.Biomes.Desert;
        pLevels.Add(p12.pickaxe, p12);


        PickaxeBlueprint p18 = new PickaxeBlueprint(Pickaxe.Sandstone);
        p18.dropable = false;
        p18.purchasable = true;
        p18.currencyBlock = BlockIndex.Sandstone;
        p18.blockCost = 500;
        p18.baseDamage = 25;
        p18.damageScalar = 0.1f;
        p18.critChance = 0.025f;
        p18.critChanceScalar = 0.01f;
        p18.description = "Pickaxe masoned from Sandstone";
        p18.lockedInfo = "Can be unlocked\n in the Store";
        p18.biomeAffinity = Struts.Biomes.Desert;
        pLevels.Add(p18.pickaxe, p18);


        PickaxeBlueprint p2 = new PickaxeBlueprint(Pickaxe.Ice);
        p2.dropable = false;
        p2.purchasable = true;
        p2.currencyBlock = BlockIndex.Ice;
        p2.blockCost = 500;
        p2.baseDamage = 30;
        p2.damageScalar = 0.1f;
        p2.critChance = 0.025f;
        p2.critChanceScalar = 0.01f;
        p2.description = "Pickaxe carved from Ice";
        p2.lockedInfo = "Can be unlocked\nin the Store";
        p2.biomeAffinity = Struts.Biomes.Snow;
        pLevels.Add(p2.pickaxe, p2);

        PickaxeBlueprint p3 = new PickaxeBlueprint(Pickaxe.Stone);
        p3.dropable = false;
        p3.purchasable = true;
        p3.currencyBlock = BlockIndex.Stone;
        p3.blockCost = 500;
        p3.baseDamage = 35;
        p3.damageScalar = 0.1f;
        p3.critChance = 0.03f;
        p3.critChanceScalar = 0.01f;
        p3.description = "Pickaxe crafted from Stone";
        p3.lockedInfo = "Can be unlocked\nin the Store";
        p3.biomeAffinity = Struts.Biomes.Snow;
        pLevels.Add(p3.pickaxe, p3);

        PickaxeBlueprint p4 = new PickaxeBlueprint(Pickaxe.Iron);
        p4.dropable = false;
        p4.purchasable = true;
        p4.currencyBlock = BlockIndex.Iron;
        p4.blockCost = 300;
        p4.baseDamage = 40;
        p4.damageScalar = 0.1f;
        p4.critChance = 0.03f;
        p4.critChanceScalar = 0.01f;
        p4.description = "Pickaxe forged from Iron";
        p4.lockedInfo = "Can be unlocked\nin the Store";
        p4.biomeAffinity = Struts.Biomes.Cave;
        pLevels.Add(p4.pickaxe, p4);

        PickaxeBlueprint p5 = new PickaxeBlueprint(Pickaxe.Lapis);
        p5.dropable = false;
        p5.purchasable = true;
        p5.currencyBlock = BlockIndex.Lapis;
        p5.blockCost = 500;
        p5.baseDamage = 45;
        p5.damageScalar = 0.1f;
        p5.critChance = 0.03f;
        p5.critChanceScalar = 0.01f;
        p5.description = "Pickaxe forged from Lapis";
        p5.lockedInfo = "Can be unlocked\nin the Store";
        p5.biomeAffinity = Struts.Biomes.Cave;
        pLevels.Add(p5.pickaxe, p5);

        PickaxeBlueprint p6 = new PickaxeBlueprint(Pickaxe.Gold);
        p6.dropable = false;
        p6.purchasable = true;
        p6.currencyBlock = BlockIndex.Gold;
        p6.blockCost = 300;
        p6.baseDamage = 50;
        p6.damageScalar = 0.1f;
        p6.critChance = 0.035f;
        p6.critChanceScalar = 0.01f;
        p6.description = "Pickaxe forged from Gold";
        p6.lockedInfo = "Can be unlocked\nin the Store";
        p6.biomeAffinity = Struts.Biomes.Cave;
        pLevels.Add(p6.pickaxe, p6);

        PickaxeBlueprint p7 = new PickaxeBlueprint(Pickaxe.Diamond);
        p7.dropable = false;
        p7.purchasable = true;
        p7.currencyBlock = BlockIndex.Diamond;
        p7.blockCost = 250;
        p7.baseDamage = 55;
        p7.damageScalar = 0.1f;
        p7.critChance = 0.04f;
        p7.critChanceScalar = 0.01f;
        p7.description = "Pickaxe forged from Diamond";
        p7.lockedInfo = "Can be unlocked\nin the Store";
        p7.biomeAffinity = Struts.Biomes.Cave;
        pLevels.Add(p7.pickaxe, p7);

        PickaxeBlueprint p8 = new PickaxeBlueprint(Pickaxe.Emerald);
        p8.dropable = false;
        p8.purchasable = true;
        p8.currencyBlock = BlockIndex.Emerald;
        p8.blockCost = 100;
        p8.baseDamage = 60;
        p8.damageScalar = 0.1f;
        p8.critChance = 0.04f;
        p8.critChanceScalar = 0.01f;
        p8.description = "Pickaxe forged from Emerald";
        p8.lockedInfo = "Can be unlocked\nin the Store";
        p8.biomeAffinity = Struts.Biomes.Cave;
        pLevels.Add(p8.pickaxe, p8);

        PickaxeBlueprint p9 = new PickaxeBlueprint(Pickaxe.Ruby);
        p9.dropable = false;
        p9.purchasable = true;
        p9.currencyBlock = BlockIndex.Ruby;
        p9.blockCost = 100;
        p9.baseDamage = 65;
        p9.damageScalar = 0.1f;
        p9.critChance = 0.045f;
        p9.critChanceScalar = 0.01f;
        p9.description = "Pickaxe forged from Ruby";
        p9.lockedInfo = "Can be unlocked\nin the Store";
        p9.biomeAffinity = Struts.Biomes.Nether;
        pLevels.Add(p9.pickaxe, p9);

        PickaxeBlueprint p13 = new PickaxeBlueprint(Pickaxe.RedSandstone);
        p13.dropable = false;
        p13.purchasable = true;
        p13.currencyBlock = BlockIndex.RedSandstone;
        p13.blockCost = 500;
        p13.baseDamage = 70;
        p13.damageScalar = 0.1f;
        p13.critChance = 0.05f;
        p13.critChanceScalar = 0.01f;
        p13.description = "Pickaxe crafted\nfrom Red Sandstone";
        p13.lockedInfo = "Can be unlocked\nin the Store";
        p13.biomeAffinity = Struts.Biomes.Mesa;
        pLevels.Add(p13.pickaxe, p13);

        PickaxeBlueprint p14 = new PickaxeBlueprint(Pickaxe.Topaz);
        p14.dropable = false;
        p14.purchasable = true;
        p14.currencyBlock = BlockIndex.Topaz;
        p14.blockCost = 100;
        p14.baseDamage = 75;
        p14.damageScalar = 0.1f;
        p14.critChance = 0.055f;
        p14.critChanceScalar = 0.01f;
        p14.description = "Pickaxe crafted from Topaz";
        p14.lockedInfo = "Can be unlocked\nin the Store";
        p14.biomeAffinity = Struts.Biomes.Mesa;
        pLevels.Add(p14.pickaxe, p14);

        PickaxeBlueprint p15 = new PickaxeBlueprint(Pickaxe.Jade);
        p15.dropable = false;
        p15.purchasable = true;
        p15.currencyBlock = BlockIndex.Jade;
        p15.blockCost = 100;
        p15.baseDamage = 80;
        p15.damageScalar = 0.1f;
        p15.critChance = 0.06f;
        p15.critChanceScalar = 0.01f;
        p15.description = "Pickaxe crafted from Jade";
        p15.lockedInfo = "Can be unlocked\nin the Store";
        p15.biomeAffinity = Struts.Biomes.Jungle;
        pLevels.Add(p15.pickaxe, p15);

        PickaxeBlueprint p16 = new PickaxeBlueprint(Pickaxe.Trident);
        p16.dropable = false;
        p16.purchasable = true;
        p16.currencyBlock = BlockIndex.Prismarine;
        p16.blockCost = 500;
        p16.baseDamage = 85;
        p16.damageScalar = 0.1f;
        p16.critChance = 0.07f;
        p16.critChanceScalar = 0.01f;
        p16.description = "Oceanic Pickaxe\nforged from Prismarine";
        p16.lockedInfo = "Can be unlocked\nin the Store";
        p16.biomeAffinity = Struts.Biomes.Ocean;
        pLevels.Add(p16.pickaxe, p16);

        PickaxeBlueprint p17 = new PickaxeBlueprint(Pickaxe.Pearl);
        p17.dropable = false;
        p17.purchasable = true;
        p17.currencyBlock = BlockIndex.Pearl;
        p17.blockCost = 100;
        p17.baseDamage = 90;
        p17.damageScalar = 0.1f;
        p17.critChance = 0.075f;
        p17.critChanceScalar = 0.01f;
        p17.description = "Pickaxe crafted from Pearl";
        p17.lockedInfo = "Can be unlocked\nin the Store";
        p17.biomeAffinity = Struts.Biomes.Ocean;
        pLevels.Add(p17.pickaxe, p17);

        PickaxeBlueprint p19 = new PickaxeBlueprint(Pickaxe.Moon);
        p19.dropable = false;
        p19.purchasable = true;
        p19.currencyBlock = BlockIndex.MoonRock;
        p19.blockCost = 1000;
        p19.baseDamage = 95;
        p19.damageScalar = 0.1f;
        p19.critChance = 0.08f;
        p19.critChanceScalar = 0.01f;
        p19.description = "Spacy Pickaxe\ncrafted from moon rocks";
        p19.lockedInfo = "Can be unlocked\nin the Store";
        p19.biomeAffinity = Struts.Biomes.Moon;
        pLevels.Add(p19.pickaxe, p19);


        PickaxeBlueprint p110 = new PickaxeBlueprint(Pickaxe.Alien);
        // Alien raises critChanceScalar to 0.02, so each level past the first adds two percentage
        // points of crit instead of one.
        p110.dropable = false;
        p110.purchasable = true;
        p110.currencyBlock = BlockIndex.AlienOoze;
        p110.blockCost = 250;
        p110.baseDamage = 100;
        p110.damageScalar = 0.1f;
        p110.critChance = 0.1f;
        p110.critChanceScalar = 0.02f;
        p110.description = "Eerie Pickaxe forged\nfrom extraterrestrial elements";
        p110.lockedInfo = "Can be unlocked\nin the Store";
        p110.biomeAffinity = Struts.Biomes.Moon;
        pLevels.Add(p110.pickaxe, p110);

        // Vanity blueprints leave baseDamage at 0 because _getDamage never reads it for them.
        // Their damage is vanityPercent (here 1.0, i.e. 100%) of the best unlocked non-vanity
        // pickaxe's damage.
        PickaxeBlueprint p11 = new PickaxeBlueprint(Pickaxe.Pumpkin);
        p11.dropable = true;
        p11.purchasable = true;
        p11.isVanity = true;
        p11.vanityPercent = 1f;
        p11.currencyBlock = BlockIndex.Pumpkin;
        p11.blockCost = 100;
        p11.critChance = 0.04f;
        p11.critChanceScalar = 0.01f;
        p11.description = "Tormented Pickaxe\ncrafted from Pumpkin";
        p11.lockedInfo = "Can be unlocked\nin the Store\n\nAlso found in chests";
        p11.biomeAffinity = Struts.Biomes.Plain;
        pLevels.Add(p11.pickaxe, p11);

        PickaxeBlueprint p111 = new PickaxeBlueprint(Pickaxe.Obsidian);
        p111.dropable = true;
        p111.purchasable = true;
        p111.isVanity = true;
        p111.vanityPercent = 1f;
        p111.currencyBlock = BlockIndex.Obsidian;
        p111.blockCost = 250;
        p111.critChance = 0.04f;
        p111.critChanceScalar = 0.01f;
        p111.description = "Pickaxe forged from Obsidian";
        p111.lockedInfo = "Can be unlocked\nin the Store\n\nAlso found in chests";
        p111.biomeAffinity = Struts.Biomes.Cave;
        pLevels.Add(p111.pickaxe, p111);


        PickaxeBlueprint p112 = new PickaxeBlueprint(Pickaxe.Bedrock);
        p112.dropable = true;
        p112.purchasable = true;
        p112.isVanity = true;
        p112.vanityPercent = 1f;
        p112.currencyBlock = BlockIndex.Bedrock;
        p112.blockCost = 100;
        p112.critChance = 0.035f;
        p112.critChanceScalar = 0.01f;
        p112.description = "Heavy Pickaxe forged from Bedrock";
        p112.lockedInfo = "Can be unlocked\nin the Store\n\nAlso found in chests";
        p112.biomeAffinity = Struts.Biomes.Cave;
        pLevels.Add(p112.pickaxe, p112);

        PickaxeBlueprint p113 = new PickaxeBlueprint(Pickaxe.Bone);
        p113.dropable = true;
        p113.isVanity = true;
        p113.vanityPercent = 0.8f;
        // With maxLevel 1, CanBeUpgraded returns false, and IsUpgradableNow fails as soon as the
        // pickaxe is unlocked at level 1.
        p113.maxLevel = 1;
        p113.critChance = 0.04f;
        p113.critChanceScalar = 0.01f;
        p113.description = "Haunted Pickaxe\ncrated from real Bones\n\nWolves are very\nfond of this Pickaxe";
        p113.lockedInfo = "Can be found in chests\n\nHas a special ability";
        pLevels.Add(p113.pickaxe, p113);

        PickaxeBlueprint p114 = new PickaxeBlueprint(Pickaxe.BlackAndWhite);
        p114.dropable = true;
        p114.isVanity = true;
        p114.vanityPercent = 0.8f;
        p114.maxLevel = 1;
        p114.critChance = 0.04f;
        p114.critChanceScalar = 0.01f;
        p114.description = "Monochromatic Pickaxe\n\nMay instant-break blocks";
        p114.lockedInfo = "Can be found in chests\n\nHas a special ability";
        pLevels.Add(p114.pickaxe, p114);

        PickaxeBlueprint p115 = new PickaxeBlueprint(Pickaxe.Chest);
        p115.dropable = true;
        p115.isVanity = true;
        // specialTexture makes GetImagePath append "_gui" when a GUI image is requested.
        p115.specialTexture = true;
        p115.vanityPercent = 0.8f;
        p115.maxLevel = 1;
        p115.critChance = 0.04f;
        p115.critChanceScalar = 0.01f;
        p115.description = "Lucky Pickaxe\ncrafted from a Large Chest\n\nMay net multiple blocks\non break";
        p115.lockedInfo = "Can be found in chests\n\nHas a special ability";
        pLevels.Add(p115.pickaxe, p115);


        // Torch keeps the default maxLevel of 9. Because vanity damage ignores level, its upgrades
        // only raise crit chance.
        PickaxeBlueprint p116 = new PickaxeBlueprint(Pickaxe.Torch);
        p116.dropable = true;
        p116.isVanity = true;
        p116.specialTexture = true;
        p116.vanityPercent = 0.8f;
        p116.currencyBlock = BlockIndex.Runic;
        p116.blockCost = 50;
        p116.critChance = 0.04f;
        p116.critChanceScalar = 0.01f;
        p116.description = "Magical Torch from\nthe depths of the cave\n\nMay ignite on impact";
        p116.lockedInfo = "Can be found in chests\n\nHas a special ability";
        p116.biomeAffinity = Struts.Biomes.Cave;
        pLevels.Add(p116.pickaxe, p116);


        PickaxeBlueprint p117 = new PickaxeBlueprint(Pickaxe.CookieStaff);
        p117.dropable = true;
        p117.isVanity = true;
        p117.purchasable = true;
        p117.vanityPercent = 0.8f;
        p117.currencyBlock = BlockIndex.EndStone;
        p117.blockCost = 1000;
        p117.critChance = 0.04f;
        p117.critChanceScalar = 0.01f;
        // Returned by GetPickMult; every other blueprint keeps the default of 1.
        p117.pickMultiplier = 2;
        p117.description = "Crunchy Pickaxe\ncrafted from Cookies\n\nx2 Picks with this Pickaxe";
        p117.lockedInfo = "Can be unlocked\nin the Store\n\nAlso found in chests";
        p117.biomeAffinity = Struts.Biomes.Nether;
        pLevels.Add(p117.pickaxe, p117);

        PickaxeBlueprint p118 = new PickaxeBlueprint(Pickaxe.Creep);
        // Creep is vanity but not dropable, so GetDropables never offers it as a chest reward.
        p118.dropable = false;
        p118.isVanity = true;
        p118.purchasable = true;
        p118.vanityPercent = 0.8f;
        p118.currencyBlock = BlockIndex.GunPowder;
        p118.blockCost = 300;
        p118.critChance = 0.04f;
        p118.critChanceScalar = 0.01f;
        p118.description = "Creep Pickaxe\ncrafted from Gunpowder\n\nMobs appear more frequently\nwith this pickaxe equipped\nOne-shots Creeps";
        p118.lockedInfo = "Can be unlocked\nin the Store";
        p118.biomeAffinity = Struts.Biomes.Cave;
        pLevels.Add(p118.pickaxe, p118);

        PickaxeBlueprint p119 = new PickaxeBlueprint(Pickaxe.Fire);
        p119.dropable = true;
        p119.isVanity = true;
        p119.specialTexture = true;
        p119.vanityPercent = 1f;
        p119.currencyBlock = BlockIndex.Runic;
        p119.blockCost = 25;
        // A starting crit of 0.2 with 0.02 per level gives 0.36 at level 9. GetImagePath always
        // uses the level-1 texture for Fire.
        p119.critChance = 0.2f;
        p119.critChanceScalar = 0.02f;
        p119.description = "Enflamed Pickaxe forged in Fire";
        p119.lockedInfo = "Rare Pickaxe\n\nCan be found in chests";
        pLevels.Add(p119.pickaxe, p119);

        PickaxeBlueprint p120 = new PickaxeBlueprint(Pickaxe.Glass);
        p120.dropable = false;
        p120.purchasable = true;
        p120.maxLevel = 1;
        p120.currencyBlock = BlockIndex.Glass;
        p120.blockCost = 100;
        // Glass has zero damage and no crit values, so crit stays at the default 0.
        // _getStatsString special-cases Glass to show "---" damage and 0 crit.
        p120.baseDamage = 0;
        p120.description = "Fragile Pickaxe\ncrafted from Glass\n\nCareful with this one!";
        p120.lockedInfo = "Can be unlocked\nin the Store";
        p120.biomeAffinity = Struts.Biomes.Desert;
        pLevels.Add(p120.pickaxe, p120);


        PickaxeBlueprint ss200 = new PickaxeBlueprint(Pickaxe.Candy);
        ss200.dropable = true;
        ss200.purchasable = true;
        ss200.seasonal = true;
        ss200.isVanity = true;
        ss200.vanityPercent = 1f;
        ss200.season = Struts.SpecialEvent.Winter;
        ss200.currencyBlock = BlockIndex.Candy;
        ss200.blockCost = 100;
        ss200.critChance = 0.04f;
        ss200.critChanceScalar = 0.01f;
        ss200.description = "Tasty Pickaxe\ncrafted from sweets\n\nLet it snow!";
        // The active season is checked only here, at static construction. A season change later in
        // the session does not update this text.
        ss200.lockedInfo = GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter ? "Can be unlocked\nin the Store\n\nAlso found in chests" : "Seasonal Pickaxe\nonly available in Winter";
        pLevels.Add(ss200.pickaxe, ss200);
    }

    #region Public High-Level Methods
    /// <summary>
    /// Returns false and leaves activePickaxe unchanged when the pickaxe's level is 0. On success,
    /// Damage.UpdateCurrentStats recomputes stats for the new active pickaxe.
    /// </summary>
    public static bool setActivePickaxe(Pickaxe pick)
    {
        if (IsUnlocked(pick))
        {
            activePickaxe = pick;
            Damage.UpdateCurrentStats();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the saved level by the enum's integer value; 0 means locked.
    /// </summary>
    public static int GetLevel(Pickaxe pick)
    {
        return GameData.pickaxeLevels[(int)pick];
    }

    public static float GetDamage(Pickaxe pick)
    {
        return _getDamage(pick, GetLevel(pick));
    }

    public static float GetCritChance(Pickaxe pick)
    {
        return _getCritChance(pick, GetLevel(pick));
    }

    public static float GetCritPicksBonus(Pickaxe pick)
    {
        return pLevels[pick].critPicksBonusMultipler;
    }

    public static float GetCritDamageBonus(Pickaxe pick)
    {
        return pLevels[pick].critDamageBonusMultipler;
    }

    public static int GetPickMult(Pickaxe pick)
    {
        return pLevels[pick].pickMultiplier;
    }

    public static int GetPrestigeOffset(Pickaxe pick)
    {
        return pLevels[pick].prestigeOffset;
    }

    public static Struts.Biomes GetBiomeAffinity(Pickaxe pick)
    {
        return pLevels[pick].biomeAffinity;
    }

    public static Struts.SpecialEvent GetSeason(Pickaxe pick)
    {
        return pLevels[pick].season;
    }

    public static Pickaxe GetBestPickaxe()
    {
        return _getBestPickaxe();
    }

    public static float GetMaxDamage()
    {
        return GetDamage(GetBestPickaxe());
    }

    private static float _getDamage(Pickaxe pick, int level)
    {
        if (pLevels[pick].isVanity)
        {
            return _getVanityDamage(pick);
        }
        // For example, Iron (base 40) is multiplied by whatever PrestigeController returns for the
        // given level, so the same level can be priced or previewed without being owned.
        return (float)(pLevels[pick].baseDamage * PrestigeController.GetPickaxeStrengthMultiplier(level));
    }

    /// <summary>
    /// Bone at 0.8, with a best pickaxe dealing 100, gives 80. GetMaxDamage only considers
    /// non-vanity pickaxes, which keeps this from calling back into itself.
    /// </summary>
    private static float _getVanityDamage(Pickaxe pick)
    {
        return pLevels[pick].vanityPercent * GetMaxDamage();
    }

    private static float _getCritChance(Pickaxe pick, int level)
    {
        // Level 1 adds nothing, and level 0 is clamped to the same. For example, Iron at level 3
        // gives 0.03 + 0.01 × 2 = 0.05.
        float bonusCrit = pLevels[pick].critChanceScalar * Math.Max(level - 1, 0);
        return pLevels[pick].critChance + bonusCrit;
    }

    private static string _getCritString(Pickaxe pick, int level)
    {
        // Converts the fraction to a percentage with at most one decimal place shown: 0.05 becomes
        // "5" and 0.045 becomes "4.5".
        return String.Format("{0:0.#}", Math.Round(_getCritChance(pick, level) * 100, 2));
    }

    /// <summary>
    /// Starts from Wood's unscaled base damage of 10 and scans the unlocked flags by index, keeping
    /// a candidate only if its damage is strictly greater. Ties therefore keep the lower index, and
    /// Wood is returned if nothing beats 10.
    /// </summary>
    private static Pickaxe _getBestPickaxe()
    {
        Pickaxe bestPick = Pickaxe.Wood;
        float bestDmg = pLevels[bestPick].baseDamage;
        for (int i = 0; i < GameData.pickaxesUnlocked.Length; i++)
        {
            // Uses the pickaxesUnlocked flags, whereas IsUnlocked uses the level array;
            // UnlockPickaxe keeps the two in step.
            if (GameData.pickaxesUnlocked[i])
            {
                Pickaxe pickaxe = (Pickaxe)i;
                // The isVanity test must come first. Calling GetDamage on a vanity pickaxe would
                // call GetMaxDamage and re-enter this scan without end; the short-circuit &&
                // prevents that.
                if (!pLevels[pickaxe].isVanity && GetDamage(pickaxe) > bestDmg)
                {
                    bestDmg = GetDamage(pickaxe);
                    bestPick = pickaxe;
                }
            }
        }
        return bestPick;
    }

    /// <summary>
    /// Unlock state is derived from the level alone, so any pickaxe with level 1 or higher counts
    /// as unlocked.
    /// </summary>
    public static bool IsUnlocked(Pickaxe pick)
    {
        return GetLevel(pick) > 0;
    }

    public static bool IsLocked(Pickaxe pick)
    {
        return !IsUnlocked(pick);
    }

    /// <summary>
    /// Sets the unlock flag and raises the level to 1 if it was lower. An already-upgraded pickaxe
    /// keeps its level, so calling this twice changes nothing.
    /// </summary>
    public static void UnlockPickaxe(Pickaxe pick)
    {
        GameData.pickaxesUnlocked[(int)pick] = true;
        if (GameData.pickaxeLevels[(int)pick] < 1)
        {
            GameData.pickaxeLevels[(int)pick] = 1;
        }
    }

    public static bool isSeasonal(Pickaxe pick)
    {
        return pLevels[pick].seasonal;
    }

    public static bool isVanity(Pickaxe pick)
    {
        return pLevels[pick].isVanity;
    }

    /// <summary>
    /// Reflects only the blueprint's cap, not the current level or prestige; IsUpgradableNow checks
    /// those.
    /// </summary>
    public static bool CanBeUpgraded(Pickaxe pick)
    {
        return pLevels[pick].maxLevel > 1;
    }

    public static bool IsUpgradableNow(Pickaxe pick)
    {
        // All three conditions must hold: unlocked, below the cap, and prestige level at least the
        // current level minus the blueprint offset. For example, a level-3 pickaxe with offset 0
        // needs PrestigeController.Level of 3 or more.
        return IsUnlocked(pick) && GetLevel(pick) < pLevels[pick].maxLevel && PrestigeController.Level >= (GetLevel(pick) - GetPrestigeOffset(pick));
    }

    /// <summary>
    /// Does nothing when the pickaxe is not upgradable now. Stats are refreshed only when the
    /// upgraded pickaxe is the active one, and the texture is updated only if the caller asks for
    /// it.
    /// </summary>
    public static void UpgradePickaxe(Pickaxe pick, bool updateTextureNow = false)
    {
        if (IsUpgradableNow(pick))
        {
            GameData.pickaxeLevels[(int)pick]++;
            if (activePickaxe == pick)
            {
                Damage.UpdateCurrentStats();
                if (updateTextureNow)
                {
                    ResourceManager.PickaxeScript.UpdatePickaxeLevelTexture();
                }
            }
        }
    }

    public static bool IsMaxLevel(Pickaxe pick)
    {
        // Requires an exact match with maxLevel, so a locked pickaxe (level 0) is never reported
        // as max level.
        return IsUnlocked(pick) && GetLevel(pick) == pLevels[pick].maxLevel;
    }

    public static bool IsPurchasable(Pickaxe pick)
    {
        return pLevels[pick].purchasable;
    }

    public static BlockIndex GetPurchaseBlock(Pickaxe pick)
    {
        return pLevels[pick].currencyBlock;
    }
    public static int GetBlockCost(Pickaxe pick)
    {
        // Wood at level 1 costs a single block; at any other level it costs the blueprint's 25.
        // Every other pickaxe always uses its blueprint cost.
        if (pick == Pickaxe.Wood && GetLevel(pick) == 1)
        {
            return 1;
        }
        return pLevels[pick].blockCost;
    }

    /// <summary>
    /// Collects chest-eligible pickaxes the player does not own yet, in pLevels enumeration order.
    /// Returns an empty list once all of them are unlocked.
    /// </summary>
    public static List<Pickaxe> GetDropables()
    {
        List<Pickaxe> dropables = new List<Pickaxe>();
        foreach (var pLevel in pLevels.Values)
        {
            if (pLevel.dropable && IsLocked(pLevel.pickaxe))
            {
                dropables.Add(pLevel.pickaxe);
            }
        }
        return dropables;
    }

    public static List<Pickaxe> GetUpgradables()
    {
        List<Pickaxe> upgradables = new List<Pickaxe>();
        // Scans every blueprint through IsUpgradableNow, so the prestige gate and the level cap
        // both apply.
        foreach (var pLevel in pLevels.Values)
        {
            if (IsUpgradableNow(pLevel.pickaxe))
            {
                upgradables.Add(pLevel.pickaxe);
            }
        }
        return upgradables;
    }

    public static String GetName(Pickaxe pick)
    {
        // Takes the enum's description text from Struts.GetEnumDescription and appends " Pickaxe".
        return Struts.GetEnumDescription(pick) + " Pickaxe";
    }

    public static String GetDescription(Pickaxe pick)
    {
        // Vanity entries get a green rich-text note about scaled damage appended after the
        // blueprint text.
        if (isVanity(pick))
        {
            return pLevels[pick].description + "\n\n<color=green>Scaled damage based on\nstrongest Pickaxe</color>";
        }
        return pLevels[pick].description;
    }

    public static String GetLockedInfo(Pickaxe pick)
    {
        if (isVanity(pick))
        {
            return pLevels[pick].lockedInfo + "\n\n<color=green>Scaled damage based on\nstrongest Pickaxe</color>";
        }
        return pLevels[pick].lockedInfo;
    }

    private static string GetVanityPercentString(Pickaxe pick, int level)
    {
        // Multiplies the fraction by 100 and rounds it, so 0.8 becomes "80%" wrapped in green
        // color tags.
        return "<color=green>" + Math.Round(pLevels[pick].vanityPercent * 100, 0) + "%</color>";
    }

    private static string GetVanityDamageString(Pickaxe pick, int level)
    {
        // Computed live from the current best pickaxe, so the value changes as stronger pickaxes
        // are unlocked or upgraded.
        return "<color=green>" + _getVanityDamage(pick) + "</color>";
    }

    public static String GetStatsString(Pickaxe pick, bool isVertical = false)
    {
        return _getStatsString(pick, GetLevel(pick), isVertical);
    }

    /// <summary>
    /// For a locked pickaxe (level 0), this previews level 1. The locked-popup variant drops the
    /// "Next Level:" header and uses a blank-line separator.
    /// </summary>
    public static String GetNextLevelStats(Pickaxe pick, bool isLockedPopup = false)
    {
        if (IsMaxLevel(pick))
        {
            return "Already Max Level";
        }
        return (!isLockedPopup ? "Next Level:\n" : string.Empty) + _getStatsString(pick, GetLevel(pick) + 1, isLockedPopup);
    }

    private static string _getStatsString(Pickaxe pick, int level, bool isLockedPopup = false)
    {
        // Both values are computed for the requested level before the Glass and vanity overrides
        // replace them.
        string dmg = GUIUtil.SuffixifyFloat(_getDamage(pick, level));
        string crit = _getCritString(pick, level);
        if (pick == Pickaxe.Glass)
        {
            dmg = "<color=grey>---</color>";
            crit = "0";
        }
        else if (pLevels[pick].isVanity)
        {
            // Vanity damage is shown only for the current level or below. For a next-level
            // preview, dmg becomes empty and only the CRIT part is printed, because vanity damage
            // does not change with level.
            dmg = level <= GetLevel(pick) ? GetVanityDamageString(pick, level) : String.Empty;
        }
        // The popup layout stacks damage and crit on separate lines; other layouts keep them on
        // one line separated by spaces.
        String endl = isLockedPopup ? "\n\n" : "    ";
        // Produces "DMG: <value>" plus the separator, or nothing at all when dmg is empty; the
        // crit part always ends with "%".
        dmg = !String.IsNullOrEmpty(dmg) ? "DMG: " + dmg + endl : string.Empty;
        return dmg + "CRIT: " + crit + "%";
    }

    private static String GetImagePath(Pickaxe pick, int level, bool gui = true)
    {
        // Fire ships with a single texture regardless of level.
        if (pick == Pickaxe.Fire)
        {
            level = 1;
        }
        String path = imgPath + pick.ToString().ToLower() + "_" + level;

        if (IsSpecialTexture(pick) && gui)
        {
            path += "_gui";
        }

        return path;
    }

    public static Texture2D GetImage(Pickaxe pick, int? level = null, bool gui = true)
    {
        // A null level means the current level. Locked (0) or out-of-range levels fall back to 1,
        // so a locked pickaxe still shows an image.
        level = level ?? GetLevel(pick);
        if (level == 0 || level > pLevels[pick].maxLevel)
        {
            level = 1;
        }
        // Resources.Load returns null when no asset exists at that path, and the as cast also
        // yields null if the asset is not a Texture2D.
        return Resources.Load(GetImagePath(pick, (int)level, gui)) as Texture2D;
    }

    public static bool IsSpecialTexture(Pickaxe pick)
    {
        return pLevels[pick].specialTexture;
    }

    public static void SignalPickaxeUpgradeEvent()
    {
        // The null check avoids a NullReferenceException when nothing has subscribed.
        if (PickaxeUpgraded != null)
        {
            PickaxeUpgraded();
        }
    }

    #endregion

    /// <summary>
    /// Per-pickaxe static data. Fields left unset by the constructor above keep these defaults: 0
    /// damage, no crit scaling, multiplier 1, and cap PICKAXE_MAX_LEVEL.
    /// </summary>
    public class PickaxeBlueprint
    {
        public Pickaxe pickaxe;
        public String description;
        public String lockedInfo;
        public bool dropable = false;
        public bool purchasable = false;
        public BlockIndex currencyBlock;
        public int blockCost;
        public bool seasonal = false;
        public Struts.SpecialEvent season;
        public float baseDamage = 0;
        public float damageScalar = 0;
        public float critChance;
        public float critChanceScalar;
        /// <summary>
        /// No blueprint overrides this or the damage multiplier below, so GetCritPicksBonus returns
        /// 1.5 and GetCritDamageBonus returns 2 for every pickaxe.
        /// </summary>
        public float critPicksBonusMultipler = 1.5f;
        public float critDamageBonusMultipler = 2f;
        public int pickMultiplier = 1;
        public bool isVanity = false;
        /// <summary>
        /// Read only for vanity pickaxes, as a fraction of the best non-vanity damage.
        /// </summary>
        public float vanityPercent = 0.0f;
        /// <summary>
        /// Subtracted from the current level in IsUpgradableNow's prestige gate; a larger offset
        /// allows upgrading at a lower prestige level.
        /// </summary>
        public int prestigeOffset;
        public int maxLevel = PICKAXE_MAX_LEVEL;
        public bool specialTexture = false;
        public Struts.Biomes biomeAffinity;

        public PickaxeBlueprint(Pickaxe pick)
        {
            this.pickaxe = pick;
        }
    }
}
