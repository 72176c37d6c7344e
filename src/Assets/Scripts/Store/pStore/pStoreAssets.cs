/*
 * Declares the catalogue handed to the Soomla store: market product IDs, one virtual good per
 * purchasable item, and the lists returned through IStoreAssets. Each good carries a name, a
 * description, a Soomla item ID and a market purchase with its price. Only goods are listed;
 * currencies, currency packs and categories are empty, so every item is bought with real money
 * through the platform market.
 */
using System;
using Soomla.Store;


namespace Soomla.Store {
	/// <summary>
	/// Soomla reads GetVersion and the four array methods when the store is initialized, so every
	/// good must appear in GetGoods to be known to it.
	/// </summary>
	internal class pStoreAssets : IStoreAssets {

        /// <summary>
        /// Each product ID has to match the ID registered for the item in the platform store,
        /// because PurchaseWithMarket hands it to the market when a purchase starts.
        /// </summary>
        public const string RUNIC_SMALL_PRODUCT_ID			= "com.fentetix.pickcrafterapp.runic_small";
        public const string RUNIC_MED_PRODUCT_ID			= "com.fentetix.pickcrafterapp.runic_med";
        public const string RUNIC_LARGE_PRODUCT_ID			= "com.fentetix.pickcrafterapp.runic_large";
        public const string RUNIC_XLARGE_PRODUCT_ID			= "com.fentetix.pickcrafterapp.runic_xlarge";
        
        /// <summary>
        /// The Block Doubler ID uses an underscore, like the Runic IDs, while the chest, fire and
        /// pickaxe IDs do not. The strings must be matched exactly as written.
        /// </summary>
        public const string BLOCKDOUBLER_PRODUCT_ID			= "com.fentetix.pickcrafterapp.block_doubler";
        
        public const string LARGECHEST_ONE_PRODUCT_ID		= "com.fentetix.pickcrafterapp.largechest1";
        public const string INSTANTFIRE_PRODUCT_ID			= "com.fentetix.pickcrafterapp.instantfire";
        public const string FUEL_PRODUCT_ID					= "com.fentetix.pickcrafterapp.fuel";
        public const string LIGHTER_PRODUCT_ID				= "com.fentetix.pickcrafterapp.lighter";

        public const string COOKIESTAFF_PRODUCT_ID			= "com.fentetix.pickcrafterapp.cookiepickaxe";
        public const string TORCHPICKAXE_PRODUCT_ID			= "com.fentetix.pickcrafterapp.torchpickaxe";
        public const string BONEPICKAXE_PRODUCT_ID			= "com.fentetix.pickcrafterapp.bonepickaxe";
        public const string BWPICKAXE_PRODUCT_ID			= "com.fentetix.pickcrafterapp.bwpickaxe";
        public const string CHESTPICKAXE_PRODUCT_ID			= "com.fentetix.pickcrafterapp.chestpickaxe";

        /**  Virtual Items **/
        public static VirtualGood RUNIC_SMALL = new SingleUseVG("Runic SMALL",
			"Small pack of Runic to spend on items like Large Chests which contains rare blocks, PPS items, and even Pickaxes!", 
			"runic_small",new PurchaseWithMarket(RUNIC_SMALL_PRODUCT_ID, 2.99));
		
		/// <summary>
		/// Like RUNIC_SMALL, each Runic pack is a SingleUseVG, which Soomla lets a player buy any
		/// number of times. The third argument is the item ID that purchase events report back as
		/// ItemId, and the number passed to PurchaseWithMarket is the item's listed price.
		/// </summary>
		public static VirtualGood RUNIC_MED = new SingleUseVG("Runic MED",
			"Medium pack of Runic to spend on items like Large Chests which contains rare blocks, PPS items, and even Pickaxes!", 
			"runic_med", new PurchaseWithMarket(RUNIC_MED_PRODUCT_ID, 8.99));

		public static VirtualGood RUNIC_LARGE = new SingleUseVG("Runic LARGE",
			"Large pack of Runic to spend on items like Large Chests which contains rare blocks, PPS items, and even Pickaxes!", 
			"runic_large", new PurchaseWithMarket(RUNIC_LARGE_PRODUCT_ID, 19.99));

		public static VirtualGood RUNIC_XLARGE = new SingleUseVG("Runic XLARGE",
			"Extra large pack of Runic to spend on items like Large Chests which contains rare blocks, PPS items, and even Pickaxes!", 
			"runic_xlarge", new PurchaseWithMarket(RUNIC_XLARGE_PRODUCT_ID, 49.99));
		
		/// <summary>
		/// The chest, Instant Fire, Fuel and Lighter goods are single-use too, so each of them can
		/// be bought again after an earlier purchase.
		/// </summary>
		public static VirtualGood LARGECHEST_ONE_PACK = new SingleUseVG("Large Chest",
			"Open a Large Chest which contains rare blocks, PPS items, and even Pickaxes!", "largechest1",  
		  new PurchaseWithMarket(LARGECHEST_ONE_PRODUCT_ID, 0.99));

        public static VirtualGood INSTANTFIRE = new SingleUseVG("Instant Fire", 
            "Temporarily reach On Fire for the next 60sec. Single Use", "instantfire", 
            new PurchaseWithMarket(INSTANTFIRE_PRODUCT_ID, 0.99));

        public static VirtualGood FUEL = new SingleUseVG("Fuel",
            "Permanently increase On Fire duration by an additional 10%.", "fuel",
            new PurchaseWithMarket(FUEL_PRODUCT_ID, 0.99));
        
        public static VirtualGood LIGHTER = new SingleUseVG("Lighter",
            "Permanently decrease On Fire cooldown by an additional 10%.", "lighter",
            new PurchaseWithMarket(LIGHTER_PRODUCT_ID, 0.99));

        /// <summary>
        /// The pickaxes and the Block Doubler are LifetimeVG goods, which Soomla lets a player own
        /// only once.
        /// </summary>
        public static VirtualGood COOKIESTAFF = new LifetimeVG("Cookie Pickaxe",
            "You will earn double the amount of Picks when using this pickaxe.", "cookiepickaxe",
            new PurchaseWithMarket(COOKIESTAFF_PRODUCT_ID, 0.99));
        
        public static VirtualGood TORCHPICKAXE = new LifetimeVG("Torch Pickaxe",
            "You have a chance of instantly reaching On Fire when using this pickaxe.", "torchpickaxe",
            new PurchaseWithMarket(TORCHPICKAXE_PRODUCT_ID, 0.99));
        
        public static VirtualGood BONEPICKAXE = new LifetimeVG("Bone Pickaxe",
            "You have a chance of finding a wolf when using this pickaxe.", "bonepickaxe",
            new PurchaseWithMarket(BONEPICKAXE_PRODUCT_ID, 0.99));
        
        public static VirtualGood BWPICKAXE = new LifetimeVG("B & W Pickaxe",
            "You have a chance of instantly breaking a block when using this pickaxe.", "bwpickaxe",
            new PurchaseWithMarket(BWPICKAXE_PRODUCT_ID, 0.99));
        
        public static VirtualGood CHESTPICKAXE = new LifetimeVG("Chest Pickaxe",
            "You have a chance of receiving double blocks on break when using this pickaxe.", "chestpickaxe",
            new PurchaseWithMarket(CHESTPICKAXE_PRODUCT_ID, 0.99));
        
        public static VirtualGood BLOCKDOUBLER = new LifetimeVG("Block Doubler",
            "Permanently double the number of Blocks dropped when breaking a block!", "block_doubler",
            new PurchaseWithMarket(BLOCKDOUBLER_PRODUCT_ID, 2.99));


		/* Data */
		public int GetVersion() {	return 25; } // Version of store assets (integer version, always go up)

		/// <summary>
		/// No virtual currencies are defined, so no good is priced in an in-game balance held by
		/// Soomla.
		/// </summary>
		public VirtualCurrency[] GetCurrencies()
		{
			return new VirtualCurrency[]{};
		}

		/// <summary>
		/// Lists all fourteen goods declared above. A good left out of this array is unknown to the
		/// store even though its field exists, and purchase events could not name it.
		/// </summary>
		public VirtualGood[] GetGoods()
		{
			return new VirtualGood[]{
						RUNIC_SMALL,
						RUNIC_MED,
						RUNIC_LARGE,
						RUNIC_XLARGE,
                        BLOCKDOUBLER,
						LARGECHEST_ONE_PACK,
                        INSTANTFIRE,
                        FUEL,
                        LIGHTER,
                        COOKIESTAFF,
                        TORCHPICKAXE,
                        BONEPICKAXE,
                        BWPICKAXE,
                        CHESTPICKAXE,
			};
		}

		/// <summary>
		/// Empty because there is no virtual currency for a pack to add to.
		/// </summary>
		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			return new VirtualCurrencyPack[]{};
		}

        /// <summary>
        /// No categories are defined, so the goods are not grouped in the store.
        /// </summary>
        public VirtualCategory[] GetCategories()
        {
            return new VirtualCategory[]{};
        }
	}
}
