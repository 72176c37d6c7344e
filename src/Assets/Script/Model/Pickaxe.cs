/*
 * Lists the pickaxes with values counting up from Wood; four carry a DescriptionAttribute text
 * that differs from their name.
 */
using System.ComponentModel;

// Every pickaxe; the value indexes GameData.pickaxesUnlocked / pickaxeLevels.
public enum Pickaxe
{
    /// <summary>
    /// Each later member is one more, so Candy is 30.
    /// </summary>
    Wood = 0,
    Clay,
    Ice,
    Stone,
    Iron,
    Lapis,
    Gold,
    Diamond,
    Emerald,
    Ruby,
    Alien,
    Obsidian,
    Bedrock,
    Bone,
    [Description("B & W")] BlackAndWhite,
    Chest,
    Torch,
    [Description("Cookie")] CookieStaff,
    Creep,
    Fire,
    Glass,
    Pumpkin,
    Cactus,
    [Description("Red Sandstone")] RedSandstone,
    Topaz,
    Jade,
    Trident,
    Pearl,
    Sandstone,
    [Description("Lunar")] Moon,
    Candy
}
