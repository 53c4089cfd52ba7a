/*
 * Defines the store catalog behind IStoreAssets: two virtual currencies, currency packs, lifetime
 * goods and single-use goods. Each item is a static field built once, and the getters return these
 * instances in new arrays. Items and prices refer to each other through the string ID constants.
 * Three items are sold through the market at real prices; all the others cost records or coins,
 * and many of them cost zero.
 */
using UnityEngine;
using Soomla.Store;

public class StoreAssetImplementation : IStoreAssets
{
    /// <summary>
    /// These strings are the item IDs. Prices and packs name their currency by codeRecord or
    /// codeCoin, so those two must match the currency definitions exactly.
    /// </summary>
    public const string codeRecord				    = "record";
    public const string codeCoin					= "coin";

    public const string codeStartUpPack			    = "start_up_pack";
    public const string codeStartUpCoin			    = "start_up_coin";

    public const string codePackage				    = "package";
    public const string codePackageRecord			= "package_record";

    public const string codeNoAds					= "no_advertisement";

    public const string codeRecord1000			    = "record_1000";
    public const string codeCoin500				    = "coin_500";
    public const string codeCoin2500				= "coin_2500";
    public const string codeADReward				= "ad_reward";

    public const string codeDJNADIA				    = "dj_nadia";

    /// <summary>
    /// Each theme has three play items, one per difficulty, and these match the single-use goods
    /// below.
    /// </summary>
    public const string codePlayDJNADIAEasy		    = "play_DJ_NADIA_EASY";
    public const string codePlayDJNADIANormal		= "play_DJ_NADIA_NORMAL";
    public const string codePlayDJNADIAHard		    = "play_DJ_NADIA_HARD";

    public const string codeMusicStart_the_Party	= "music_Start_the_Party";
    public const string codeMusicFriday_Night		= "music_Friday_Night";
    public const string codeMusicSpace_Party		= "music_Space_Party";
    public const string codeMusicAir				= "music_Air";
    public const string codeMusicBrand_New_Day		= "music_Brand_New_Day";

    public const string codeDJMAX					= "dj_max";

    public const string codePlayDJMAXEasy			= "play_DJ_MAX_EASY";
    public const string codePlayDJMAXNormal		    = "play_DJ_MAX_NORMAL";
    public const string codePlayDJMAXHard		    = "play_DJ_MAX_HARD";

    public const string codeMusicGive_me_Groove	    = "music_Give_me_Groove";
    public const string codeMusicbbuing_bbuing	    = "music_bbuing_bbuing";
    public const string codeMusicPuzzle_Sampler	    = "music_Puzzle_Sampler";
    public const string codeMusicThe_four_seasons	= "music_The_four_seasons";
    public const string codeMusicParty_feel_it	    = "music_Party_feel_it";

    public const string codeDJSKY					= "dj_sky";

    public const string codePlayDJSKYEasy			= "play_DJ_SKY_EASY";
    public const string codePlayDJSKYNormal		    = "play_DJ_SKY_NORMAL";
    public const string codePlayDJSKYHard			= "play_DJ_SKY_HARD";

    public const string codeMusicCrush_Mania		= "music_Crush_Mania";
    public const string codeMusicA_BA_BLA_BEEA	    = "music_A-BA-BLA-BEEA";
    public const string codeMusicBeethoven_Virus	= "music_Beethoven_Virus";
    public const string codeMusicBeaTRacer		    = "music_BeaTRacer";
    public const string codeMusicHigh_Speed_Mania	= "music_High_Speed_Mania";

    /// <summary>
    /// Every PurchaseWithVirtualItem on codeRecord and every record pack refers to this currency
    /// through its ID.
    /// </summary>
    public static VirtualCurrency VCRecord = new VirtualCurrency(
        "Record",
        "",
        codeRecord
    );

    /// <summary>
    /// Coins are spent only on play items and are obtained through the coin packs.
    /// </summary>
    public static VirtualCurrency VCCoin = new VirtualCurrency(
        "Coin",
        "",
        codeCoin
    );

    /// <summary>
    /// Priced at zero records; the "0" description matches that price.
    /// </summary>
    public static VirtualGood LVGStartUpPack = new LifetimeVG(
        "Start Up Pack",                                        // Name
        "0",                                                    // Description
        codeStartUpPack,                                        // Item ID
        new PurchaseWithVirtualItem( codeRecord, 0 )			// Purchase Type 
    );

    /// <summary>
    /// Grants 500 coins for a price of zero records.
    /// </summary>
    public static VirtualCurrencyPack VCPStartUpCoin = new VirtualCurrencyPack(
        "Start Up Coin",						                // Name
        "0",                    				                // Description
        codeStartUpCoin,                        				// Item ID
        500,                                    				// Number of 
        codeCoin,                               				// Currency in 
        new PurchaseWithVirtualItem( codeRecord, 0 )			// Purchase Type 
    );

    /// <summary>
    /// The name contains a CR LF pair and so spans two lines. The item is sold on the market for
    /// 2.99, with the item ID reused as the product ID.
    /// </summary>
    public static VirtualGood LVGPackage = new LifetimeVG(
        "Package\r\nNo Ads + 2000 Records",						// Name
        "$2.99 VAT Extra.",											// Description
        codePackage,												// Item ID
        new PurchaseWithMarket( codePackage, 2.99)					// Purchase Type
    );

    /// <summary>
    /// Grants 2000 records at zero cost; the amount equals the 2000 named in LVGPackage, though
    /// nothing in this file links the two.
    /// </summary>
    public static VirtualCurrencyPack VCPPackageRecord = new VirtualCurrencyPack(
        "Package Record",
        "0",
        codePackageRecord,
        2000,
        codeRecord,
        new PurchaseWithVirtualItem( codeRecord, 0 )
    );

    public static VirtualGood LVGNoAds = new LifetimeVG(
        "No ADS",
        "$1.99 VAT Extra.",
        codeNoAds,
        new PurchaseWithMarket( codeNoAds, 1.99 )
    );

    /// <summary>
    /// The granted amount of 1100 is the 1000 plus 100 shown in the name; the pack is sold on the
    /// market for 0.99 under its own item ID.
    /// </summary>
    public static VirtualCurrencyPack VCPRecord1000 = new VirtualCurrencyPack(
        "1000(+100) Record Buy",
        "$0.99 VAT Extra.",
        codeRecord1000,
        1100,
        codeRecord,
        new PurchaseWithMarket( codeRecord1000, 0.99 )
    );

    /// <summary>
    /// The exchange rate is 100 records for 500 coins, which is 5 coins per record; the 2500 pack
    /// keeps the same rate at 500 records.
    /// </summary>
    public static VirtualCurrencyPack VCPCoin500 = new VirtualCurrencyPack(
        "500 Coin Buy",
        "100 Records",
        codeCoin500,
        500,
        codeCoin,
        new PurchaseWithVirtualItem( codeRecord, 100 )
    );

    public static VirtualCurrencyPack VCPCoin2500 = new VirtualCurrencyPack(
        "2500 Coin Buy",
        "500 Records",
        codeCoin2500,
        2500,
        codeCoin,
        new PurchaseWithVirtualItem( codeRecord, 500 )
    );

    /// <summary>
    /// Grants 20 records at zero cost; here the description states the amount received, while the
    /// coin packs' descriptions state the price.
    /// </summary>
    public static VirtualCurrencyPack VCPADReward = new VirtualCurrencyPack(
        "Advertisement Reward",
        "20 Records",
        codeADReward,
        20,
        codeRecord,
        new PurchaseWithVirtualItem( codeRecord, 0 )
    );

    /// <summary>
    /// Theme prices rise from NADIA at 0 to MAX at 500 and SKY at 1000 records, and each
    /// description matches its price.
    /// </summary>
    public static VirtualGood LVGDJNADIA = new LifetimeVG(
        "DJ NADIA",
        "Basic DJ Theme",
        codeDJNADIA,
        new PurchaseWithVirtualItem( codeRecord, 0 )
    );

    /// <summary>
    /// Each play item's description repeats its coin price, so a price change must update both.
    /// Easy, Normal and Hard cost 0, 30 and 50 coins for NADIA; 50, 100 and 150 for MAX; and 150,
    /// 200 and 250 for SKY.
    /// </summary>
    public static SingleUseVG SUVGPlayDJNADIAEasy = new SingleUseVG(
        "Play DJ NADIA EASY",
        "0",
        codePlayDJNADIAEasy,
        new PurchaseWithVirtualItem( codeCoin, 0 )
    );

    public static SingleUseVG SUVGPlayDJNADIANormal = new SingleUseVG(
        "Play DJ NADIA NORMAL",
        "30",
        codePlayDJNADIANormal,
        new PurchaseWithVirtualItem( codeCoin, 30 )
    );

    public static SingleUseVG SUVGPlayDJNADIAHard = new SingleUseVG(
        "Play DJ NADIA HARD",
        "50",
        codePlayDJNADIAHard,
        new PurchaseWithVirtualItem( codeCoin, 50 )
    );

    /// <summary>
    /// Song descriptions read "Free Play" when the price is zero and otherwise give the record
    /// price. In this first group of five, two are free and the rest cost 300, 350 and 400.
    /// </summary>
    public static VirtualGood LVGMusicStart_the_Party = new LifetimeVG(
        "Start the Party",
        "Free Play",
        codeMusicStart_the_Party,
        new PurchaseWithVirtualItem( codeRecord, 0 )
    );

    public static VirtualGood LVGMusicFriday_Night = new LifetimeVG(
        "Friday Night",
        "Free Play",
        codeMusicFriday_Night,
        new PurchaseWithVirtualItem( codeRecord, 0 )
    );

    public static VirtualGood LVGMusicSpace_Party = new LifetimeVG(
        "Space Party",
        "300 Records",
        codeMusicSpace_Party,
        new PurchaseWithVirtualItem( codeRecord, 300 )
    );

    public static VirtualGood LVGMusicAir = new LifetimeVG(
        "Air",
        "350 Records",
        codeMusicAir,
        new PurchaseWithVirtualItem( codeRecord, 350 )
    );

    public static VirtualGood LVGMusicBrand_New_Day = new LifetimeVG(
        "Brand New Day",
        "400 Records",
        codeMusicBrand_New_Day,
        new PurchaseWithVirtualItem( codeRecord, 400 )
    );

    /// <summary>
    /// MAX is the middle theme, with the description matching its 500-record price.
    /// </summary>
    public static VirtualGood LVGDJMAX = new LifetimeVG(
        "DJ MAX",
        "500 Records",
        codeDJMAX,
        new PurchaseWithVirtualItem( codeRecord, 500 )
    );

    public static SingleUseVG SUVGPlayDJMAXEasy = new SingleUseVG(
        "Play DJ MAX EASY",
        "50",
        codePlayDJMAXEasy,
        new PurchaseWithVirtualItem( codeCoin, 50 )
    );

    public static SingleUseVG SUVGPlayDJMAXNormal = new SingleUseVG(
        "Play DJ MAX NORMAL",
        "100",
        codePlayDJMAXNormal,
        new PurchaseWithVirtualItem( codeCoin, 100 )
    );

    public static SingleUseVG SUVGPlayDJMAXHard = new SingleUseVG(
        "Play DJ MAX HARD",
        "150",
        codePlayDJMAXHard,
        new PurchaseWithVirtualItem( codeCoin, 150 )
    );

    /// <summary>
    /// In the second song group, two are free and the rest cost 500, 600 and 700 records.
    /// </summary>
    public static VirtualGood LVGMusicGive_me_Groove = new LifetimeVG(
        "Give me Groove",
        "Free Play",
        codeMusicGive_me_Groove,
        new PurchaseWithVirtualItem( codeRecord, 0 )
    );

    public static VirtualGood LVGMusicbbuing_bbuing = new LifetimeVG(
        "bbuing bbuing",
        "Free Play",
        codeMusicbbuing_bbuing,
        new PurchaseWithVirtualItem( codeRecord, 0 )
    );

    public static VirtualGood LVGMusicPuzzle_Sampler = new LifetimeVG(
        "Puzzle Sampler",
        "500 Records",
        codeMusicPuzzle_Sampler,
        new PurchaseWithVirtualItem( codeRecord, 500 )
    );

    public static VirtualGood LVGMusicThe_four_seasons = new LifetimeVG(
        "The four seasons",
        "600 Records",
        codeMusicThe_four_seasons,
        new PurchaseWithVirtualItem( codeRecord, 600 )
    );

    public static VirtualGood LVGMusicParty_feel_it = new LifetimeVG(
        "Party feel it",
        "700 Records",
        codeMusicParty_feel_it,
        new PurchaseWithVirtualItem( codeRecord, 700 )
    );

    public static VirtualGood LVGDJSKY = new LifetimeVG(
        "DJ SKY",
        "1000 Records",
        codeDJSKY,
        new PurchaseWithVirtualItem( codeRecord, 1000 )
    );

    public static SingleUseVG SUVGPlayDJSKYEasy = new SingleUseVG(
        "Play DJ SKY EASY",
        "150",
        codePlayDJSKYEasy,
        new PurchaseWithVirtualItem( codeCoin, 150 )
    );

    public static SingleUseVG SUVGPlayDJSKYNormal = new SingleUseVG(
        "Play DJ SKY NORMAL",
        "200",
        codePlayDJSKYNormal,
        new PurchaseWithVirtualItem( codeCoin, 200 )
    );

    public static SingleUseVG SUVGPlayDJSKYHard = new SingleUseVG(
        "Play DJ SKY HARD",
        "250",
        codePlayDJSKYHard,
        new PurchaseWithVirtualItem( codeCoin, 250 )
    );

    /// <summary>
    /// In the third song group, two are free and the rest cost 800, 900 and 1000 records.
    /// </summary>
    public static VirtualGood LVGMusicCrush_Mania = new LifetimeVG(
        "Crush Mania",
        "Free Play",
        codeMusicCrush_Mania,
        new PurchaseWithVirtualItem( codeRecord, 0 )
    );
    
    /// <summary>
    /// The display name uses spaces, while the ID constant uses hyphens.
    /// </summary>
    public static VirtualGood LVGMusicA_BA_BLA_BEEA = new LifetimeVG(
        "A BA BLA BEEA",
        "Free Play",
        codeMusicA_BA_BLA_BEEA,
        new PurchaseWithVirtualItem( codeRecord, 0 )
    );

    public static VirtualGood LVGMusicBeethoven_Virus = new LifetimeVG(
        "Beethoven Virus",
        "800 Records",
        codeMusicBeethoven_Virus,
        new PurchaseWithVirtualItem( codeRecord, 800 )
    );

    public static VirtualGood LVGMusicBeaTRacer = new LifetimeVG(
        "BeaTRacer",
        "900 Records",
        codeMusicBeaTRacer,
        new PurchaseWithVirtualItem( codeRecord, 900 )
    );

    public static VirtualGood LVGMusicHigh_Speed_Mania = new LifetimeVG(
        "High Speed Mania",
        "1000 Records",
        codeMusicHigh_Speed_Mania,
        new PurchaseWithVirtualItem( codeRecord, 1000 )
    );

    /// <summary>
    /// Always reports version 0 for this asset set.
    /// </summary>
    public int GetVersion()
    {
        return 0;
    }

    /// <summary>
    /// A new array is built on each call, but it holds the same static instances.
    /// </summary>
    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[]
        {
            VCRecord,
            VCCoin
        };
    }

    /// <summary>
    /// Returns all 30 goods defined above, 21 lifetime and 9 single-use, ordered by field name
    /// rather than by definition order.
    /// </summary>
    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[]
        {
            LVGStartUpPack,
            LVGPackage,
            LVGNoAds,
            LVGDJMAX,
            LVGDJNADIA,
            LVGDJSKY,
            LVGMusicA_BA_BLA_BEEA,
            LVGMusicAir,
            LVGMusicbbuing_bbuing,
            LVGMusicBeaTRacer,
            LVGMusicBeethoven_Virus,
            LVGMusicBrand_New_Day,
            LVGMusicCrush_Mania,
            LVGMusicFriday_Night,
            LVGMusicGive_me_Groove,
            LVGMusicHigh_Speed_Mania,
            LVGMusicParty_feel_it,
            LVGMusicPuzzle_Sampler,
            LVGMusicSpace_Party,
            LVGMusicStart_the_Party,
            LVGMusicThe_four_seasons,
            SUVGPlayDJMAXEasy,
            SUVGPlayDJMAXHard,
            SUVGPlayDJMAXNormal,
            SUVGPlayDJNADIAEasy,
            SUVGPlayDJNADIAHard,
            SUVGPlayDJNADIANormal,
            SUVGPlayDJSKYEasy,
            SUVGPlayDJSKYHard,
            SUVGPlayDJSKYNormal
        };
    }

    /// <summary>
    /// Returns five currency packs.
    /// </summary>
    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[]
        {      
            VCPStartUpCoin,
            VCPPackageRecord,
            VCPRecord1000,
            VCPCoin500,
            VCPCoin2500
        };
    }

    /// <summary>
    /// Returns an empty array rather than null, because no goods are grouped into categories.
    /// </summary>
    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[]
        {
        };
    }
}
