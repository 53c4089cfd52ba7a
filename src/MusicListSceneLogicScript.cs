/*
 * Runs the music-selection scene. On enable it resets the shared MusicListSceneDataHandler, picks
 * the per-DJ play price codes, copies column header names from DataLoaderScript into the handler,
 * subscribes to Soomla StoreEvents, and starts the UI and lobby BGM. InitializeUIHandler_ wires
 * the UI callbacks and builds the music list and shop list from loader rows. Touching a track
 * either offers to buy it or opens the difficulty popup. Paying for a difficulty picks a note
 * pattern and writes file paths into the Stage and Result data handlers before the stage scene
 * loads. Store callbacks refresh lock states, shop rows and balances, and DisableSceneElements
 * removes the same handlers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

/// <summary>
/// Scene logic for the music list. The base class's static instance is what gets passed to
/// SceneLoaderScript.StartLoad on every scene change below.
/// </summary>
public class MusicListSceneLogicScript : AbstractSceneLogicScript< MusicListSceneLogicScript >, InterfaceSceneLogic
{
	/// <summary>
	/// Maps the row index returned by shopMenuScript.AddItem to the store item ID. It is rebuilt by
	/// each DisplayShopUIValues_ call and read by OnEventShopItem. Rows that are skipped get no
	/// entry, so a shop index need not equal the loader row number.
	/// </summary>
	private Dictionary< int, string >	dicShopListInfo_		= new Dictionary< int, string >();

	/// <summary>
	/// Backing field for the lazy dataHandler_ getter below.
	/// </summary>
	private MusicListSceneDataHandler	cashedDataHandler_		= null;
	/// <summary>
	/// Fetches the singleton on first use and caches it. While the lookup still yields null, each
	/// access tries again and logs an error.
	/// </summary>
	private MusicListSceneDataHandler	dataHandler_
	{
		get
		{
			if( null == cashedDataHandler_ )
			{
				cashedDataHandler_	= Singleton< MusicListSceneDataHandler >.instance;
			}
			
			if( null == cashedDataHandler_ )
			{
				Log.OutputError( "MusicListSceneLogicScript :: MusicListSceneDataHandler : Can not found MusicListSceneDataHandler Instance" );
			}
			
			return cashedDataHandler_;
		}
	}

	/// <summary>
	/// Assigned in InitializeUIHandler_. OnEventStartStage returns early while it is null.
	/// </summary>
	private MusicListUIHandlerScript	uiHandler_		= null;

	/// <summary>
	/// Store item ID remembered between showing a confirm popup and its Yes handler. It is written
	/// by OnEventStartStage for an unowned track and by OnEventShopItem for a shop row, and read by
	/// OnEventShopPopupYes and OnEventPurchaseMusicPopupYes, so the last writer wins.
	/// </summary>
	private string						cashedGoodsID_	= null;

	public override void EnableSceneElements()
	{
		// データハンドラの初期化
		dataHandler_.RemoveAllMusicInfo();
		// int.MinValue is the "nothing selected" sentinel that OnEventStartStage and
		// OnEventSelectDifficulty check before using the index.
		dataHandler_.selectedIndex	= int.MinValue;

		// 価格コードの設定
		switch( dataHandler_.selectedDJ )
		{
		// The switch has no default, so a selectedDJ outside these three IDs leaves the price
		// codes at whatever values they held before.
		case "dj_nadia":
			dataHandler_.priceCodeEasy		= "play_DJ_NADIA_EASY";
			dataHandler_.priceCodeNormal	= "play_DJ_NADIA_NORMAL";
			dataHandler_.priceCodeHard		= "play_DJ_NADIA_HARD";
			break;

		case "dj_max":
			dataHandler_.priceCodeEasy		= "play_DJ_MAX_EASY";
			dataHandler_.priceCodeNormal	= "play_DJ_MAX_NORMAL";
			dataHandler_.priceCodeHard		= "play_DJ_MAX_HARD";
			break;

		case "dj_sky":
			dataHandler_.priceCodeEasy		= "play_DJ_SKY_EASY";
			dataHandler_.priceCodeNormal	= "play_DJ_SKY_NORMAL";
			dataHandler_.priceCodeHard		= "play_DJ_SKY_HARD";
			break;
		}

		// ヘッダ文字列の取得（DJListSceneで選択されたDJ）
		string[]	headerDJList	= SingletonMonoBehaviour< DataLoaderScript >.instance.GetHeaders( dataHandler_.dataHeaderDJListFileName );
		// Needs at least 9 header names; with fewer or none, every DJ header field keeps its old
		// value rather than being partly assigned. Positions are fixed: columns 6 to 8 hold the
		// easy/normal/hard price text that OnEventStartStage shows on the labels.
		if( null != headerDJList && 9 <= headerDJList.Length )
		{
			dataHandler_.dataHeaderDJCategory		= headerDJList[ 0 ];
			dataHandler_.dataHeaderDJID				= headerDJList[ 1 ];
			dataHandler_.dataHeaderDJIconActive		= headerDJList[ 2 ];
			dataHandler_.dataHeaderDJInconDeactive	= headerDJList[ 3 ];
			dataHandler_.dataHeaderListFrameSpriteName	= headerDJList[ 4 ];
			dataHandler_.dataHeaderDJPrice			= headerDJList[ 5 ];
			dataHandler_.dataHeaderDJEasy			= headerDJList[ 6 ];
			dataHandler_.dataHeaderDJNormal			= headerDJList[ 7 ];
			dataHandler_.dataHeaderDJHard			= headerDJList[ 8 ];
		}
		// ヘッダ文字列の取得（選択したDJの楽曲リスト）
		string[]	headerCategory	= SingletonMonoBehaviour< DataLoaderScript >.instance.GetHeaders( dataHandler_.dataHeaderCategory );
		// Needs 14 columns: 0 to 3 hold the title, ID, composer and folder/file name; 4 to 12 hold
		// nine note files, patterns A, B and C for each of three difficulties; 13 is the price,
		// which DisplayMusicList_ parses as int.
		if( null != headerCategory && 14 <= headerCategory.Length )
		{
			dataHandler_.dataHeaderMusicSubject			= headerCategory[ 0 ];
			dataHandler_.dataHeaderMusicID				= headerCategory[ 1 ];
			dataHandler_.dataHeaderMusicComposer		= headerCategory[ 2 ];
			dataHandler_.dataHeaderMusicFile			= headerCategory[ 3 ];
			dataHandler_.dataHeaderMusicNoteEasyA		= headerCategory[ 4 ];
			dataHandler_.dataHeaderMusicNoteEasyB		= headerCategory[ 5 ];
			dataHandler_.dataHeaderMusicNoteEasyC		= headerCategory[ 6 ];
			dataHandler_.dataHeaderMusicNoteNormalA		= headerCategory[ 7 ];
			dataHandler_.dataHeaderMusicNoteNormalB		= headerCategory[ 8 ];
			dataHandler_.dataHeaderMusicNoteNormalC		= headerCategory[ 9 ];
			dataHandler_.dataHeaderMusicNoteHardA		= headerCategory[ 10 ];
			dataHandler_.dataHeaderMusicNoteHardB		= headerCategory[ 11 ];
			dataHandler_.dataHeaderMusicNoteHardC		= headerCategory[ 12 ];
			dataHandler_.dataHeaderMusicPrice			= headerCategory[ 13 ];
		}

		// ヘッダ文字列の取得（ショップ欄の構成メンバー）
		string[]	headerShopList			= SingletonMonoBehaviour< DataLoaderScript >.instance.GetHeaders( dataHandler_.dataHeaderShopListFileName );
		// Shop rows need three columns: the goods ID and the normal and pressed sprite names.
		if( null != headerShopList && 3 <= headerShopList.Length )
		{
			dataHandler_.dataHeaderShopGoodsID				= headerShopList[ 0 ];
			dataHandler_.dataHeaderShopSpriteNameNormal		= headerShopList[ 1 ];
			dataHandler_.dataHeaderShopSpriteNamePressed	= headerShopList[ 2 ];
		}

		// コールバックイベントの登録
        StoreEvents.OnMarketPurchase			+= OnEventShopPopupMarketPurchaseSucess;
        // These four subscriptions are removed one for one in DisableSceneElements. An added
        // handler with no matching removal would run once more per store event on the next visit.
        StoreEvents.OnMarketPurchaseCancelled	+= OnEventShopPopupMarketPurchaseFailed;
        StoreEvents.OnItemPurchased				+= OnEventShopPopupItemPurchased;
        StoreEvents.OnBillingNotSupported		+= OnEventBillingProcedureFailed;
		

		// UIの初期化
		SingletonMonoBehaviour< NUIHandlerScript >.instance.EnableUI( dataHandler_.type );

		// BGM再生
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudio( AppReference.eAudioID.bgm_lobby, true, AudioPlayerScript.volumeBGM, out dataHandler_.BGMInstanceID );
	}

    /// <summary>
    /// Mirrors EnableSceneElements. It detaches the same store handlers, stops the BGM through the
    /// instance ID that PlayAudio wrote into dataHandler_.BGMInstanceID, and disables the UI of the
    /// same type.
    /// </summary>
    public override void DisableSceneElements()
    {
		// コールバックイベントの登録解除
		StoreEvents.OnMarketPurchase			-= OnEventShopPopupMarketPurchaseSucess;
		StoreEvents.OnMarketPurchaseCancelled	-= OnEventShopPopupMarketPurchaseFailed;
        StoreEvents.OnItemPurchased				-= OnEventShopPopupItemPurchased;
		StoreEvents.OnBillingNotSupported		-= OnEventBillingProcedureFailed;

		// BGM停止
		SingletonMonoBehaviour< AudioPlayerScript >.instance.StopAudio( dataHandler_.BGMInstanceID );

		// UIの終了
		SingletonMonoBehaviour< NUIHandlerScript >.instance.DisableUI( dataHandler_.type );
	}
	
    /// <summary>
    /// Acts only on Android, where Unity reports the system back button as KeyCode.Escape.
    /// </summary>
    public override void QuitLogic()
    {
        if( Application.platform == RuntimePlatform.Android )
        {
			if( Input.GetKey(KeyCode.Escape) )
			{
				// float.Epsilon is the smallest positive float, so scaled time all but stops while
				// timeScale stays above zero. OnEventQuitNo puts it back to 1.
				Time.timeScale	= float.Epsilon;

				// アプリ終了時のダイアログを表示
				uiHandler_.DisplayCommonPopupYesNo( "Are you sure you want to quit the game ?", OnEventQuitYes, OnEventQuitNo, "Notice" );
			}
		}
	}

	/// <summary>
	/// Returns before any callback is wired if NUIHandlerScript has no MusicListUIHandlerScript
	/// component. In that case the scene shows no balances or lists and ignores its buttons.
	/// </summary>
	protected override void InitializeUIHandler_()
	{
		//===============================================================
		// UIHandlerを取得
		uiHandler_	= SingletonMonoBehaviour< NUIHandlerScript >.instance.GetUIComponent< MusicListUIHandlerScript >();
		if( null == uiHandler_ )
		{
			return;
		}

		//===============================================================
		// UIの初期化
		uiHandler_.SetRecord( StoreInventory.GetItemBalance( "record" ) );
		uiHandler_.SetCoin( StoreInventory.GetItemBalance( "coin" ) );

		// イベントハンドラを設定
		uiHandler_.callbackBackButton					= OnEventBackButton;
		uiHandler_.callbackTouchEventOnMusicList		= OnEventStartStage;
		uiHandler_.callbackEasyButton					= OnEventSelectDifficultyEasy;
		uiHandler_.callbackNormalButton					= OnEventSelectDifficultyNormal;
		uiHandler_.callbackHardButton					= OnEventSelectDifficultyHard;
		uiHandler_.callbackClosePopupButton				= OnEventSelectDifficultyClose;
		uiHandler_.callbackSelectedPatternRandom		= OnEventSelectDiffcultyPatternRandom;
		uiHandler_.callbackSelectedPatternA				= OnEventSelectDiffcultyPatternA;
		uiHandler_.callbackSelectedPatternB				= OnEventSelectDiffcultyPatternB;
		uiHandler_.callbackSelectedPatternC				= OnEventSelectDiffcultyPatternC;
		uiHandler_.callbackOpenUserInfo					= OnEventOpenUserInfo;
		uiHandler_.callbackCloseUserInfo				= OnEventCloseUserInfo;
		uiHandler_.callbackUserInfoEventGooglePlay		= OnEventUserInfoGooglePlay;
		uiHandler_.callbackUserInfoEventSNS				= OnEventUserInfoSNS;
		uiHandler_.callbackUserInfoEventHomepage		= OnEventUserInfoHomePage;
		uiHandler_.callbackOpenShopMenuButton			= OnEventOpenShopMenu;
		uiHandler_.callbackCloseShopMenuButton			= OnEventCloseShopMenu;
		uiHandler_.callbackShopMenuListItemSelected		= OnEventShopItem;
		uiHandler_.callbackShopMenuPopupButtonYes		= OnEventShopPopupYes;
		uiHandler_.callbackShopMenuPopupButtonNo		= OnEventShopPopupNo;
		uiHandler_.callbackGetRecord					= OnEventGetRecord;

		// The DJ icon comes from djIconSpriteName, which this file never assigns.
		uiHandler_.SetDJSymbol( dataHandler_.djIconSpriteName );


		// DisplayMusicList_ must fill the music entries before any list touch, because
		// OnEventStartStage resolves the touched index through GetMusicID and GetMusicFileName.
		DisplayMusicList_();
		DisplayShopUIValues_();

		// 初期パターンはランダム
		uiHandler_.OnEventPatternR();
	}

	// 楽曲リストの表示に必要なリスト生成
	private void DisplayMusicList_()
	{
		// Each loader row i becomes both a dataHandler_ music entry and UI list item i, so a
		// touched item index and the music index name the same track.
		DataLoaderScript	l_dataLoaderScript	= SingletonMonoBehaviour< DataLoaderScript >.instance;
		if( null == l_dataLoaderScript )
		{
			Log.OutputError( "MusicListSceneLogicScript :: InitializeUIHandler_ : Can not found DataLoaderScript Instance" );
			return;
		}
		
		// Clears the visible rows so that a repeated call rebuilds the list rather than appending
		// to it.
		uiHandler_.listItemHandler.RemoveAllItems();
		for( int i=0, l_loop=l_dataLoaderScript.GetValueCount( dataHandler_.dataHeaderCategory ); i<l_loop; ++i )
		{
			string	l_musicSubject			= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicSubject, i ).ToString();
			string	l_musicID				= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicID, i ).ToString();
			string	l_musicComposer			= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicComposer, i ).ToString();
			string	l_musicFileName			= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicFile, i ).ToString();
			string	l_musicNoteEasyA		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicNoteEasyA, i ).ToString();
			string	l_musicNoteEasyB		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicNoteEasyB, i ).ToString();
			string	l_musicNoteEasyC		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicNoteEasyC, i ).ToString();
			string	l_musicNoteNormalA		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicNoteNormalA, i ).ToString();
			string	l_musicNoteNormalB		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicNoteNormalB, i ).ToString();
			string	l_musicNoteNormalC		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicNoteNormalC, i ).ToString();
			string	l_musicNoteHardA		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicNoteHardA, i ).ToString();
			string	l_musicNoteHardB		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicNoteHardB, i ).ToString();
			string	l_musicNoteHardC		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicNoteHardC, i ).ToString();
			// int.Parse throws on a non-numeric cell, for example an empty string, which ends the
			// build partway. A cell of "300" gives 300.
			int		l_musicPrice			= int.Parse( l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicPrice, i ).ToString() );

			// 楽曲情報のFile Name整理
			dataHandler_.AddMusicInfo
			(
				l_musicFileName,
				l_musicID,
				l_musicNoteEasyA,
				l_musicNoteEasyB,
				l_musicNoteEasyC,
				l_musicNoteNormalA,
				l_musicNoteNormalB,
				l_musicNoteNormalC,
				l_musicNoteHardA,
				l_musicNoteHardB,
				l_musicNoteHardC,
				l_musicPrice
			);

			// A track counts as owned when the store balance of the item whose ID equals the music
			// ID is at least 1. A balance of 0 or less passes locked = true.
			uiHandler_.AddItem( new MusicListItemTable( l_musicSubject, l_musicComposer, dataHandler_.listFrameSpriteName, l_musicPrice, (StoreInventory.GetItemBalance(l_musicID) <= 0) ) );
		}

		// Shows the list only after every row has been added.
		uiHandler_.DisplayList();
	}

	// 楽曲リストのリロード
	private void ReflashMusicList_()
	{
		// Rebuilds nothing: it only re-reads each music ID's balance and flips the lock flag on UI
		// row i. This relies on the rows still being in the loader order that DisplayMusicList_
		// produced.
		DataLoaderScript	l_dataLoaderScript	= SingletonMonoBehaviour< DataLoaderScript >.instance;
		if( null == l_dataLoaderScript )
		{
			Log.OutputError( "MusicListSceneLogicScript :: InitializeUIHandler_ : Can not found DataLoaderScript Instance" );
			return;
		}
		
		for( int i=0, l_loop=l_dataLoaderScript.GetValueCount( dataHandler_.dataHeaderCategory ); i<l_loop; ++i )
		{

			string	l_musicID				= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderCategory, dataHandler_.dataHeaderMusicID, i ).ToString();

			uiHandler_.listItemHandler.SetItemLockedState( (uint)i, (StoreInventory.GetItemBalance(l_musicID) <= 0) );
		}
	}

	/// <summary>
	/// Rebuilds the shop menu from the shop list rows and records index-to-goods mapping in
	/// dicShopListInfo_.
	/// </summary>
	private void DisplayShopUIValues_()
	{
		DataLoaderScript	l_dataLoaderScript	= SingletonMonoBehaviour< DataLoaderScript >.instance;
		if( null == l_dataLoaderScript )
		{
			Log.OutputError( "MusicListSceneLogicScript :: InitializeUIHandler_ : Can not found DataLoaderScript Instance" );
			return;
		}

		// リストのリセット
		uiHandler_.shopMenuScript.ResetItem();
		// Cleared together with ResetItem so that new AddItem indices do not collide with old
		// keys, since Dictionary.Add throws on a duplicate key.
		dicShopListInfo_.Clear();

		// ショップ欄の楽曲リスト生成
		bool	l_detectedError	= false;
		for( int i=0, l_loop=l_dataLoaderScript.GetValueCount( dataHandler_.dataHeaderShopListFileName ); i<l_loop; ++i )
		{
			// アイテムの情報のロード
			string	l_goodsID				= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderShopListFileName, dataHandler_.dataHeaderShopGoodsID, i ).ToString();
			string	l_spriteNameNormal		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderShopListFileName, dataHandler_.dataHeaderShopSpriteNameNormal, i ).ToString();
			string	l_spriteNamePressed		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderShopListFileName, dataHandler_.dataHeaderShopSpriteNamePressed, i ).ToString();

			// ゲームの情報の取得と、リストの生成確認
			try
			{
				// An exception from the catalog lookup or the balance query falls to the catch
				// below and ends the whole loop.
				VirtualItem	l_virtualItem	= StoreInfo.GetItemByItemId( l_goodsID );
				// Currency packs and currencies are always listed, whatever the player already
				// holds.
				if
				(
					l_virtualItem is VirtualCurrencyPack
				||	l_virtualItem is VirtualCurrency
				)
				{
					int		l_index		= uiHandler_.shopMenuScript.AddItem( new ShopUIListItemTable( l_spriteNameNormal, l_spriteNamePressed ) );

					dicShopListInfo_.Add( l_index, l_goodsID );
				}
				else
				{
					int		l_count		= StoreInventory.GetItemBalance( l_goodsID );
					// A LifetimeVG with a positive balance is left out. For example, once such a
					// good has balance 1, the next rebuild drops its row and the indices after it
					// shift down by one.
					if(
						l_virtualItem is LifetimeVG
					&&	0 < l_count
					)
					{
						continue;
					}

					int		l_index		= uiHandler_.shopMenuScript.AddItem( new ShopUIListItemTable( l_spriteNameNormal, l_spriteNamePressed ) );

					dicShopListInfo_.Add( l_index, l_goodsID );
				}
			}
			catch( Exception )
			{
				// Rows added before the failure stay in the menu and the dictionary, but
				// DisplayList is not called for this rebuild.
				l_detectedError	= true;
				break;
			}
		}

		if( !l_detectedError )
		{
			uiHandler_.shopMenuScript.DisplayList();
		}
	}
	
	/// <summary>
	/// Plays the tap sound and returns to the DJ list scene.
	/// </summary>
	private void OnEventBackButton()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_touch_blank_01 );

		// DJListSceneに移動
		SingletonMonoBehaviour< SceneLoaderScript >.instance.StartLoad( AppReference.eSceneType.DJList, AbstractSceneLogicScript< MusicListSceneLogicScript >.instance );
	}

	/// <summary>
	/// _index is the touched list row. It doubles as the music index because DisplayMusicList_ adds
	/// rows and music entries in the same order.
	/// </summary>
	private void OnEventStartStage( int _index )
	{
		// UIハンドラが検出されてない場合は動作不可
		if( null == uiHandler_ )
		{
			return;
		}

		// 選択状態の確定
		dataHandler_.selectedIndex	= _index;
		// An incoming int.MinValue is treated as no selection and stops here.
		if( dataHandler_.selectedIndex == int.MinValue )
		{
			return;
		}

		// 楽曲未購入
		if( StoreInventory.GetItemBalance( dataHandler_.GetMusicID(dataHandler_.selectedIndex) ) <= 0 )
		{
			// Unowned: the ID is kept for OnEventPurchaseMusicPopupYes, and the popup shows the
			// Soomla catalog Name and Description of that item.
			cashedGoodsID_				= dataHandler_.GetMusicID(dataHandler_.selectedIndex);

			VirtualItem		l_virtualItem	= StoreInfo.GetItemByItemId( cashedGoodsID_ );

			uiHandler_.DisplayPurchaseMusicPopup( l_virtualItem.Name, l_virtualItem.Description, OnEventPurchaseMusicPopupYes, OnEventPurchaseMusicPopupNo );
		}
		// 楽曲購入済み
		else
		{
			DataLoaderScript	l_dataLoaderScript	= SingletonMonoBehaviour< DataLoaderScript >.instance;
			if( null == l_dataLoaderScript )
			{
				Log.OutputError( "DJListSceneLogicScript :: InitializeUIHandler_ : Can not found DataLoaderScript Instance" );
				return;
			}
			
			// Scans the DJ list rows for the one whose ID equals selectedDJ and copies its three
			// price cells onto the labels. If no row matches, the labels keep their previous text.
			for( int i=0, l_loop=l_dataLoaderScript.GetValueCount( dataHandler_.dataHeaderDJListFileName ); i<l_loop; ++i )
			{
				string	l_id		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJID, i ).ToString();
				
				if( dataHandler_.selectedDJ.Equals( l_id ) )
				{
					uiHandler_.easyPriceLabel.text		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJEasy, i ).ToString();
            		uiHandler_.normalPriceLabel.text	= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJNormal, i ).ToString();
            		uiHandler_.hardPriceLabel.text		= l_dataLoaderScript.GetValue( dataHandler_.dataHeaderDJListFileName, dataHandler_.dataHeaderDJHard, i ).ToString();
					break;				
				}
			}

			// Opens the difficulty popup, whose buttons lead to the Easy, Normal and Hard handlers
			// below.
			uiHandler_.EnableSelectDifficultyPopup( true );
		}

		// サウンド再生
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
	}

	/// <summary>
	/// Reached only from the Easy, Normal and Hard handlers after the play price has been paid. It
	/// returns early on the sentinel index, an empty music file name or an empty note file.
	/// </summary>
	private void OnEventSelectDifficulty( AppReference.eMusicDiffculty _difficulty )
	{
		int	l_index	= dataHandler_.selectedIndex;
		if( l_index == int.MinValue )
		{
			return;
		}

		// サウンドファイルの設定
		string	l_fileName	= dataHandler_.GetMusicFileName( l_index );
		if( string.Empty.Equals( l_fileName ) )
		{
			return;
		}
		
		// 楽曲シーケンス確定
		Singleton< ResultSceneDataHandler >.instance.selectedIndex	= l_index;

		// ランダム設定の確認
		if(
			0 > dataHandler_.selectedPattern
		||	 dataHandler_.selectedPattern > 2
		)
		{
			// Any pattern outside 0 to 2, such as the -1 set by the Random button, is replaced by
			// a draw reduced mod 3. For example, a draw of 14 gives 14 % 3 = 2, pattern C. The
			// result is stored back into selectedPattern.
			dataHandler_.selectedPattern	= AppReference.GetRandomNumber( 0, 29999 )%3;

			Singleton< ResultSceneDataHandler >.instance.isRandomPattern	= true;
		}
		else
		{
			Singleton< ResultSceneDataHandler >.instance.isRandomPattern	= false;
		}

		// パターンの確定
		Singleton< ResultSceneDataHandler >.instance.selectedPattern		= dataHandler_.selectedPattern;
		// The same pattern goes to both the result and stage handlers, so the stage plays the
		// chart that the result screen reports.
		Singleton< StageSceneDataHandler >.instance.selectedPatternValue	= dataHandler_.selectedPattern;

		// 難易度の設定
		Singleton< ResultSceneDataHandler >.instance.selectedDifficulty	= _difficulty;

		// ノートデータファイルの設定
		string	l_noteDataFile	= string.Empty;
		// Difficulty picks both the note getter for the chosen pattern and the confirm sound. Any
		// other enum value leaves l_noteDataFile empty, which returns below.
		switch( _difficulty )
		{
		case AppReference.eMusicDiffculty.easy:
			l_noteDataFile	= dataHandler_.GetNoteEasy( l_index, dataHandler_.selectedPattern);
			SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_cash_buy_02 );
			break;

		case AppReference.eMusicDiffculty.normal:
			l_noteDataFile	= dataHandler_.GetNoteNormal( l_index, dataHandler_.selectedPattern);
			SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_cash_buy_03 );
			break;

		case AppReference.eMusicDiffculty.hard:
			l_noteDataFile	= dataHandler_.GetNoteHard( l_index, dataHandler_.selectedPattern);
			SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_cash_buy_04 );
			break;
		}
		if( string.Empty.Equals( l_noteDataFile ) )
		{
			return;
		}

		// サウンドファイルのパスの設定
		AppReference.ResetStringBuilder();
		// Audio path is head + name + slash + name. With head "Music/", slash "/" and file
		// "track01", it becomes "Music/track01/track01".
		AppReference.stringBuilder.Append( dataHandler_.musicPathHead );
		AppReference.stringBuilder.Append( l_fileName );
		AppReference.stringBuilder.Append( dataHandler_.musicPathSlash );
		AppReference.stringBuilder.Append( l_fileName );
		Singleton< StageSceneDataHandler >.instance.audioFilePath	= AppReference.stringBuilder.ToString();

		// ノートデータファイルのパスの設定
		AppReference.ResetStringBuilder();
		// Note path uses the same folder as the audio but ends in the note file, for example
		// "Music/track01/" followed by the hard pattern A file.
		AppReference.stringBuilder.Append( dataHandler_.musicPathHead );
		AppReference.stringBuilder.Append( l_fileName );
		AppReference.stringBuilder.Append( dataHandler_.musicPathSlash );
		AppReference.stringBuilder.Append( l_noteDataFile );
		Singleton< StageSceneDataHandler >.instance.noteDataFilePath	= AppReference.stringBuilder.ToString();

		// 難易度選択ポップアップを閉じる
		uiHandler_.EnableSelectDifficultyPopup( false );

		// サウンド再生
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_ui_003 );
		// Loads the stage scene last, after every Stage and Result handler field above has been
		// written.
		SingletonMonoBehaviour< SceneLoaderScript >.instance.StartLoad( AppReference.eSceneType.Stage, AbstractSceneLogicScript<  MusicListSceneLogicScript >.instance );
	}

	private void OnEventSelectDiffcultyPatternRandom()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );

		// -1 falls outside 0 to 2, which OnEventSelectDifficulty turns into a random pattern. A, B
		// and C below store 0, 1 and 2.
		dataHandler_.selectedPattern	= -1;
	}

	private void OnEventSelectDiffcultyPatternA()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );

		dataHandler_.selectedPattern	= 0;
	}

	private void OnEventSelectDiffcultyPatternB()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );

		dataHandler_.selectedPattern	= 1;
	}

	private void OnEventSelectDiffcultyPatternC()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );

		dataHandler_.selectedPattern	= 2;
	}

	/// <summary>
	/// Pays for an easy play. BuyItem charges the price of the item named by the price code and
	/// grants one unit; TakeItem then removes that unit, so the price is spent without leaving a
	/// ticket in inventory.
	/// </summary>
	private void OnEventSelectDifficultyEasy()
	{
		// 購入チェック(Easy)
		if( StoreInventory.CanAfford( dataHandler_.priceCodeEasy ) )
		{
			// アイテムの消費
			StoreInventory.BuyItem( dataHandler_.priceCodeEasy );
			StoreInventory.TakeItem( dataHandler_.priceCodeEasy, 1 );

			// プレイ情報の設定
			Singleton< ResultSceneDataHandler >.instance.priceCode	= dataHandler_.priceCodeEasy;
			Singleton< StageSceneDataHandler >.instance.musicDiffculty	= AppReference.eMusicDiffculty.easy;
			// priceCode and musicDiffculty are set before the shared handler runs, so both are
			// already in place when the stage loads.
			OnEventSelectDifficulty( AppReference.eMusicDiffculty.easy );
		}
		else
		{
			// 記録媒体が足りないのでUIから購入選択を促す
			uiHandler_.DisplayCommonPopupYesNo( "Don't have enough coins.\r\nDo you want to purchase more?", OnEventCommonPopupPurchaseRecordYes, OnEventCommonPopupPurchaseRecordNo, "Notice" );
		}
	}

	/// <summary>
	/// Same flow as Easy, using the normal price code and difficulty.
	/// </summary>
	private void OnEventSelectDifficultyNormal()
	{
		// 購入チェック(Normal)
		if( StoreInventory.CanAfford( dataHandler_.priceCodeNormal ) )
		{
			// アイテムの消費
			StoreInventory.BuyItem( dataHandler_.priceCodeNormal );
			StoreInventory.TakeItem( dataHandler_.priceCodeNormal, 1 );

			// プレイ情報の設定
			Singleton< ResultSceneDataHandler >.instance.priceCode	= dataHandler_.priceCodeNormal;
			Singleton< StageSceneDataHandler >.instance.musicDiffculty	= AppReference.eMusicDiffculty.normal;
			OnEventSelectDifficulty( AppReference.eMusicDiffculty.normal );
		}
		else
		{
			// 記録媒体が足りないのでUIから購入選択を促す
			uiHandler_.DisplayCommonPopupYesNo( "Don't have enough coins.\r\nDo you want to purchase more?", OnEventCommonPopupPurchaseRecordYes, OnEventCommonPopupPurchaseRecordNo, "Notice" );
		}
	}

	/// <summary>
	/// Same flow as Easy, using the hard price code and difficulty.
	/// </summary>
	private void OnEventSelectDifficultyHard()
	{
		// 購入チェック(Hard)
		if( StoreInventory.CanAfford( dataHandler_.priceCodeHard ) )
		{
			// アイテムの消費
			StoreInventory.BuyItem( dataHandler_.priceCodeHard );
			StoreInventory.TakeItem( dataHandler_.priceCodeHard, 1 );

			// プレイ情報の設定
			Singleton< ResultSceneDataHandler >.instance.priceCode	= dataHandler_.priceCodeHard;
			Singleton< StageSceneDataHandler >.instance.musicDiffculty	= AppReference.eMusicDiffculty.hard;
			OnEventSelectDifficulty( AppReference.eMusicDiffculty.hard );
		}
		else
		{
			// 記録媒体が足りないのでUIから購入選択を促す
			uiHandler_.DisplayCommonPopupYesNo( "Don't have enough coins.\r\nDo you want to purchase more?", OnEventCommonPopupPurchaseRecordYes, OnEventCommonPopupPurchaseRecordNo, "Notice" );
		}
	}

	/// <summary>
	/// Closes the difficulty popup without spending anything.
	/// </summary>
	private void OnEventSelectDifficultyClose()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_touch_blank_01 );

		// UIを閉じる
		uiHandler_.EnableSelectDifficultyPopup( false );
	}

	/// <summary>
	/// Fills the user info panel: the high score is stored under an EncryptedPlayerPrefs key and
	/// shows 0 when the key is absent, next to the coin and record balances cast to uint.
	/// </summary>
	private void OnEventOpenUserInfo()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_touch_blank_02 );

		// The key must match the one the score is saved under elsewhere, or the panel always shows
		// 0.
		if( !EncryptedPlayerPrefs.HasKey( "736IV4NE" ) )
		{
			uiHandler_.SetUserInfoHighestScore( 0 );
		}
		else
		{
			uiHandler_.SetUserInfoHighestScore( (uint)EncryptedPlayerPrefs.GetInt( "736IV4NE" ) );
		}

		uiHandler_.SetUserInfoCoin( (uint)StoreInventory.GetItemBalance( "coin" ) );
		uiHandler_.SetUserInfoRecord( (uint)StoreInventory.GetItemBalance( "record" ) );
	}

	private void OnEventCloseUserInfo()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_touch_blank_02 );
	}

	/// <summary>
	/// Only plays a sound.
	/// </summary>
	private void OnEventUserInfoGooglePlay()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_ui_003 );
	}

	/// <summary>
	/// Only plays a sound.
	/// </summary>
	private void OnEventUserInfoSNS()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_ui_003 );
	}

	/// <summary>
	/// Hands the fixed address to Application.OpenURL, which opens it in the system handler outside
	/// the app.
	/// </summary>
	private void OnEventUserInfoHomePage()
	{
		Application.OpenURL( "http://www.game-homepage.example/full-moon-party" );

		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_ui_003 );
	}

	private void OnEventOpenShopMenu()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_ui_001 );

		uiHandler_.DisplayShopMenu();
	}

	private void OnEventCloseShopMenu()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_touch_blank_01 );

		uiHandler_.HideShopMenu();
	}

	/// <summary>
	/// An index with no dictionary entry shows no popup and leaves cashedGoodsID_ unchanged, but
	/// the sound still plays.
	/// </summary>
	private void OnEventShopItem( int _index )
	{
		string l_itemID;
		if( dicShopListInfo_.TryGetValue( _index, out l_itemID ) )
		{
			VirtualItem	l_virtualItem	= StoreInfo.GetItemByItemId( l_itemID );
			uiHandler_.DisplayShopMenuPopup( l_virtualItem.Name, l_virtualItem.Description );
			cashedGoodsID_			= l_itemID;
		}

		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
	}

	/// <summary>
	/// Starts the purchase of the remembered goods. Success or failure arrives later through the
	/// subscribed StoreEvents handlers, which refresh the lists and close the popups.
	/// </summary>
	private void OnEventShopPopupYes()
	{
		if( StoreInventory.CanAfford( cashedGoodsID_ ) )
		{
			StoreInventory.BuyItem( cashedGoodsID_ );
		}
		else
		{
			uiHandler_.DisplayCommonPopupOk( "Don't have enough balance.", OnEventCommonPopupPurchaseOk, "Notice" );
		}

		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
	}

	private void OnEventShopPopupNo()
	{
		uiHandler_.HideShopMenuPopup();
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
	}

	/// <summary>
	/// Hides the track purchase popup before buying. If the balance is short, it offers to open the
	/// shop through the common Yes/No popup.
	/// </summary>
	private void OnEventPurchaseMusicPopupYes()
	{
		uiHandler_.HidePurchaseMusicPopup();

		if( StoreInventory.CanAfford( cashedGoodsID_ ) )
		{
			StoreInventory.BuyItem( cashedGoodsID_ );
		}
		else
		{
			uiHandler_.DisplayCommonPopupYesNo( "Don't have enough records.\r\nDo you want to purchase more?", OnEventCommonPopupPurchaseRecordYes, OnEventCommonPopupPurchaseRecordNo, "Notice" );
		}

		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
	}

	private void OnEventPurchaseMusicPopupNo()
	{
		uiHandler_.HidePurchaseMusicPopup();

		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
	}

	// 購入成功(市場からの購入)
	private void OnEventShopPopupMarketPurchaseSucess( PurchasableVirtualItem pvi, string payload, Dictionary< string, string > extra )
	{
		// サウンド再生
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_popup_new_03 );

		// パッケージの場合
		if( null != pvi )
		{
			// The package bonus applies only when the package balance is exactly 1, that is on the
			// first purchase: it grants 2000 record and, if none is held, one no_advertisement. A
			// second purchase makes the balance 2, so no bonus is given.
			switch( pvi.ItemId )
			{
			case "package":
				if( 1 == StoreInventory.GetItemBalance( "package" ) )
				{
					StoreInventory.GiveItem( "record", 2000 );

					if( StoreInventory.GetItemBalance( "no_advertisement" ) <= 0 )
					{
						StoreInventory.GiveItem( "no_advertisement", 1 );
					}
				}
				break;
			}
		}

		// UIReset
		ReflashMusicList_();
		// After a purchase, lock states, shop rows (owned LifetimeVG rows drop out) and both
		// balance labels are refreshed.
		DisplayShopUIValues_();
		uiHandler_.SetRecord( StoreInventory.GetItemBalance( "record" ) );
		uiHandler_.SetCoin( StoreInventory.GetItemBalance( "coin" ) );

		// Popup閉じる
		uiHandler_.HideShopMenuPopup();
		// Both popups are hidden because a market purchase can start from either the shop popup or
		// the track purchase popup.
		uiHandler_.HidePurchaseMusicPopup();

		uiHandler_.DisplayCommonPopupOk( "Purchase Success.\r\nThank You!", OnEventCommonPopupPurchaseOk, "Notice" );
	}

	// 購入失敗
	private void OnEventShopPopupMarketPurchaseFailed( PurchasableVirtualItem pvi )
	{
		// Cancelled market purchase: plays a sound, closes both purchase popups and reports the
		// failure.
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_popup_new_01 );

		uiHandler_.HideShopMenuPopup();
		uiHandler_.HidePurchaseMusicPopup();

		uiHandler_.DisplayCommonPopupOk( "Purchase Failed.", OnEventCommonPopupPurchaseOk, "Notice" );
	}

	// 決済プロセス自体が失敗
	private void OnEventBillingProcedureFailed()
	{
		// Raised when the store cannot bill at all. It shows a message only and leaves every popup
		// that is already open in place.
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_popup_new_01 );

		// メッセージだす
		uiHandler_.DisplayCommonPopupOk( "Please check your payment information or network connection.", OnEventCommonPopupBillingFailedOk, "Notice" );
	}

	/// <summary>
	/// Closes the billing failure message.
	/// </summary>
	private void OnEventCommonPopupBillingFailedOk()
	{
		// ポップアップを閉じる
		uiHandler_.HideCommonPopup();
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
	}


	// 購入終了(Coinリストからの購入)
	private void OnEventShopPopupItemPurchased( PurchasableVirtualItem pvi, string payload )
	{
		// Runs for completed purchases that StoreEvents reports through OnItemPurchased, including
		// ones paid in virtual currency. It refreshes the same UI as the market handler, but
		// without the package bonus.
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_popup_new_03 );

		// UIReset
		ReflashMusicList_();
		DisplayShopUIValues_();
		uiHandler_.SetRecord( StoreInventory.GetItemBalance( "record" ) );
		uiHandler_.SetCoin( StoreInventory.GetItemBalance( "coin" ) );

		// Popup閉じる
		uiHandler_.HideShopMenuPopup();

		// 購入成功を表示
		uiHandler_.DisplayCommonPopupOk( "Purchase Success.\r\nThank You!", OnEventCommonPopupPurchaseOk, "Notice" );
	}

   /// <summary>
   /// Shared Yes handler for "not enough coins/records": it closes the message and the track
   /// purchase popup, then opens the shop menu.
   /// </summary>
   private void OnEventCommonPopupPurchaseRecordYes()
    {
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
		
		// ポップアップを閉じる
		uiHandler_.HideCommonPopup();
		uiHandler_.HidePurchaseMusicPopup();
        
        // 記録媒体の購入リストを出す
		uiHandler_.DisplayShopMenu();
    }

    /// <summary>
    /// Closes the message and the track purchase popup, with no purchase.
    /// </summary>
    private void OnEventCommonPopupPurchaseRecordNo()
    {
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
		
		// ポップアップを閉じる
		uiHandler_.HideCommonPopup();
        uiHandler_.HidePurchaseMusicPopup();
		
	}

	/// <summary>
	/// Closes a common OK popup after refreshing the record label.
	/// </summary>
	private void OnEventCommonPopupPurchaseOk()
	{
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
		
		// UIの更新
	    uiHandler_.SetRecord( StoreInventory.GetItemBalance( "record" ) );

		// ポップアップを閉じる
		uiHandler_.HideCommonPopup();
	}



	/// <summary>
	/// Offers a rewarded ad; the actual grant happens in OnEventCommonPopupGetRecordYes.
	/// </summary>
	private void OnEventGetRecord()
    {
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_popup_new_01 );

		// 広告視聴のポップアップを表示
        uiHandler_.DisplayCommonPopupYesNo( "If you watch these Ads, you can get 10 records.\r\nDo you want to watch Ads?", OnEventCommonPopupGetRecordYes, OnEventCommonPopupGetRecordNo, "Notice" );

    }

    /// <summary>
    /// Shows an ad only when Unity Ads reports one ready; otherwise it shows a connection message.
    /// </summary>
    private void OnEventCommonPopupGetRecordYes()
    {
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );

        // 広告再生の確認
        if ( UnityEngine.Advertisements.Advertisement.isReady() )
        {
            // 再生完了時のコールバック登録
            UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
            // The reward is granted only for ShowResult.Finished. A skipped or failed ad grants
            // nothing and shows no popup.
            options.resultCallback = (result) =>
            {
                if ( result == UnityEngine.Advertisements.ShowResult.Finished )
                {
                    // Record加算
                    StoreInventory.GiveItem( "record", 10 );

                    // ポップアップで終了を伝える
                    uiHandler_.DisplayCommonPopupOk( "Thank you!\r\nYou got 10 records!", OnEventCommonPopupPurchaseOk, "Notice" );
                }
            };

            // The zone name must match a rewarded placement configured for Unity Ads.
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", options);
        }
        else
        {
            // ポップアップを表示
            uiHandler_.DisplayCommonPopupOk( "Please connect to wireless network.", OnEventCommonPopupADFailed, "Notice" );
        }
    }

    /// <summary>
    /// Closes the ad offer popup.
    /// </summary>
    private void OnEventCommonPopupGetRecordNo()
    {
		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );

 		// ポップアップを閉じる
        uiHandler_.HideCommonPopup();
    }

	/// <summary>
	/// Closes the ad failure message.
	/// </summary>
	private void OnEventCommonPopupADFailed()
	{
        // ポップアップを閉じる
        uiHandler_.HideCommonPopup();

		SingletonMonoBehaviour< AudioPlayerScript >.instance.PlayAudioOneShot( AppReference.eAudioID.eg_choice );
	}



	// アプリ終了
	private void OnEventQuitYes()
	{
		// 破棄
		uiHandler_.HideCommonPopup();

		// Application.Quit has no effect inside the Unity editor.
		Application.Quit();
	}
	/// <summary>
	/// Undoes QuitLogic by closing the popup and putting timeScale back to 1.
	/// </summary>
	private void OnEventQuitNo()
	{
		// 破棄
		uiHandler_.HideCommonPopup();

		// TimeScaleを戻す
		Time.timeScale	= 1;
	}
}
