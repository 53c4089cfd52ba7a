/*
 * Drives the result screen shown after a stage. It fills the score and judgement counters and
 * plays a delayed grade sound. It wires UI callbacks for retry, leaving to the music list,
 * watching ads for records and a shop built from a data table. Retry spends the item named by
 * priceCode and can reroll a random note pattern before loading the Stage scene. Store purchase
 * events are subscribed in EnableSceneElements and removed in DisableSceneElements. The shop list
 * is rebuilt after each successful purchase, and dicShopListInfo_ maps each list row back to its
 * goods ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Soomla.Store;


using UnityEngine.Advertisements;

public class ResultSceneLogicScript : AbstractSceneLogicScript<ResultSceneLogicScript>, InterfaceSceneLogic
{
    private ResultSceneDataHandler cashedDataHandler_;

    /// <summary>
    /// Fetches the handler from the singleton on first use and caches it. If no instance exists,
    /// every access logs an error again and returns null, so callers then fail on member access.
    /// </summary>
    private ResultSceneDataHandler dataHandler_
    {
        get
        {
            if( this.cashedDataHandler_ == null )
            {
                this.cashedDataHandler_ = Singleton<ResultSceneDataHandler>.instance;
            }
            if( this.cashedDataHandler_ == null )
            {
                Log.OutputError( "ResultSceneLogicScript :: ResultSceneDataHandler : Can not found ResultSceneDataHandler Instance" );
            }
            return this.cashedDataHandler_;
        }
    }

    private ResultUIHandlerScript uiHandler_;

    /// <summary>
    /// Keyed by the index that the shop list's AddItem returns, valued by store goods ID. It is
    /// cleared and refilled on each DisplayShopUIValues_ call, so an index is only valid for the
    /// current list.
    /// </summary>
    private Dictionary<int, string> dicShopListInfo_ = new Dictionary<int, string>();

    /// <summary>
    /// Goods ID of the row last opened in the shop popup. OnEventShopPopupYes buys this ID; it
    /// stays null until a row is selected.
    /// </summary>
    private string cashedGoodsID_;

    /*************/

    public override void EnableSceneElements()
    {
        // The out parameter stores the BGM instance ID on the data handler. DisableSceneElements
        // and OnEventRetry use that ID to stop this track.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudio( AppReference.eAudioID.bgm_lobby, true, AudioPlayerScript.volumeBGM, out this.dataHandler_.bgmInstanceID );

        string[] listHeaders = SingletonMonoBehaviour<DataLoaderScript>.instance.GetHeaders( this.dataHandler_.dataHeaderShopListFileName );
        if( listHeaders != null )
        {
            // The first three columns are read by position as goods ID, normal sprite and pressed
            // sprite. With fewer than three headers, the data handler keeps whatever column names
            // it already had.
            if( 3 <= listHeaders.Length )
            {
                this.dataHandler_.dataHeaderShopGoodsID = listHeaders[ 0 ];
                this.dataHandler_.dataHeaderShopSpriteNameNormal = listHeaders[ 1 ];
                this.dataHandler_.dataHeaderShopSpriteNamePressed = listHeaders[ 2 ];
            }
        }

        //Initialize 단계에서 하지 말 것 : initializing 시점에 StoreInventory가 참조하는 미들웨어(SoomlaParsePlus)가 초기화가 안 되어서 이벤트 날릴 때 뻑남
        StoreEvents.OnMarketPurchase += OnEventShopPopupMarketPurchaseSucess;
        StoreEvents.OnMarketPurchaseCancelled += OnEventShopPopupMarketPurchaseFailed;
        StoreEvents.OnItemPurchased += OnEventShopPopupItemPurchased;
        StoreEvents.OnBillingNotSupported += OnEventBillingProcedureFailed;

        SingletonMonoBehaviour<NUIHandlerScript>.instance.EnableUI( this.dataHandler_.type );
    }

    /// <summary>
    /// Unsubscribes exactly the four store handlers added in EnableSceneElements. Each += there
    /// needs a matching -= here, or a later purchase event would call into this scene's UI after it
    /// is gone.
    /// </summary>
    public override void DisableSceneElements()
    {
        StoreEvents.OnMarketPurchase -= OnEventShopPopupMarketPurchaseSucess;
        StoreEvents.OnMarketPurchaseCancelled -= OnEventShopPopupMarketPurchaseFailed;
        StoreEvents.OnItemPurchased -= OnEventShopPopupItemPurchased;
        StoreEvents.OnBillingNotSupported -= OnEventBillingProcedureFailed;
        
        SingletonMonoBehaviour<AudioPlayerScript>.instance.StopAudio( this.dataHandler_.bgmInstanceID );

        SingletonMonoBehaviour<NUIHandlerScript>.instance.DisableUI( this.dataHandler_.type );
    }

    /*************/

    protected override void InitializeUIHandler_()
    {
        // Without the UI component, nothing below runs. No callbacks are wired and no values are
        // shown.
        this.uiHandler_ = SingletonMonoBehaviour<NUIHandlerScript>.instance.GetUIComponent<ResultUIHandlerScript>();
        if( this.uiHandler_ == null ) { return; }

        this.uiHandler_.callbackGoToMusicList = OnEventGoToMusicList;
        this.uiHandler_.callbackRetry = OnEventRetry;
        this.uiHandler_.callbackGetRecord = OnEventGetRecord;

        this.uiHandler_.callbackOpenShopMenuButton = OnEventOpenShopMenu;
        this.uiHandler_.callbackCloseShopMenuButton = OnEventCloseShopMenu;
        this.uiHandler_.callbackShopMenuListItemSelected = OnEventShopItem;
        this.uiHandler_.callbackShopMenuPopupButtonYes = OnEventShopPopupYes;
        this.uiHandler_.callbackShopMenuPopupButtonNo = OnEventShopPopupNo;

        this.uiHandler_.SetTotalScore( this.dataHandler_.totalScore );
        this.uiHandler_.SetCombo( this.dataHandler_.combo );
        this.uiHandler_.SetCoin( this.dataHandler_.currentCoin, this.dataHandler_.resultCoin );
        this.uiHandler_.SetExcellent( this.dataHandler_.excellent );
        this.uiHandler_.SetGreat( this.dataHandler_.great );
        this.uiHandler_.SetGood( this.dataHandler_.good );
        this.uiHandler_.SetMiss( this.dataHandler_.miss );

        // The retry cost label shows the Description text of the priceCode store item, not a
        // number computed here.
        VirtualItem item = StoreInfo.GetItemByItemId( this.dataHandler_.priceCode );
        this.uiHandler_.SetRetryCoin( item.Description );

        // Invoke looks the method up by name, so renaming InvokeDelayedResultEffectSound silently
        // stops the grade sound. The 0.2 s delay lets the sound play after the screen comes up.
        base.Invoke( "InvokeDelayedResultEffectSound", 0.2f );

        DataLoaderScript loader = SingletonMonoBehaviour<DataLoaderScript>.instance;
        if( loader == null )
        {
            Log.OutputError( "MusicListSceneLogicScript :: InitializeUIHandler_ : Can not found DataLoaderScript Instance" );
            return;
        }

        //shop menu display
        DisplayShopUIValues_();
    }

    /// <summary>
    /// Rebuilds the shop list from the shop data file, with one row per table entry that the store
    /// knows. Currency packs and currencies are always listed. Other goods are listed unless they
    /// are lifetime goods already owned, so a bought one-time item drops out on the next rebuild.
    /// </summary>
    private void DisplayShopUIValues_()
    {
        DataLoaderScript loader = SingletonMonoBehaviour<DataLoaderScript>.instance;
        if( loader == null )
        {
            Log.OutputError( "MusicListSceneLogicScript :: InitializeUIHandler_ : Can not found DataLoaderScript Instance" );
            return;
        }

        //display
        this.uiHandler_.shopMenuScript.ResetItem();
        this.dicShopListInfo_.Clear();

        bool err = false;
        int count = loader.GetValueCount( this.dataHandler_.dataHeaderShopListFileName );
        for( int i = 0; i < count; ++i )
        {
            string goodsID = loader.GetValue( this.dataHandler_.dataHeaderShopListFileName, this.dataHandler_.dataHeaderShopGoodsID, i ).ToString();
            string listItemSpriteName_Normal = loader.GetValue( this.dataHandler_.dataHeaderShopListFileName, this.dataHandler_.dataHeaderShopSpriteNameNormal, i ).ToString();
            string listItemSpriteName_Pressed = loader.GetValue( this.dataHandler_.dataHeaderShopListFileName, this.dataHandler_.dataHeaderShopSpriteNamePressed, i ).ToString();
            // Only the store lookups are guarded. On the first exception the loop stops, rows
            // added so far stay in the shop script, and DisplayList is skipped.
            try
            {
                VirtualItem vItem = StoreInfo.GetItemByItemId( goodsID );
                if( vItem is VirtualCurrencyPack || vItem is VirtualCurrency )
                {
                    int index = this.uiHandler_.shopMenuScript.AddItem( new ShopUIListItemTable( listItemSpriteName_Normal, listItemSpriteName_Pressed ) );
                    this.dicShopListInfo_.Add( index, goodsID );
                }
                else
                {
                    int remainCount = StoreInventory.GetItemBalance( goodsID );
                    if( vItem is LifetimeVG && remainCount > 0 ) { continue; } //다시 구매하지 못 하게

                    int index = this.uiHandler_.shopMenuScript.AddItem( new ShopUIListItemTable( listItemSpriteName_Normal, listItemSpriteName_Pressed ) );
                    this.dicShopListInfo_.Add( index, goodsID );
                }
            }
            catch( Exception )
            {
                err = true;
                break;
            }
        }

        if( !err )
        {
            this.uiHandler_.shopMenuScript.DisplayList();
        }
    }

    /// <summary>
    /// Runs only on Android. While Escape is held, each call sets the near-zero time scale and
    /// shows the quit popup again. The time scale is near zero rather than 0, and OnEventQuitNo
    /// restores it to 1.
    /// </summary>
    public override void QuitLogic()
    {
        if( RuntimePlatform.Android == Application.platform )
        {
            if( Input.GetKey( KeyCode.Escape ) )
            {
                Time.timeScale = float.Epsilon;
                this.uiHandler_.DisplayCommonPopupYesNo( "Are you sure you want to quit the game ?", OnEventQuitYes, OnEventQuitNo, "Notice" );
            }
        }
    }

    private void InvokeDelayedResultEffectSound()
    {
        // Maps each result grade to its own rank sound. A grade not listed here plays nothing.
        switch( this.dataHandler_.grade )
        {
            case AppReference.eResultGrade.E:
                {
                    SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_rank_E );
                }break;
            case AppReference.eResultGrade.D:
                {
                    SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_rank_D );
                }break;
            case AppReference.eResultGrade.C:
                {
                    SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_rank_C );
                }break;
            case AppReference.eResultGrade.B:
                {
                    SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_rank_B );
                }break;
            case AppReference.eResultGrade.A:
                {
                    SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_rank_A );
                }break;
            case AppReference.eResultGrade.S:
                {
                    SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_rank_S );
                }break;
            case AppReference.eResultGrade.SS:
                {
                    SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_rank_SS );
                }break;
            case AppReference.eResultGrade.SSS:
                {
                    SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_rank_SSS );
                }break;
        }
    }

    /*************/

    /// <summary>
    /// Game을 재시작합니다.
    /// </summary>
    public void OnEventRetry()
    {
        // If the player can afford it, the priceCode item is bought and then one unit of it is
        // taken. If not, the player is offered the shop instead.
        if( StoreInventory.CanAfford( this.dataHandler_.priceCode ) )
        {
            StoreInventory.BuyItem( this.dataHandler_.priceCode );
            StoreInventory.TakeItem( this.dataHandler_.priceCode, 1 );

            // For random-pattern songs, a new pattern is drawn before the reload, and the Stage
            // data handler gets fresh audio and note paths. Either empty-name check returns after
            // the purchase above has already run, so the scene does not change.
            if( this.dataHandler_.isRandomPattern )
            {
                MusicListSceneDataHandler musicListSceneDataHandler = Singleton<MusicListSceneDataHandler>.instance;
                string musicFolderName = musicListSceneDataHandler.GetMusicFileName( dataHandler_.selectedIndex );
                if( String.Empty.Equals( musicFolderName ) ) { return; } //예외 처리
                // The modulo folds the draw into a pattern index from 0 to 2. For example, 29998 %
                // 3 = 1 and 29997 % 3 = 0.
                this.dataHandler_.selectedPattern = AppReference.GetRandomNumber( 0, 29999 ) % 3;
                Singleton<StageSceneDataHandler>.instance.selectedPatternValue = this.dataHandler_.selectedPattern;
                
                string noteFileName = String.Empty;
                // The note file and the purchase sound both depend on difficulty. An unlisted
                // difficulty leaves noteFileName empty, which triggers the early return below.
                switch( this.dataHandler_.selectedDifficulty )
                {
                    case AppReference.eMusicDiffculty.easy:
                    {
                        noteFileName = musicListSceneDataHandler.GetNoteEasy( dataHandler_.selectedIndex, this.dataHandler_.selectedPattern );
                        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_cash_buy_02 );
                    } break;
                    case AppReference.eMusicDiffculty.normal:
                    {
                        noteFileName = musicListSceneDataHandler.GetNoteNormal( dataHandler_.selectedIndex, this.dataHandler_.selectedPattern );
                        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_cash_buy_03 );
                    } break;
                    case AppReference.eMusicDiffculty.hard:
                    {
                        noteFileName = musicListSceneDataHandler.GetNoteHard( dataHandler_.selectedIndex, this.dataHandler_.selectedPattern );
                        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_cash_buy_04 );
                    } break;
                    default:
                        break;
                }

                if( String.Empty.Equals( noteFileName ) ) { return; } //예외 처리

                //audio file path
                AppReference.ResetStringBuilder();
                AppReference.stringBuilder.Append( musicListSceneDataHandler.musicPathHead );
                AppReference.stringBuilder.Append( musicFolderName );
                AppReference.stringBuilder.Append( musicListSceneDataHandler.musicPathSlash );
                AppReference.stringBuilder.Append( musicFolderName );
                Singleton<StageSceneDataHandler>.instance.audioFilePath = AppReference.stringBuilder.ToString();

                //note data file path
                AppReference.ResetStringBuilder();
                AppReference.stringBuilder.Append( musicListSceneDataHandler.musicPathHead );
                AppReference.stringBuilder.Append( musicFolderName );
                AppReference.stringBuilder.Append( musicListSceneDataHandler.musicPathSlash );
                AppReference.stringBuilder.Append( noteFileName );
                Singleton<StageSceneDataHandler>.instance.noteDataFilePath = AppReference.stringBuilder.ToString();
            }

            // The lobby BGM is stopped by the stored instance ID before the Stage scene starts
            // loading.
            SingletonMonoBehaviour<AudioPlayerScript>.instance.StopAudio( this.dataHandler_.bgmInstanceID );

            SingletonMonoBehaviour<SceneLoaderScript>.instance.StartLoad( AppReference.eSceneType.Stage, instance );
        }
        else
        {
            SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_ui_003 );
            this.uiHandler_.DisplayCommonPopupYesNo( "Don't have enough coins.\r\nDo you want to purchase more?", OnEventCommonPopupPurchaseYes, OnEventCommonPopupPurchaseNo, "Notice" );
        }
    }

    /// <summary>
    /// Music List로 이동합니다.
    /// </summary>
    public void OnEventGoToMusicList()
    {
        // Players who do not own no_advertisement must watch an ad before leaving. The music list
        // is then loaded from the OK popup's callback, OnEventCommonPopupADRewordOk, whatever the
        // ad result. If no ad is ready, the failure popup only closes and the player stays here.
        if( StoreInventory.GetItemBalance( "no_advertisement" ) <= 0 )
        {
            if( !Advertisement.isReady() )
            {
                this.uiHandler_.DisplayCommonPopupOk( "Please connect to wireless network.", OnEventCommonPopupADFailed, "Notice" );
            }
            else
            {
                ShowOptions showOptions = new ShowOptions();

                showOptions.resultCallback = ( result ) =>
                {
                    switch( result )
                    {
                        case ShowResult.Finished:
                        {
                            // Only a fully finished ad grants records. Skipped or failed results
                            // fall to default and just show the no-ads hint.
                            StoreInventory.GiveItem( "record", 5 );

                            this.uiHandler_.DisplayCommonPopupOk( "Thank you!\r\nYou got 5 records!", OnEventCommonPopupADRewordOk, "Notice" );
                        }break;
                        default:
                        {
                            this.uiHandler_.DisplayCommonPopupOk( "If you want to delete the ad,\r\n please purchase 'NO ADs item' in the store.", OnEventCommonPopupADRewordOk, "Notice" );
                        }break;
                    }
                };

                // A null placement ID makes the ad library use its default placement.
                Advertisement.Show( null, showOptions );
            }
        }
        else
        {
            SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_touch_blank_01 );
            SingletonMonoBehaviour<SceneLoaderScript>.instance.StartLoad( AppReference.eSceneType.MusicList, instance );
        }
    }

    private void OnEventCommonPopupADFailed()
    {
        this.uiHandler_.HideCommonPopup();
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
    }

    private void OnEventCommonPopupPurchaseOk()
    {
        this.uiHandler_.HideCommonPopup();
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
    }

    /// <summary>
    /// This is the only OK callback that also leaves the scene, which is why the ad reward popups
    /// use it instead of OnEventCommonPopupPurchaseOk.
    /// </summary>
    private void OnEventCommonPopupADRewordOk()
    {
        this.uiHandler_.HideCommonPopup();
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );

        SingletonMonoBehaviour<SceneLoaderScript>.instance.StartLoad( AppReference.eSceneType.MusicList, instance );
    }

    private void OnEventGetRecord()
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_popup_new_01 );
        this.uiHandler_.DisplayCommonPopupYesNo( "If you watch these Ads, you can get 10 records.\r\nDo you want to watch Ads?", OnEventCommonPopupGetRecordYes, OnEventCommonPopupGetRecordNo, "Notice" );
    }

    private void OnEventCommonPopupGetRecordYes()
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );

        if( Advertisement.isReady() )
        {
            // Records are granted only for ShowResult.Finished. Any other result closes the ad
            // without a popup.
            Advertisement.Show( "rewardedVideoZone", new ShowOptions
            {
                resultCallback = result =>
                {
                    switch( result )
                    {
                        case ShowResult.Finished:
                        {
                            StoreInventory.GiveItem( "record", 10 );

                            this.uiHandler_.DisplayCommonPopupOk( "Thank you!\r\nYou got 10 records!", OnEventCommonPopupPurchaseOk, "Notice" );
                        }break;
                    }
                }
            } );
        }
        else
        {
            this.uiHandler_.DisplayCommonPopupOk( "Please connect to wireless network.", OnEventCommonPopupADFailed, "Notice" );
        }
    }

    private void OnEventCommonPopupGetRecordNo()
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
        this.uiHandler_.HideCommonPopup();
    }

    /// <summary>
    /// Used when retry cannot be afforded. It swaps the common popup for the shop menu.
    /// </summary>
    private void OnEventCommonPopupPurchaseYes()
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
        this.uiHandler_.HideCommonPopup();

        this.uiHandler_.DisplayShopMenu();
    }

    private void OnEventCommonPopupPurchaseNo()
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
        this.uiHandler_.HideCommonPopup();
    }

    /// <summary>
    /// Shop Menu display
    /// </summary>
    private void OnEventOpenShopMenu()
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_ui_001 );
        this.uiHandler_.DisplayShopMenu();
    }

    /// <summary>
    /// Shop Menu hide
    /// </summary>
    private void OnEventCloseShopMenu()
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_touch_blank_01 );
        this.uiHandler_.HideShopMenu();
    }

    private void OnEventShopItem( int _index )
    {
        string goodsID = String.Empty;
        // An index missing from the dictionary leaves cashedGoodsID_ unchanged, so a later Yes
        // buys the previously selected goods.
        if( this.dicShopListInfo_.TryGetValue( _index, out goodsID ) )
        {
            VirtualItem vItem = StoreInfo.GetItemByItemId( goodsID );

            // The item's Description is passed into the popup's price argument.
            this.uiHandler_.DisplayShopMenuPopup( vItem.Name, vItem.Description );

            this.cashedGoodsID_ = goodsID;
        }

        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
    }

    private void OnEventShopPopupMarketPurchaseSucess( PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra )
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_popup_new_03 );

        if( null != pvi )
        {
            // The package bonus applies only when the balance is exactly 1, that is, on the first
            // package owned. It gives 2000 records and no_advertisement unless that is already
            // owned.
            if( pvi.ItemId == "package" ) //package
            {
                if( StoreInventory.GetItemBalance( "package" ) == 1 )
                {
                    StoreInventory.GiveItem( "record", 2000 );

                    if( StoreInventory.GetItemBalance( "no_advertisement" ) <= 0 )
                    {
                        StoreInventory.GiveItem( "no_advertisement", 1 );
                    }
                }
            }
        }

        // The list is rebuilt so that newly owned lifetime goods disappear from it.
        DisplayShopUIValues_();

        this.uiHandler_.HideShopMenuPopup();
        this.uiHandler_.DisplayCommonPopupOk( "Purchase Success.\r\nThank You!", OnEventCommonPopupPurchaseOk, "Notice" );
    }

    private void OnEventShopPopupMarketPurchaseFailed( PurchasableVirtualItem pvi )
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
        this.uiHandler_.HideShopMenuPopup();
        this.uiHandler_.DisplayCommonPopupOk( "Purchase Failed.", OnEventCommonPopupPurchaseOk, "Notice" );
    }

    /// <summary>
    /// Handles the store's item-purchased event, which is separate from the market purchase event.
    /// It shows the same refresh and success popup as a market purchase.
    /// </summary>
    private void OnEventShopPopupItemPurchased( PurchasableVirtualItem pvi, string payload )
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_popup_new_03 );

        DisplayShopUIValues_();

        this.uiHandler_.HideShopMenuPopup();
        this.uiHandler_.DisplayCommonPopupOk( "Purchase Success.\r\nThank You!", OnEventCommonPopupPurchaseOk, "Notice" );
    }

    private void OnEventBillingProcedureFailed()
    {
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
        this.uiHandler_.DisplayCommonPopupOk( "Please check your payment information or network connection.", OnEventCommonPopupBillingFailedOk, "Notice" );
    }

    private void OnEventCommonPopupBillingFailedOk()
    {
        this.uiHandler_.HideCommonPopup();
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
    }

    /// <summary>
    /// BuyItem only starts the purchase. Success or failure is reported later through the store
    /// event handlers subscribed in EnableSceneElements, and those handlers close the shop popup.
    /// </summary>
    private void OnEventShopPopupYes()
    {
        if( StoreInventory.CanAfford( this.cashedGoodsID_ ) )
        {
            StoreInventory.BuyItem( this.cashedGoodsID_ );
        }
        else
        {
            this.uiHandler_.DisplayCommonPopupOk( "Don't have enough balance.", OnEventCommonPopupPurchaseOk, "Notice" );
        }

        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
    }

    private void OnEventShopPopupNo()
    {
        this.uiHandler_.HideShopMenuPopup();
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
    }

    private void OnEventQuitYes()
    {
        this.uiHandler_.HideCommonPopup();
        Application.Quit();
    }

    private void OnEventQuitNo()
    {
        this.uiHandler_.HideCommonPopup();
        // Undoes the near-zero time scale set in QuitLogic.
        Time.timeScale = 1f;
    }
}
