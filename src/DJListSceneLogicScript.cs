/*
 * Runs the DJ selection scene. Entering the scene reads column headers from the DJ list and shop
 * data files, subscribes to Soomla store purchase events, shows the UI and starts the lobby music.
 * Leaving the scene undoes each of those steps. Once the UI handler is found, every button and
 * slider callback is wired to a private handler here. The DJ list, the shop list, the coin and
 * record counters and the settings panel are all filled from the data loader, the Soomla inventory
 * and EncryptedPlayerPrefs. Purchase results come back through the store events and refresh those
 * same views.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

using Soomla;
using Soomla.Store;

/// <summary>
/// Scene logic for the DJ list scene. The generic base gives access to a static instance of this
/// type, which OnEventBackButton passes to the scene loader. Each handler below expects
/// InitializeUIHandler_ to have set uiHandler_ before the UI can fire any callback.
/// </summary>
public class DJListSceneLogicScript : AbstractSceneLogicScript<DJListSceneLogicScript>, InterfaceSceneLogic
{
    /// <summary>
    /// Maps the index that shopMenuScript.AddItem returned to the store item ID for that shop row.
    /// A map is needed because owned lifetime goods are left out, so UI indices stop matching data
    /// rows. For example, with rows A, B (owned lifetime) and C, only A and C get entries, under
    /// whatever indices AddItem returned for them. It is cleared and rebuilt each time
    /// DisplayShopUIValues_ runs.
    /// </summary>
    private Dictionary<int, string> dicShopListInfo_ = new Dictionary<int, string>();

    private DJListSceneDataHandler cashedDataHandler_ = null;
    /// <summary>
    /// Looks up the scene's data handler singleton on first use and caches it. If the lookup finds
    /// nothing, it logs an error and returns null, and the next access tries the lookup again.
    /// </summary>
    private DJListSceneDataHandler dataHandler_ { get { if (null == cashedDataHandler_) cashedDataHandler_ = Singleton<DJListSceneDataHandler>.instance; if (null == cashedDataHandler_) Log.OutputError("DJListSceneLogicScript :: DJListSceneDataHandler : Can not found DJListSceneDataHandler Instance"); return (cashedDataHandler_); } }
    private DJListUIHandlerScript uiHandler_ = null;
    /// <summary>
    /// Item ID that the next "Yes" on a purchase popup will buy. The DJ purchase popup and the shop
    /// item popup share it, so it holds whichever popup was opened last.
    /// </summary>
    private string cashedGoodsID_ = "";

    /// <summary>
    /// Wraps a static value on AudioPlayerScript, so a change made here is seen by every user of
    /// AudioPlayerScript.volumeBGM, not only this scene.
    /// </summary>
    private float volumeBGM { get { return (AudioPlayerScript.volumeBGM); } set { AudioPlayerScript.volumeBGM = value; } }
    private float volumeSound { get { return (AudioPlayerScript.volumeEffectSound); } set { AudioPlayerScript.volumeEffectSound = value; } }

    /// <summary>
    /// Called when the scene becomes active. It clears the stored DJ rows first, so a repeat visit
    /// does not stack duplicate entries when DisplayDJList_ adds them again.
    /// </summary>
    public override void EnableSceneElements()
    {
        // Clear.
        dataHandler_.RemoveAllDJInfo();

        // Get Headermap.
        string[] headerDJList = SingletonMonoBehaviour<DataLoaderScript>.instance.GetHeaders(dataHandler_.dataHeaderDJListFileName);

        // Check Headermap.
        if ((null != headerDJList) && (9 <= headerDJList.Length))
        {
            // Set Headerkeys
            dataHandler_.dataHeaderDJCategory = headerDJList[0];
            // Header positions are fixed: category, ID, active icon, inactive icon, frame sprite,
            // price, easy, normal, hard. With fewer than 9 headers, all of these keys keep their
            // earlier values.
            dataHandler_.dataHeaderDJID = headerDJList[1];
            dataHandler_.dataHeaderDJIconActive = headerDJList[2];
            dataHandler_.dataHeaderDJInconDeactive = headerDJList[3];
            dataHandler_.dataHeaderListFrameSpriteName = headerDJList[4];
            dataHandler_.dataHeaderDJPrice = headerDJList[5];
            dataHandler_.dataHeaderDJEasy = headerDJList[6];
            dataHandler_.dataHeaderDJNormal = headerDJList[7];
            dataHandler_.dataHeaderDJHard = headerDJList[8];
        }

        // Get Headermap.
        string[] headerShopList = SingletonMonoBehaviour<DataLoaderScript>.instance.GetHeaders(dataHandler_.dataHeaderShopListFileName);

        // Check Headermap.
        if ((null != headerShopList) && (3 <= headerShopList.Length))
        {
            // The shop file needs at least 3 columns: goods ID, normal sprite, pressed sprite.
            // Otherwise the keys are left as they were.
            dataHandler_.dataHeaderShopGoodsID = headerShopList[0];
            dataHandler_.dataHeaderShopSpriteNameNormal = headerShopList[1];
            dataHandler_.dataHeaderShopSpriteNamePressed = headerShopList[2];
        }

        // Join event.
        Soomla.Store.StoreEvents.OnMarketPurchase += OnEventShopPopupMarketPurchaseSucess;
        // Each handler added here is removed in DisableSceneElements. Without that pairing,
        // handlers would pile up over repeated scene visits and each purchase event would run more
        // than once.
        Soomla.Store.StoreEvents.OnMarketPurchaseCancelled += OnEventShopPopupMarketPurchaseFailed;
        Soomla.Store.StoreEvents.OnItemPurchased += OnEventShopPopupItemPurchased;
        Soomla.Store.StoreEvents.OnBillingNotSupported += OnEventBillingProcedureFailed;

        // UI Render.
        SingletonMonoBehaviour<NUIHandlerScript>.instance.EnableUI(dataHandler_.type);

        // Play BGM.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudio(AppReference.eAudioID.bgm_lobby, true, AudioPlayerScript.volumeBGM, out dataHandler_.BGMInstanceID); 
    }

    /// <summary>
    /// Reverses EnableSceneElements. It unsubscribes the same four handlers, stops the BGM instance
    /// whose ID was stored on entry, and hides this scene's UI.
    /// </summary>
    public override void DisableSceneElements()
    {
        // Disjoin event.
        Soomla.Store.StoreEvents.OnMarketPurchase -= OnEventShopPopupMarketPurchaseSucess;
        Soomla.Store.StoreEvents.OnMarketPurchaseCancelled -= OnEventShopPopupMarketPurchaseFailed;
        Soomla.Store.StoreEvents.OnItemPurchased -= OnEventShopPopupItemPurchased;
        Soomla.Store.StoreEvents.OnBillingNotSupported -= OnEventBillingProcedureFailed;

        // Stop BGM.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.StopAudio(dataHandler_.BGMInstanceID);

        // UI Hide.
        SingletonMonoBehaviour<NUIHandlerScript>.instance.DisableUI(dataHandler_.type);
    }

    /// <summary>
    /// Android back key handling. Input.GetKey is true on every frame the key is held, not only the
    /// first one.
    /// </summary>
    public override void QuitLogic()
    {
        if ((RuntimePlatform.Android == Application.platform) && (Input.GetKey(KeyCode.Escape)))
        {
            // float.Epsilon is the smallest positive float, so time-scaled updates almost stop
            // without the scale becoming zero. OnEventQuitNo puts it back to 1.0.
            Time.timeScale = float.Epsilon;

            uiHandler_.DisplayCommonPopupYesNo("Are you sure you want to quit the game ?", OnEventQuitYes, OnEventQuitNo, "Notice");
        }
    }

    #region Privates.
    /// <summary>
    /// Fetches the DJ list UI component, shows the current balances, wires every UI callback and
    /// then fills both lists. If the component is not found, nothing is wired and the lists are
    /// never built.
    /// </summary>
    protected override void InitializeUIHandler_()
    {
        // All later handlers use this cached reference, and they do not check it for null.
        uiHandler_ = SingletonMonoBehaviour<NUIHandlerScript>.instance.GetUIComponent<DJListUIHandlerScript>();
        if (null == uiHandler_)
            return;

        // Set coin & record.
        uiHandler_.SetRecord(StoreInventory.GetItemBalance("record"));
        uiHandler_.SetCoin(StoreInventory.GetItemBalance("coin"));

        // Set Callbacks.
        uiHandler_.callbackBackToTheTitle = OnEventBackButton;
        uiHandler_.callbackTouchEventOnDJList = OnEventGoMusicList;

        // Shop.
        uiHandler_.callbackOpenShopMenu = OnEventOpenShopMenu;
        uiHandler_.callbackCloseShopMenu = OnEventCloseShopMenu;
        uiHandler_.callbackShopMenuListItemSelected = OnEventShopItem;
        uiHandler_.callbackShopMenuPopupButtonYes = OnEventShopPopupYes;
        uiHandler_.callbackShopMenuPopupButtonNo = OnEventShopPopupNo;

        // UserInfo.
        uiHandler_.callbackOpenUserInfo = OnEventOpenUserInfo;
        uiHandler_.callbackCloseUserInfo = OnEventCloseUserInfo;
        uiHandler_.callbackUserInfoEventGooglePlay = OnEventUserInfoGooglePlay;
        uiHandler_.callbackUserInfoEventSNS = OnEventUserInfoSNS;
        uiHandler_.callbackUserInfoEventHomepage = OnEventUserInfoHomePage;

        // Setting.
        uiHandler_.callbackOpenSetting = OnEventOpenSetting;
        uiHandler_.callbackCloseSetting = OnEventCloseSetting;
        uiHandler_.callbackSettingBGMVolumeSlider = OnEventSettingBGMVolume;
        uiHandler_.callbackSettingSoundVolumeSlider = OnEventSettingSoundVolume;
        uiHandler_.callbackSettingNoteSynchroSlider = OnEventSettingNoteSynchro;
        uiHandler_.callbackSettingVibrationHigh = OnEventSettingVibrationHigh;
        uiHandler_.callbackSettingVibrationLow = OnEventSettingVibrationLow;
        uiHandler_.callbackSettingVibrationOff = OnEventSettingVibrationOff;
        uiHandler_.callbackSettingVoiceEffectOn = OnEventSettingVoiceEffectOn;
        uiHandler_.callbackSettingVoiceEffectOff = OnEventSettingVoiceEffectOff;
        uiHandler_.callbackSettingBGEffectOn = OnEventSettingBGEffectOn;
        uiHandler_.callbackSettingBGEffectOff = OnEventSettingBGEffectOff;

        // Shop.
        uiHandler_.callbackGetRecord = OnEventGetRecord;

        // Render.
        DisplayDJList_();
        // Both render calls depend on the header keys that EnableSceneElements set.
        DisplayShopUIValues_();
    }

    /// <summary>
    /// Rebuilds the DJ list from the data file, one row per DJ. For each row it stores the DJ info
    /// in the data handler and adds a UI item. The UI item is locked when the player owns none of
    /// that DJ.
    /// </summary>
    private void DisplayDJList_()
    {
        // Get dataLoader.
        var dataLoader = SingletonMonoBehaviour<DataLoaderScript>.instance;
        if (null == dataLoader)
        {
            Log.OutputError("DJListSceneLogicScript :: InitializeUIHandler_ : Can not found DataLoaderScript Instance");
            return;
        }

        // Display the DJ list.
        uiHandler_.listItemHandler.RemoveAllItems();
        // Rows are added in file order, so row i here is the same as list index i in
        // OnEventGoMusicList and ReflashDJList_. Price and difficulty cells go through int.Parse,
        // which throws if a cell is not a whole number.
        for (int i = 0, max = dataLoader.GetValueCount(dataHandler_.dataHeaderDJListFileName); i < max; i++)
        {
            // Pickup info.
            string djCategory = dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJCategory, i).ToString();
            string djID = dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJID, i).ToString();
            string djIconActive = dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJIconActive, i).ToString();
            string djIconDeactive = dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJInconDeactive, i).ToString();
            string djListFrameSpriteName = dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderListFrameSpriteName, i).ToString();
            int djPrice = int.Parse(dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJPrice, i).ToString());
            int djEasy = int.Parse(dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJEasy, i).ToString());
            int djNormal = int.Parse(dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJNormal, i).ToString());
            int djHard = int.Parse(dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJHard, i).ToString());

            // Add this.
            dataHandler_.AddDJInfo(djCategory,
                                   djID,
                                   djIconActive,
                                   djListFrameSpriteName,
                                   djPrice,
                                   djEasy,
                                   djNormal,
                                   djHard);

            // Add to List.
            uiHandler_.AddItem(new DJListItemTable(djIconActive,
                                                   djIconDeactive,
                                                   djPrice,
                                                   !(0 < StoreInventory.GetItemBalance(djID))));
        }

        // Display.
        uiHandler_.DisplayDJList();
    }

    /// <summary>
    /// Updates only the lock state of items that already exist, without rebuilding the list. This
    /// works because it walks the data rows in the same order DisplayDJList_ added them.
    /// </summary>
    private void ReflashDJList_()
    {
        // Get dataLoader.
        var dataLoader = SingletonMonoBehaviour<DataLoaderScript>.instance;
        if (null == dataLoader)
        {
            Log.OutputError("DJListSceneLogicScript :: InitializeUIHandler_ : Can not found DataLoaderScript Instance");
            return;
        }

        // Refresh the lock state of the DJ list.
        for (int i = 0, max = dataLoader.GetValueCount(dataHandler_.dataHeaderDJListFileName); i < max; i++)
        {
            // Pickup info.
            string djID = dataLoader.GetValue(dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJID, i).ToString();

            // Update lock state.
            uiHandler_.listItemHandler.SetItemLockedState((uint)i, !(0 < StoreInventory.GetItemBalance(djID)));
        }
    }

    /// <summary>
    /// Rebuilds the shop list and dicShopListInfo_ from the shop data file. Currency packs and
    /// currencies are always listed. Other goods are listed unless they are lifetime goods the
    /// player already owns.
    /// </summary>
    private void DisplayShopUIValues_()
    {
        var dataLoader = SingletonMonoBehaviour<DataLoaderScript>.instance;
        if (null == dataLoader)
        {
            Log.OutputError("DJListSceneLogicScript :: InitializeUIHandler_ : Can not found DataLoaderScript Instance");
            return;
        }

        uiHandler_.shopMenuScript.ResetItem();
        dicShopListInfo_.Clear();

        // Set when the loop stops early because of an exception. The list is then not displayed.
        bool isJumpouted = false;
        for (int i = 0, max = dataLoader.GetValueCount(dataHandler_.dataHeaderShopListFileName); i < max; i++)
        {
            // Each row supplies the store item ID and the two sprite names that are used for its
            // button.
            string listGoodsID = dataLoader.GetValue(dataHandler_.dataHeaderShopListFileName, dataHandler_.dataHeaderShopGoodsID, i).ToString();
            string iconSpriteNameNormal = dataLoader.GetValue(dataHandler_.dataHeaderShopListFileName, dataHandler_.dataHeaderShopSpriteNameNormal, i).ToString();
            string iconSpriteNamePressed = dataLoader.GetValue(dataHandler_.dataHeaderShopListFileName, dataHandler_.dataHeaderShopSpriteNamePressed, i).ToString();

            // Add to List.
            try
            {
                // Any exception thrown in this block ends the loop. That includes exceptions from
                // the item lookup, the balance query, AddItem, or Dictionary.Add when an index
                // repeats. Rows added before the exception stay in the shop menu.
                var item = Soomla.Store.StoreInfo.GetItemByItemId(listGoodsID);
                if ((item is VirtualCurrencyPack) ||
                    (item is VirtualCurrency))
                {
                    var added = uiHandler_.shopMenuScript.AddItem(new ShopUIListItemTable(iconSpriteNameNormal,
                                                                                          iconSpriteNamePressed));
                    dicShopListInfo_.Add(added, listGoodsID);
                }
                else
                {
                    // Only non-currency goods have their balance checked, because only LifetimeVG
                    // ownership can hide a row.
                    int balance = StoreInventory.GetItemBalance(listGoodsID);
                    // A lifetime item with a balance of 1 or more is already owned, so it gets no
                    // row and no dictionary entry.
                    if ((item is LifetimeVG) && (0 < balance))
                    {
                        // Skip!
                        continue;
                    }

                    // Same as the currency branch. The index that AddItem returns becomes the key
                    // that OnEventShopItem later looks up.
                    int added = uiHandler_.shopMenuScript.AddItem(new ShopUIListItemTable(iconSpriteNameNormal,
                                                                                          iconSpriteNamePressed));
                    dicShopListInfo_.Add(added, listGoodsID);
                }
            }
            catch (System.Exception)
            {
                // Escape.
                isJumpouted = true;
                break;
            }
        }
        // Shows the list only when every row was processed without an exception.
        if (false == isJumpouted)
            uiHandler_.shopMenuScript.DisplayList();
    }

    /// <summary>
    /// Plays a touch sound and loads the Intro scene, passing this scene's static instance to the
    /// loader.
    /// </summary>
    private void OnEventBackButton()
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        // IMPORTANT : To Title Scene.
        SingletonMonoBehaviour<SceneLoaderScript>.instance.StartLoad(AppReference.eSceneType.Intro, AbstractSceneLogicScript<DJListSceneLogicScript>.instance);
    }

    /// <summary>
    /// A list tap either opens a purchase popup or moves on to the music list. A balance of 0 or
    /// less for the tapped DJ's ID means it is not owned, so the ID is cached for
    /// OnEventPurchaseDJPopupYes and the store item's name and description are shown.
    /// </summary>
    private void OnEventGoMusicList(int _index)
    {
        if (0 >= StoreInventory.GetItemBalance(dataHandler_.GetDJID(_index)))
        {
            cashedGoodsID_ = dataHandler_.GetDJID(_index);

            // Show menu.
            var vi = Soomla.Store.StoreInfo.GetItemByItemId(cashedGoodsID_);
            uiHandler_.DisplayPurchaseDJPopup(vi.Name,
                                              vi.Description,
                                              OnEventPurchaseDJPopupYes,
                                              OnEventPurchaseDJPopupNo);
        }
        else
        {
            // Save into Singleton.
            Singleton<MusicListSceneDataHandler>.instance.selectedDJ = dataHandler_.GetDJID(_index);
            // The selection is written into the next scenes' singleton data handlers before the
            // load starts, so those scenes can read which DJ and which sprites were chosen.
            Singleton<MusicListSceneDataHandler>.instance.dataHeaderCategory = dataHandler_.GetDJCategory(_index);
            Singleton<MusicListSceneDataHandler>.instance.djIconSpriteName = dataHandler_.GetDJIconSpriteName(_index);
            Singleton<MusicListSceneDataHandler>.instance.listFrameSpriteName = dataHandler_.GetListFrameSpriteName(_index);
            Singleton<StageSceneDataHandler>.instance.selectedDJ = dataHandler_.GetDJID(_index);

            SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_002);

            // Next Step.
            SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_002);
            // Passes this instance to the scene loader as the scene being left.
            SingletonMonoBehaviour<SceneLoaderScript>.instance.StartLoad(AppReference.eSceneType.MusicList, this);
        }
    }

    /// <summary>
    /// Plays a sound and shows the shop menu. The list contents were built earlier by
    /// DisplayShopUIValues_.
    /// </summary>
    private void OnEventOpenShopMenu()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_001);
        
        // Show shop menu.
        uiHandler_.ActivationShopMenu(true);
    }

    /// <summary>
    /// Plays a sound and hides the shop menu.
    /// </summary>
    private void OnEventCloseShopMenu()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        // Hide shop menu.
        uiHandler_.ActivationShopMenu(false);
    }

    /// <summary>
    /// Turns a shop list index into a store item through dicShopListInfo_. An index with no entry
    /// shows no popup and leaves cashedGoodsID_ unchanged, but the sound still plays.
    /// </summary>
    private void OnEventShopItem(int _index)
    {
        string goods;
        if (true == dicShopListInfo_.TryGetValue(_index, out goods))
        {
            // Show menu.
            var vi = Soomla.Store.StoreInfo.GetItemByItemId(goods);
            uiHandler_.DisplayShopMenuPopup(vi.Name,
                                            vi.Description);
            cashedGoodsID_ = goods;
        }

        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);
    }

    /// <summary>
    /// Buys the cached item if the player can afford it. The success or failure popup is not shown
    /// here. It comes from the store event handlers, which also hide the shop popup.
    /// </summary>
    private void OnEventShopPopupYes()
    {
        if (true == StoreInventory.CanAfford(cashedGoodsID_))
        {
            StoreInventory.BuyItem(cashedGoodsID_);
        }
        else
        {
            // When the player cannot afford the item, the shop popup stays open under this notice.
            uiHandler_.DisplayCommonPopupOk("Don't have enough balance.", OnEventCommonPopupPurchaseOk, "Notice");
        }
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);
    }

    /// <summary>
    /// Closes the shop item popup without buying anything.
    /// </summary>
    private void OnEventShopPopupNo()
    {
        // Hide menu.
        uiHandler_.HideShopMenuPopup();

        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);
    }

    /// <summary>
    /// Hides the DJ popup first, then tries to buy the cached DJ. If the player can't afford it,
    /// the Yes/No popup offers to open the shop.
    /// </summary>
    private void OnEventPurchaseDJPopupYes()
    {
        // Hide menu.
        uiHandler_.HidePurchaseDJPopup();

        if (true == StoreInventory.CanAfford(cashedGoodsID_))
        {
            StoreInventory.BuyItem(cashedGoodsID_);
        }
        else
        {
            uiHandler_.DisplayCommonPopupYesNo("Don't have enough records.\r\nDo you want to purchase more?", OnEventCommonPopupPurchaseRecordYes, OnEventCommonPopupPurchaseRecordNo, "Notice");
        }
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);
    }

    /// <summary>
    /// Closes the DJ purchase popup without buying.
    /// </summary>
    private void OnEventPurchaseDJPopupNo()
    {
        // Hide menu.
        uiHandler_.HidePurchaseDJPopup();

        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);
    }

    /// <summary>
    /// Handles a finished market purchase. It grants any bonus for the bought item, then refreshes
    /// every view that depends on balances.
    /// </summary>
    private void OnEventShopPopupMarketPurchaseSucess(PurchasableVirtualItem pvi, string payload, Dictionary<string,string> extra)
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_popup_new_03);

        // Buy on market product.
        if (null != pvi)
        {
            // Only the "package" item has extra handling here. Any other item ID goes straight to
            // the refresh.
            switch (pvi.ItemId)
            {
                // Package.
                case "package":
                    // The bonus is granted only while the package balance is exactly 1. A first
                    // purchase brings the balance to 1 and grants 2000 records, plus one
                    // "no_advertisement" item if none is held. A second purchase brings it to 2
                    // and grants nothing.
                    if (1 == StoreInventory.GetItemBalance("package"))
                    {
                        // Add virtual goods.
                        StoreInventory.GiveItem("record", 2000);
                        if (0 >= StoreInventory.GetItemBalance("no_advertisement")) StoreInventory.GiveItem("no_advertisement", 1);
                    }
                    break;
            }
        }

        // Reflash Data.
        ReflashDJList_();
        // Rebuilding the shop list drops lifetime goods that were just bought, and the lock
        // refresh unlocks a DJ that was just bought.
        DisplayShopUIValues_();
        uiHandler_.SetRecord(StoreInventory.GetItemBalance("record"));
        uiHandler_.SetCoin(StoreInventory.GetItemBalance("coin"));

        // Show menu.
        uiHandler_.HideShopMenuPopup();
        uiHandler_.HidePurchaseDJPopup();
        uiHandler_.DisplayCommonPopupOk("Purchase Success.\r\nThank You!", OnEventCommonPopupPurchaseOk, "Notice");
    }

    /// <summary>
    /// Handles a cancelled market purchase by closing both purchase popups and showing a failure
    /// notice. Balances are not refreshed, because nothing changed.
    /// </summary>
    private void OnEventShopPopupMarketPurchaseFailed(PurchasableVirtualItem pvi)
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_popup_new_01);

        // Show menu.
        uiHandler_.HideShopMenuPopup();
        uiHandler_.HidePurchaseDJPopup();
        uiHandler_.DisplayCommonPopupOk("Purchase Failed.", OnEventCommonPopupPurchaseOk, "Notice");
    }

    /// <summary>
    /// Handles a purchase paid in virtual currency. It runs the same refresh as a market purchase,
    /// but hides only the shop popup.
    /// </summary>
    private void OnEventShopPopupItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_popup_new_03);

        // Reflash Data.
        ReflashDJList_();
        DisplayShopUIValues_();
        uiHandler_.SetRecord(StoreInventory.GetItemBalance("record"));
        uiHandler_.SetCoin(StoreInventory.GetItemBalance("coin"));

        // Show menu.
        uiHandler_.HideShopMenuPopup();
        uiHandler_.DisplayCommonPopupOk("Purchase Success.\r\nThank You!", OnEventCommonPopupPurchaseOk, "Notice");
    }

    /// <summary>
    /// Shows a notice when billing is not supported. It does not close any open purchase popup.
    /// </summary>
    private void OnEventBillingProcedureFailed()
    {
        // Show popup.
        uiHandler_.DisplayCommonPopupOk("Please check your payment information or network connection.", OnEventCommonPopupBillingFailedOk, "Notice");
    }

    /// <summary>
    /// Closes the billing notice.
    /// </summary>
    private void OnEventCommonPopupBillingFailedOk()
    {
        // Hide popup.
        uiHandler_.HideCommonPopup();

        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);
    }

    /// <summary>
    /// Accepts the offer to buy more records. It closes the notice and the DJ popup, then opens the
    /// shop.
    /// </summary>
    private void OnEventCommonPopupPurchaseRecordYes()
    {
        // Hide popups and open shop.
        uiHandler_.HideCommonPopup();
        uiHandler_.HidePurchaseDJPopup();
        uiHandler_.ActivationShopMenu(true);

        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);
    }

    /// <summary>
    /// Declines the offer and closes both popups.
    /// </summary>
    private void OnEventCommonPopupPurchaseRecordNo()
    {
        // Hide popup.
        uiHandler_.HideCommonPopup();
        uiHandler_.HidePurchaseDJPopup();

        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);
    }

    /// <summary>
    /// Shared OK handler for purchase and reward notices. It refreshes only the record counter, not
    /// coins, before closing the popup.
    /// </summary>
    private void OnEventCommonPopupPurchaseOk()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);

        // Reflash items.
        uiHandler_.SetRecord(StoreInventory.GetItemBalance("record"));

        // Hide popup.
        uiHandler_.HideCommonPopup();
    }

    /// <summary>
    /// Fills the user info panel. A missing high-score key shows 0. Stored and balance values are
    /// cast to uint for display.
    /// </summary>
    private void OnEventOpenUserInfo()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_02);

        if (false == EncryptedPlayerPrefs.HasKey("736IV4NE"))
        {
            uiHandler_.SetUserInfoHighestScore(0);
        }
        else
        {
            uiHandler_.SetUserInfoHighestScore((uint)EncryptedPlayerPrefs.GetInt("736IV4NE"));
        }

        uiHandler_.SetUserInfoCoin((uint)StoreInventory.GetItemBalance("coin"));
        uiHandler_.SetUserInfoRecord((uint)StoreInventory.GetItemBalance("record"));
    }

    /// <summary>
    /// Only plays the close sound. This handler does nothing else.
    /// </summary>
    private void OnEventCloseUserInfo()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_02);
    }

    /// <summary>
    /// Only plays a sound. This button has no other action here.
    /// </summary>
    private void OnEventUserInfoGooglePlay()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_001);
    }

    /// <summary>
    /// Only plays a sound. This button has no other action here.
    /// </summary>
    private void OnEventUserInfoSNS()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_001);
    }

    /// <summary>
    /// Opens a fixed web page through Application.OpenURL, then plays a sound.
    /// </summary>
    private void OnEventUserInfoHomePage()
    {
        Application.OpenURL("http://homepage.example/full-moon-party");

        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_001);
    }

    /// <summary>
    /// Shows the settings panel and loads each setting into it. A missing stored value is first
    /// written with its default, so the later read always finds a value.
    /// </summary>
    private void OnEventOpenSetting()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_001);

        // Activation.
        uiHandler_.ActivationSetting(true);

        #region Load.
        
        // Sound Volume.
        uiHandler_.SetSettingBGMVolume(volumeBGM, DJListSceneDataHandler.settingBGMVolumeMin, DJListSceneDataHandler.settingBGMVolumeMax, DJListSceneDataHandler.settingBGMVolumeDisplayValueMax, DJListSceneDataHandler.settingBGMVolumeDisplayMin, DJListSceneDataHandler.settingBGMVolumeDisplayMax);
        // The volume values come from the static AudioPlayerScript fields through volumeBGM and
        // volumeSound, not from prefs.
        uiHandler_.SetSettingSoundVolume(volumeSound, DJListSceneDataHandler.settingSoundVolumeMin, DJListSceneDataHandler.settingSoundVolumeMax, DJListSceneDataHandler.settingSoundVolumeDisplayValueMax, DJListSceneDataHandler.settingSoundVolumeDisplayMin, DJListSceneDataHandler.settingSoundVolumeDisplayMax);

        // Synchro.
        if (false == EncryptedPlayerPrefs.HasKey("E3JG8NVT")) EncryptedPlayerPrefs.SetFloat("E3JG8NVT", DJListSceneDataHandler.settingNoteSynchroDefault);
        dataHandler_.settingNoteSynchro = EncryptedPlayerPrefs.GetFloat("E3JG8NVT");
        uiHandler_.SetSettingNoteSynchro(dataHandler_.settingNoteSynchro, DJListSceneDataHandler.settingNoteSynchroMin, DJListSceneDataHandler.settingNoteSynchroMax);

        // Vibrate.
        if (false == EncryptedPlayerPrefs.HasKey("5420K47H")) EncryptedPlayerPrefs.SetString("5420K47H", AppReference.eVibrateSetting.low.ToString());
        // The vibration setting is stored as an enum name and matched against each enum name. If
        // nothing matches, settingVibrateValue keeps whatever value it already held.
        string vibrateKeyString = EncryptedPlayerPrefs.GetString("5420K47H");
        foreach (AppReference.eVibrateSetting item in System.Enum.GetValues(typeof(AppReference.eVibrateSetting)))
        {
            if (vibrateKeyString.Equals(item.ToString()))
            {
                dataHandler_.settingVibrateValue = item;
            }
        }
        uiHandler_.SetSettingVibration(dataHandler_.settingVibrateValue);

        // Voice effect.
        if (false == EncryptedPlayerPrefs.HasKey("50W7WD5H")) EncryptedPlayerPrefs.SetString("50W7WD5H", DJListSceneDataHandler.settingUseVoiceEffectDefault.ToString());
        // Booleans are stored as bool.ToString() text, "True" or "False". Any other stored text
        // reads back as false.
        dataHandler_.settingUseVoiceEffect = EncryptedPlayerPrefs.GetString("50W7WD5H").Equals(true.ToString());
        uiHandler_.SetSettingVoiceEffect(dataHandler_.settingUseVoiceEffect);

        // Back ground effect.
        if (false == EncryptedPlayerPrefs.HasKey("30Q6X46X")) EncryptedPlayerPrefs.SetString("30Q6X46X", DJListSceneDataHandler.settingUseBGEffectDefault.ToString());
        // Same text encoding as the voice effect setting.
        dataHandler_.settingUseBGEffect = EncryptedPlayerPrefs.GetString("30Q6X46X").Equals(true.ToString());
        uiHandler_.SetSettingBGEffect(dataHandler_.settingUseBGEffect);

        #endregion
    }

    /// <summary>
    /// Plays a sound and hides the settings panel. Values were already saved as each control
    /// changed.
    /// </summary>
    private void OnEventCloseSetting()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        // Deactivation.
        uiHandler_.ActivationSetting(false);
    }

    /// <summary>
    /// Clamps the slider value to the BGM range. It then applies the value to the BGM instance
    /// started in EnableSceneElements, saves it, and echoes it back to the slider.
    /// </summary>
    private void OnEventSettingBGMVolume(float _value)
    {
        if (DJListSceneDataHandler.settingBGMVolumeMax < _value) _value = DJListSceneDataHandler.settingBGMVolumeMax;
        if (DJListSceneDataHandler.settingBGMVolumeMin > _value) _value = DJListSceneDataHandler.settingBGMVolumeMin;

        volumeBGM = _value;
        SingletonMonoBehaviour<AudioPlayerScript>.instance.SetAudioVolume(dataHandler_.BGMInstanceID, volumeBGM);
        EncryptedPlayerPrefs.SetFloat("JCX84T82", volumeBGM);

        uiHandler_.SetSettingBGMVolume(volumeBGM, DJListSceneDataHandler.settingBGMVolumeMin, DJListSceneDataHandler.settingBGMVolumeMax, DJListSceneDataHandler.settingBGMVolumeDisplayValueMax, DJListSceneDataHandler.settingBGMVolumeDisplayMin, DJListSceneDataHandler.settingBGMVolumeDisplayMax);
    }

    /// <summary>
    /// Clamps and saves the effect volume. No playing sound is changed here; only the static volume
    /// changes.
    /// </summary>
    private void OnEventSettingSoundVolume(float _value)
    {
        if (DJListSceneDataHandler.settingSoundVolumeMax < _value) _value = DJListSceneDataHandler.settingSoundVolumeMax;
        if (DJListSceneDataHandler.settingSoundVolumeMin > _value) _value = DJListSceneDataHandler.settingSoundVolumeMin;

        volumeSound = _value;
        EncryptedPlayerPrefs.SetFloat("Q2QB327C", volumeSound);

        uiHandler_.SetSettingSoundVolume(volumeSound, DJListSceneDataHandler.settingSoundVolumeMin, DJListSceneDataHandler.settingSoundVolumeMax, DJListSceneDataHandler.settingSoundVolumeDisplayValueMax, DJListSceneDataHandler.settingSoundVolumeDisplayMin, DJListSceneDataHandler.settingSoundVolumeDisplayMax);
    }

    /// <summary>
    /// Clamps the slider value and maps it linearly between the minimum and the maximum. A value of
    /// 0 gives Min, 1 gives Max and 0.5 gives their midpoint. The result is saved under the same
    /// key that OnEventOpenSetting reads.
    /// </summary>
    private void OnEventSettingNoteSynchro(float _value)
    {
        if (DJListSceneDataHandler.settingNoteSynchroMax < _value) _value = DJListSceneDataHandler.settingNoteSynchroMax;
        if (DJListSceneDataHandler.settingNoteSynchroMin > _value) _value = DJListSceneDataHandler.settingNoteSynchroMin;

        // LinearInterporate.
        dataHandler_.settingNoteSynchro = (DJListSceneDataHandler.settingNoteSynchroMin * (1.0f - _value)) + (DJListSceneDataHandler.settingNoteSynchroMax * _value);
        EncryptedPlayerPrefs.SetFloat("E3JG8NVT", dataHandler_.settingNoteSynchro);

        uiHandler_.SetSettingNoteSynchro(dataHandler_.settingNoteSynchro, DJListSceneDataHandler.settingNoteSynchroMin, DJListSceneDataHandler.settingNoteSynchroMax);
    }

    /// <summary>
    /// Each vibration handler saves the enum name, which is the form OnEventOpenSetting compares
    /// against when it reads the value back.
    /// </summary>
    private void OnEventSettingVibrationHigh()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        dataHandler_.settingVibrateValue = AppReference.eVibrateSetting.high;
        EncryptedPlayerPrefs.SetString("5420K47H", dataHandler_.settingVibrateValue.ToString());

        uiHandler_.SetSettingVibration(dataHandler_.settingVibrateValue);
    }

    /// <summary>
    /// Sets vibration to low, saves it and updates the UI.
    /// </summary>
    private void OnEventSettingVibrationLow()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        dataHandler_.settingVibrateValue = AppReference.eVibrateSetting.low;
        EncryptedPlayerPrefs.SetString("5420K47H", dataHandler_.settingVibrateValue.ToString());

        uiHandler_.SetSettingVibration(dataHandler_.settingVibrateValue);
    }

    /// <summary>
    /// Sets vibration to off, saves it and updates the UI.
    /// </summary>
    private void OnEventSettingVibrationOff()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        dataHandler_.settingVibrateValue = AppReference.eVibrateSetting.off;
        EncryptedPlayerPrefs.SetString("5420K47H", dataHandler_.settingVibrateValue.ToString());

        uiHandler_.SetSettingVibration(dataHandler_.settingVibrateValue);
    }

    /// <summary>
    /// Turns the voice effect on. It is saved as text so OnEventOpenSetting can compare it with
    /// true.ToString().
    /// </summary>
    private void OnEventSettingVoiceEffectOn()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        dataHandler_.settingUseVoiceEffect = true;
        EncryptedPlayerPrefs.SetString("50W7WD5H", dataHandler_.settingUseVoiceEffect.ToString());

        uiHandler_.SetSettingVoiceEffect(dataHandler_.settingUseVoiceEffect);
    }

    /// <summary>
    /// Turns the voice effect off, saves it and updates the UI.
    /// </summary>
    private void OnEventSettingVoiceEffectOff()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        dataHandler_.settingUseVoiceEffect = false;
        EncryptedPlayerPrefs.SetString("50W7WD5H", dataHandler_.settingUseVoiceEffect.ToString());

        uiHandler_.SetSettingVoiceEffect(dataHandler_.settingUseVoiceEffect);
    }

    /// <summary>
    /// Turns the background effect on, using the same text encoding as the voice effect.
    /// </summary>
    private void OnEventSettingBGEffectOn()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        dataHandler_.settingUseBGEffect = true;
        EncryptedPlayerPrefs.SetString("30Q6X46X", dataHandler_.settingUseBGEffect.ToString());

        uiHandler_.SetSettingBGEffect(dataHandler_.settingUseBGEffect);
    }

    /// <summary>
    /// Turns the background effect off, saves it and updates the UI.
    /// </summary>
    private void OnEventSettingBGEffectOff()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_touch_blank_01);

        dataHandler_.settingUseBGEffect = false;
        EncryptedPlayerPrefs.SetString("30Q6X46X", dataHandler_.settingUseBGEffect.ToString());

        uiHandler_.SetSettingBGEffect(dataHandler_.settingUseBGEffect);
    }

    /// <summary>
    /// Asks whether to watch a rewarded ad for records. The answer goes to
    /// OnEventCommonPopupGetRecordYes or OnEventCommonPopupGetRecordNo.
    /// </summary>
    private void OnEventGetRecord()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_popup_new_01);

        uiHandler_.DisplayCommonPopupYesNo("If you watch these Ads, you can get 10 records.\r\nDo you want to watch Ads?", OnEventCommonPopupGetRecordYes, OnEventCommonPopupGetRecordNo, "Notice");
    }

    /// <summary>
    /// Shows a rewarded ad only when Unity Ads reports it is ready. Otherwise it shows a network
    /// notice.
    /// </summary>
    private void OnEventCommonPopupGetRecordYes()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);

        if (Advertisement.isReady())
        {
            Advertisement.Show("rewardedVideoZone", new ShowOptions
            {
                resultCallback = result =>
                {
                    // Only a Finished result grants the 10 records and the thank-you popup. Other
                    // results leave balances and popups as they are.
                    switch (result)
                    {
                        case ShowResult.Finished:
                            Soomla.Store.StoreInventory.GiveItem("record", 10);
                            // The OK callback refreshes the record counter, so the 10 new records
                            // appear once the popup is dismissed.
                            uiHandler_.DisplayCommonPopupOk("Thank you!\r\nYou got 10 records!", OnEventCommonPopupPurchaseOk, "Notice");
                            break;
                    }
                }
            });
        }
        else
        {
            uiHandler_.DisplayCommonPopupOk("Please connect to wireless network.", OnEventCommonPopupADFailed, "Notice");
        }
    }

    /// <summary>
    /// Declines the ad offer and closes the popup.
    /// </summary>
    private void OnEventCommonPopupGetRecordNo()
    {
        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);

        uiHandler_.HideCommonPopup();
    }

    /// <summary>
    /// Closes the ad-not-ready notice.
    /// </summary>
    private void OnEventCommonPopupADFailed()
    {
        // Hide popup.
        uiHandler_.HideCommonPopup();

        // Play.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_choice);
    }

    /// <summary>
    /// Confirms the quit started in QuitLogic. Time scale is left unchanged because the application
    /// exits.
    /// </summary>
    private void OnEventQuitYes()
    {
        // Hide popup.
        uiHandler_.HideCommonPopup();

        Application.Quit();
    }

    /// <summary>
    /// Cancels the quit. It restores the normal time scale that QuitLogic lowered to float.Epsilon.
    /// </summary>
    private void OnEventQuitNo()
    {
        // Hide popup.
        uiHandler_.HideCommonPopup();

        Time.timeScale = 1.0f;
    }
    #endregion
}
