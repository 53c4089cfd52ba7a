/*
 * Builds each level's objects in code and registers one builder per scene name with Engine, so
 * loading a level by name runs its builder. Builders chain small helpers that create a named node,
 * add a component and fill the serialized fields of the game's scripts with references to the
 * children they just made. Popups, menus, markers and whole UI sets are switched off at build
 * time, and the game turns on what it needs. The shop row prefab is made once under the UI's
 * inactive holder and handed to three scene sets, and object names here are the paths that
 * GameHost.Find and GameHost.Screen use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The scene builders: each level's objects as its Unity scene would hold them, made in code. Art
/// is a blank placeholder (sprites are names, clips and effects are blank with a length). Prefabs
/// sit under an inactive holder, so only their clones run.
/// </summary>
internal static class Levels
{
	/// <summary>
	/// GameHost.Launch calls this after Engine.Reset and before loading the Logo level, so every
	/// launch registers all seven builders again.
	/// </summary>
	internal static void Register()
	{
		Engine.RegisterLevel( AppReference.GetSceneString( AppReference.eSceneType.Logo ), BuildLogo_ );
		// Loading, Intro, DJList, MusicList and Result hold only their logic object; their buttons
		// and labels are the UI sets that BuildUI_ made in the Logo level.
		Engine.RegisterLevel( AppReference.GetSceneString( AppReference.eSceneType.Loading ), () => Add<LoadingSceneLogicScript>( "LoadingSceneLogic", null ) );
		Engine.RegisterLevel( AppReference.GetSceneString( AppReference.eSceneType.Intro ), () => Add<IntroSceneLogicScript>( "IntroSceneLogic", null ) );
		Engine.RegisterLevel( AppReference.GetSceneString( AppReference.eSceneType.DJList ), () => Add<DJListSceneLogicScript>( "DJListSceneLogic", null ) );
		Engine.RegisterLevel( AppReference.GetSceneString( AppReference.eSceneType.MusicList ), () => Add<MusicListSceneLogicScript>( "MusicListSceneLogic", null ) );
		// Only the Stage builder makes a Camera. GameHost.Touch and Screen use the first Camera
		// found, so on other levels Touch reports nothing under the finger and Screen prints no
		// touch points.
		Engine.RegisterLevel( AppReference.GetSceneString( AppReference.eSceneType.Stage ), BuildStage_ );
		Engine.RegisterLevel( AppReference.GetSceneString( AppReference.eSceneType.Result ), () => Add<ResultSceneLogicScript>( "ResultSceneLogic", null ) );
	}

	//------------------------------------------------
	//	Building blocks.
	//------------------------------------------------

	private static GameObject Node_( string _name, Transform _parent )
	{
		// With a null parent the object stays at the root, where GameHost.Children_(null) finds it
		// as the first segment of a path.
		GameObject go = new GameObject( _name );
		if( null != _parent ) go.transform.parent = _parent;
		return go;
	}

	/// <summary>
	/// Returns the component rather than the object, so callers reach the object through gameObject
	/// or transform and can assign the result straight into a typed field.
	/// </summary>
	private static T Add<T>( string _name, Transform _parent ) where T : Component
	{
		return Node_( _name, _parent ).AddComponent<T>();
	}

	private static UILabel Label_( string _name, Transform _parent, string _text )
	{
		UILabel label = Add<UILabel>( _name, _parent );
		label.text = _text;
		return label;
	}

	private static UISprite Sprite_( string _name, Transform _parent, string _spriteName )
	{
		UISprite sprite = Add<UISprite>( _name, _parent );
		sprite.spriteName = _spriteName;
		return sprite;
	}

	private static GameObject Marker_( string _name, Transform _parent )
	{
		// The marker starts hidden; builders that want one option preselected switch it on
		// afterwards, as MusicListSet_ does for PatternRandomSelected.
		GameObject marker = Sprite_( _name, _parent, "check" ).gameObject;
		marker.SetActive( false );
		return marker;
	}

	/// <summary>
	/// A button: its caption, and a click that calls the method on the target.
	/// </summary>
	private static UIButton Button_( string _name, Transform _parent, MonoBehaviour _target, string _method )
	{
		UIButton button = Add<UIButton>( _name, _parent );
		// The caption is the button's own name, so GameHost.Screen prints a line such as
		// UI/Intro/Start "Start" [button -> OnEventStartGameButton] for it.
		button.gameObject.AddComponent<UILabel>().text = _name;
		// GameHost.Screen reads onClick[0].methodName, so the first delegate added here is the one
		// it shows.
		button.onClick.Add( new EventDelegate( _target, _method ) );
		return button;
	}

	private static AnimationClip Clip_( float _length, params object[] _events )
	{
		AnimationClip clip = new AnimationClip();
		clip.length = _length;
		// Arguments are read in pairs of time and function name; the i + 1 bound drops an odd
		// trailing item. Clip_(0.3f, 0.3f, "OnEventOut") gives one event at 0.3 s that calls
		// OnEventOut, and Clip_(1.5f) has none.
		for( int i = 0; i + 1 < _events.Length; i += 2 )
		{
			AnimationEvent each = new AnimationEvent();
			// Convert.ToSingle accepts any boxed number, so times may be written as 1 or 1.0f.
			each.time = Convert.ToSingle( _events[i] );
			each.functionName = (string)_events[ i + 1 ];
			clip.AddEvent( each );
		}
		return clip;
	}

	private static ParticleSystem Particle_( string _name, Transform _parent, float _duration, bool _loop )
	{
		ParticleSystem particle = Add<ParticleSystem>( _name, _parent );
		// Duration and loop are the only settings given; everything else keeps the ParticleSystem
		// defaults.
		particle.duration = _duration;
		particle.loop = _loop;
		return particle;
	}

	/// <summary>
	/// A game direction's particle part that starts after its delay and plays for that many
	/// seconds (the direction sets the playback speed to duration times durationRatio).
	/// </summary>
	private static GameDirectionParticleSystem Direction_( string _name, Transform _parent, float _delayTime, float _seconds )
	{
		GameDirectionParticleSystem direction = new GameDirectionParticleSystem();
		direction.delayTime = _delayTime;
		// The target is built with a 1 s duration, so the speed comes to 1 / _seconds and a 1 s
		// effect then lasts _seconds: Direction_(name, parent, 0.5f, 4.0f) plays at 0.25 speed for
		// 4 s, starting 0.5 s in.
		direction.durationRatio = 1.0f / _seconds;
		direction.targetParticleSystem = Particle_( _name, _parent, 1.0f, false );
		// The part is inactive at build, so Screen's walk, which only descends into children whose
		// activeSelf is true, does not list it until something activates it.
		direction.targetParticleSystem.gameObject.SetActive( false );
		return direction;
	}

	private static Transform PrefabHolder_( Transform _parent )
	{
		GameObject holder = Node_( "Prefabs", _parent );
		// Children of this holder are inactive in the hierarchy too, so Find skips them and Screen
		// never walks into them.
		holder.SetActive( false );
		return holder.transform;
	}

	//------------------------------------------------
	//	Logo: the first level, and what lives through the whole game.
	//------------------------------------------------

	private static void BuildLogo_()
	{
		// The loaders, the audio player and the UI all exist before LogoSceneLogic is added.
		Add<SceneLoaderScript>( "SceneLoader", null );
		BuildDataLoader_();
		BuildAudioPlayer_();
		Add<StoreLoaderScript>( "StoreLoader", null );
		BuildUI_();
		Add<LogoSceneLogicScript>( "LogoSceneLogic", null );

		GameDirectionHandlerScript direction = Add<GameDirectionHandlerScript>( "LogoDirection", null );
		// Timeline with these numbers: the logo clip starts at 0.2 s and runs 1.5 s to 1.7 s, the
		// jingle starts at 0.3 s and runs 1 s to 1.3 s, and the sparkle starts at 0.5 s and runs 1
		// s to 1.5 s, all within the 2.5 s play time.
		direction.playOnAwake = true;
		direction.entirePlayTime = 2.5f;
		GameDirectionAnimation logoIn = new GameDirectionAnimation();
		logoIn.delayTime = 0.2f;
		logoIn.targetAnimation = Add<Animation>( "LogoAnimation", direction.transform );
		logoIn.targetAnimation.AddClip( Clip_( 1.5f ), "LogoIn" );
		GameDirectionAudioSource jingle = new GameDirectionAudioSource();
		jingle.delayTime = 0.3f;
		jingle.targetAudioSource = Add<AudioSource>( "LogoSound", direction.transform );
		// The jingle must not start by itself at build time; it waits for its 0.3 s delay in the
		// direction.
		jingle.targetAudioSource.playOnAwake = false;
		// 1000 samples, one channel, 1000 Hz, not streamed: a 1 s clip named logo_jingle, which is
		// the name GameHost.Screen prints while it plays.
		jingle.targetAudioSource.clip = AudioClip.Create( "logo_jingle", 1000, 1, 1000, false );
		direction.arrayAnimationTable = new GameDirectionAnimation[] { logoIn };
		direction.arrayParticleSystemTable = new GameDirectionParticleSystem[] { Direction_( "LogoSparkle", direction.transform, 0.5f, 1.0f ) };
		direction.arrayAudioSourceTable = new GameDirectionAudioSource[] { jingle };
	}

	/// <summary>
	/// One table per CSV file in the resource folder, named after the file.
	/// </summary>
	private static void BuildDataLoader_()
	{
		List<DataTable> tables = new List<DataTable>();
		// With no resource folder the loader gets an empty table array rather than null.
		if( Directory.Exists( Resources.rootPath ) )
		{
			string[] files = Directory.GetFiles( Resources.rootPath, "*.csv" );
			// Directory.GetFiles does not promise any order, so an ordinal sort keeps the table
			// order the same on every machine and run.
			Array.Sort( files, StringComparer.Ordinal );
			foreach( string file in files )
			{
				DataTable table = new DataTable();
				table.tableName = string.Empty;
				// Resources.Load takes the name without its extension, so a file foo.csv loads as
				// foo; anything that is not a TextAsset leaves linkedCVSFile null.
				table.linkedCVSFile = Resources.Load( Path.GetFileNameWithoutExtension( file ) ) as TextAsset;
				tables.Add( table );
			}
		}
		Add<DataLoaderScript>( "DataLoader", null ).arrayDataTable = tables.ToArray();
	}

	/// <summary>
	/// A blank clip for every sound the game plays: long looping music, short effects.
	/// </summary>
	private static void BuildAudioPlayer_()
	{
		List<AudioDataTable> entries = new List<AudioDataTable>();
		foreach( AppReference.eAudioID id in Enum.GetValues( typeof( AppReference.eAudioID ) ) )
		{
			// OutsideSource gets no clip; every other audio ID gets exactly one entry.
			if( AppReference.eAudioID.OutsideSource == id ) continue;
			string name = id.ToString();
			// The || binds before ?:, so names starting with bgm last 60 s, names starting with
			// eg_rank or eff last 1.5 s, and all others 0.5 s.
			float seconds = name.StartsWith( "bgm" ) ? 60.0f : name.StartsWith( "eg_rank" ) || name.StartsWith( "eff" ) ? 1.5f : 0.5f;
			AudioDataTable entry = new AudioDataTable();
			entry.audioID = id;
			// At 1000 Hz, length in samples is seconds times 1000: a 1.5 s effect is 1500 samples,
			// and a bgm clip is 60000.
			entry.audioClip = AudioClip.Create( name, (int)( seconds * 1000 ), 1, 1000, false );
			entries.Add( entry );
		}
		Add<AudioPlayerScript>( "AudioPlayer", null ).arrayAudioElement = entries.ToArray();
	}

	//------------------------------------------------
	//	The UI: one set per scene under the NUI handler.
	//------------------------------------------------

	private static void BuildUI_()
	{
		NUIHandlerScript ui = Add<NUIHandlerScript>( "UI", null );
		// The holder sits under the UI object, so the shop row, the DJ and music list items and
		// the symbol atlas are all kept out of the active UI.
		Transform prefabs = PrefabHolder_( ui.transform );
		ShopUIListItemScript shopItem = Add<ShopUIListItemScript>( "ShopItem", prefabs );
		// The frame sprite sits on the row's own object, beside the script, and the button is a
		// child named Button.
		shopItem.frameSprite = shopItem.gameObject.AddComponent<UISprite>();
		shopItem.uiButtonScript = Add<UIButton>( "Button", shopItem.transform );
		// These seven builders must run in the same order as the scene types below; entry i of one
		// array is paired with entry i of the other.
		NUIObjectSetHandlerScript[] sets =
		{
			LogoSet_( ui.transform ),
			LoadingSet_( ui.transform ),
			IntroSet_( ui.transform ),
			DJListSet_( ui.transform, prefabs, shopItem ),
			MusicListSet_( ui.transform, prefabs, shopItem ),
			StageSet_( ui.transform ),
			ResultSet_( ui.transform, shopItem ),
		};
		AppReference.eSceneType[] types =
		{
			AppReference.eSceneType.Logo, AppReference.eSceneType.Loading, AppReference.eSceneType.Intro, AppReference.eSceneType.DJList,
			AppReference.eSceneType.MusicList, AppReference.eSceneType.Stage, AppReference.eSceneType.Result,
		};
		// The length comes from the sets, so a set added without a matching scene type makes
		// types[i] throw IndexOutOfRangeException.
		ui.arrayUIObjectSet = new NUIHandlerScript.UIObjectSet[ sets.Length ];
		for( int i = 0; i < sets.Length; ++i )
		{
			ui.arrayUIObjectSet[i] = new NUIHandlerScript.UIObjectSet();
			ui.arrayUIObjectSet[i].sceneType = types[i];
			ui.arrayUIObjectSet[i].handler = sets[i];
			// Every set starts inactive after its own builder has already hidden its popups and
			// menus.
			sets[i].gameObject.SetActive( false );
		}
	}

	private static NUIObjectSetHandlerScript LogoSet_( Transform _ui )
	{
		LogoUIHandlerScript handler = Add<LogoUIHandlerScript>( "Logo", _ui );
		Sprite_( "Logo", handler.transform, "logo" );
		return handler;
	}

	private static NUIObjectSetHandlerScript LoadingSet_( Transform _ui )
	{
		LoadingUIHandlerScript handler = Add<LoadingUIHandlerScript>( "Loading", _ui );
		// The loading clip sits on the handler's own object and has no events.
		handler.animationLoading = handler.gameObject.AddComponent<Animation>();
		handler.animationLoading.AddClip( Clip_( 1.0f ), "Loading" );
		Label_( "Message", handler.transform, "Loading..." );
		return handler;
	}

	private static NUIObjectSetHandlerScript IntroSet_( Transform _ui )
	{
		IntroUIHandlerScript handler = Add<IntroUIHandlerScript>( "Intro", _ui );
		Sprite_( "Title", handler.transform, "title" );
		Button_( "Start", handler.transform, handler, "OnEventStartGameButton" );
		// The terms popup is left active inside its set, unlike the other popups here; only its
		// Yes/No group and its two check markers start hidden.
		Transform popup = Node_( "TermsPopup", handler.transform ).transform;
		handler.termsAnsConditionsPopup = popup.gameObject;
		Label_( "Message", popup, "Please agree to the terms of service and the privacy policy." );
		Button_( "ViewTermsOfService", popup, handler, "OnEventViewTermsofService" );
		Button_( "TermsOfServiceCheck", popup, handler, "OnEventTermsofServiceCheck" );
		handler.enableTermsofServiceCheckObject = Marker_( "TermsOfServiceChecked", popup );
		Button_( "ViewPrivacyPolicy", popup, handler, "OnEventViewPrivacypolicy" );
		Button_( "PrivacyPolicyCheck", popup, handler, "OnEventPrivacypolicyCheck" );
		handler.enablePrivacypolicyCheckObject = Marker_( "PrivacyPolicyChecked", popup );
		handler.enableYesNoButtonSet = Node_( "YesNo", popup );
		Button_( "Yes", handler.enableYesNoButtonSet.transform, handler, "OnEventYesButton" );
		Button_( "No", handler.enableYesNoButtonSet.transform, handler, "OnEventNoButton" );
		// Deactivated after its buttons were added, so both buttons are hidden with it.
		handler.enableYesNoButtonSet.SetActive( false );
		return handler;
	}

	private static UICommonPopupScript CommonPopup_( Transform _parent )
	{
		UICommonPopupScript popup = Add<UICommonPopupScript>( "Popup", _parent );
		// Subject and contents start empty; the popup object itself starts inactive, while both of
		// its button groups are left active inside it.
		popup.subjectLabel = Label_( "Subject", popup.transform, string.Empty );
		popup.contentsLabel = Label_( "Contents", popup.transform, string.Empty );
		popup.yesNoSet = Node_( "YesNo", popup.transform );
		Button_( "Yes", popup.yesNoSet.transform, popup, "OnEventYes" );
		Button_( "No", popup.yesNoSet.transform, popup, "OnEventNo" );
		popup.okSet = Node_( "Ok", popup.transform );
		Button_( "OK", popup.okSet.transform, popup, "OnEventOk" );
		popup.gameObject.SetActive( false );
		return popup;
	}

	private static ShopUIPopupScript PurchasePopup_( string _name, Transform _parent )
	{
		ShopUIPopupScript popup = Add<ShopUIPopupScript>( _name, _parent );
		popup.goodsNameLabel = Label_( "Name", popup.transform, string.Empty );
		popup.priceLabel = Label_( "Price", popup.transform, string.Empty );
		// Yes and No sit directly under the popup and call the popup's own methods, not the scene
		// handler's.
		Button_( "Yes", popup.transform, popup, "OnEventYes" );
		Button_( "No", popup.transform, popup, "OnEventNo" );
		popup.gameObject.SetActive( false );
		return popup;
	}

	/// <summary>
	/// The shop of a scene's UI set; its rows are clones of the prefab passed in.
	/// </summary>
	private static ShopUIHandlerScript ShopMenu_( Transform _parent, ShopUIListItemScript _item, MonoBehaviour _handler, string _closeMethod )
	{
		ShopUIHandlerScript shop = Add<ShopUIHandlerScript>( "Shop", _parent );
		Transform panel = Add<UIPanel>( "Panel", shop.transform ).transform;
		shop.listItemHandler = Add<ShopUIListItemHandlerScript>( "List", panel );
		// Rows are laid out 100 units apart, and each row is a clone of the one shared prefab
		// passed in as _item.
		shop.listItemHandler.gameObject.AddComponent<UIGrid>().cellHeight = 100.0f;
		shop.listItemHandler.listItem = _item;
		shop.popupScript = PurchasePopup_( "Popup", shop.transform );
		// Close calls the owning scene handler, so each caller passes its own method name:
		// OnEventCloseShopMenuButton for DJList and OnEventCloseShopMenu for MusicList and Result.
		Button_( "Close", shop.transform, _handler, _closeMethod );
		shop.gameObject.SetActive( false );
		return shop;
	}

	/// <summary>
	/// The user info panel; its closing clip tells the panel, through an animation event, that it
	/// has gone out.
	/// </summary>
	private static DJListUserInfoScript UserInfo_( Transform _parent, MonoBehaviour _handler, out NUINumberScript _score, out NUINumberScript _coin, out NUINumberScript _record, out Animation _animation )
	{
		DJListUserInfoScript info = Add<DJListUserInfoScript>( "UserInfo", _parent );
		// The out parameters let one call fill four fields of the scene handler; C# only allows
		// this because they are fields, not properties.
		_animation = info.gameObject.AddComponent<Animation>();
		_animation.AddClip( Clip_( 0.3f ), "UserInfo_Enter" );
		// The event sits at 0.3 s, the clip's end, and Unity sends animation events to components
		// on the same object, so DJListUserInfoScript gets OnEventOut once the out clip finishes.
		_animation.AddClip( Clip_( 0.3f, 0.3f, "OnEventOut" ), "UserInfo_Out" );
		_score = Add<NUINumberScript>( "HighestScore", info.transform );
		_coin = Add<NUINumberScript>( "Coin", info.transform );
		_record = Add<NUINumberScript>( "Record", info.transform );
		// These buttons call the scene handler passed in, not the info panel.
		Button_( "GooglePlay", info.transform, _handler, "OnEventUserInfoGooglePlay" );
		Button_( "SNS", info.transform, _handler, "OnEventUserInfoSNS" );
		Button_( "Homepage", info.transform, _handler, "OnEventUserInfoHomepage" );
		Button_( "Close", info.transform, _handler, "OnEventCloseUserInfo" );
		info.gameObject.SetActive( false );
		return info;
	}

	private static NUIObjectSetHandlerScript DJListSet_( Transform _ui, Transform _prefabs, ShopUIListItemScript _shopItem )
	{
		DJListUIHandlerScript handler = Add<DJListUIHandlerScript>( "DJList", _ui );

		// Made under the prefab holder, so only its clones appear in the list; the symbol sprites
		// start with empty names, so Screen prints nothing for them.
		DJListItemScript item = Add<DJListItemScript>( "DJListItem", _prefabs );
		item.enabledDJSymbol = Sprite_( "SymbolOn", item.transform, string.Empty );
		item.disabledDJSymbol = Sprite_( "SymbolOff", item.transform, string.Empty );
		item.lockObject = Sprite_( "Lock", item.transform, "lock" ).gameObject;
		item.priceLabel = Label_( "Price", item.transform, string.Empty );
		// The row's click goes to the row's own OnTouchEvent rather than to the scene handler.
		item.gameObject.AddComponent<UIButton>().onClick.Add( new EventDelegate( item, "OnTouchEvent" ) );

		Transform panel = Add<UIPanel>( "Panel", handler.transform ).transform;
		handler.listItemHandler = Add<DJListItemHandlerScript>( "List", panel );
		UIGrid grid = handler.listItemHandler.gameObject.AddComponent<UIGrid>();
		// Rows go side by side, 300 units apart, and UICenterOnChild is added on the same object
		// as the grid.
		grid.arrangement = UIGrid.Arrangement.Horizontal;
		grid.cellWidth = 300.0f;
		handler.listItemHandler.listCenterOnChild = handler.listItemHandler.gameObject.AddComponent<UICenterOnChild>();
		handler.listItemHandler.listItem = item;

		handler.coinLabel = Label_( "Coin", handler.transform, "0" );
		handler.recordLabel = Label_( "Record", handler.transform, "0" );
		Button_( "Back", handler.transform, handler, "OnEventBackButton" );
		Button_( "GetRecord", handler.transform, handler, "OnEventGetRecord" );
		Button_( "ShopButton", handler.transform, handler, "OnEventOpenShopMenuButton" );
		Button_( "UserInfoButton", handler.transform, handler, "OnEventOpenUserInfo" );
		Button_( "SettingButton", handler.transform, handler, "OnEventOpenSetting" );
		handler.shopMenuScript = ShopMenu_( handler.transform, _shopItem, handler, "OnEventCloseShopMenuButton" );
		handler.purchaseDJPopupScript = PurchasePopup_( "PurchaseDJ", handler.transform );
		// Out arguments write directly into the handler's four user info fields.
		handler.userInfoObject = UserInfo_( handler.transform, handler, out handler.userInfoHighestScore, out handler.userInfoCoin, out handler.userInfoRecord, out handler.userInfoAnimation );

		Transform setting = Node_( "Setting", handler.transform ).transform;
		handler.settingObject = setting.gameObject;
		// Each volume and sync slider has a label beside it, starting empty; the vibration, voice
		// and background options each pair a button with a hidden marker.
		handler.settingSliderBGMVolume = Add<UISlider>( "BGMVolume", setting );
		handler.settingLabelBGMVolume = Label_( "BGMVolumeValue", setting, string.Empty );
		handler.settingSliderSoundVolume = Add<UISlider>( "SoundVolume", setting );
		handler.settingLabelSoundVolume = Label_( "SoundVolumeValue", setting, string.Empty );
		handler.settingSliderNoteSynchro = Add<UISlider>( "NoteSynchro", setting );
		handler.settingLabelNoteSynchro = Label_( "NoteSynchroValue", setting, string.Empty );
		Button_( "VibrationHigh", setting, handler, "OnEventSettingVibrationHigh" );
		handler.settingVibrationMarkerHighObject = Marker_( "VibrationHighSelected", setting );
		Button_( "VibrationLow", setting, handler, "OnEventSettingVibrationLow" );
		handler.settingVibrationMarkerLowObject = Marker_( "VibrationLowSelected", setting );
		Button_( "VibrationOff", setting, handler, "OnEventSettingVibrationOff" );
		handler.settingVibrationMarkerOffObject = Marker_( "VibrationOffSelected", setting );
		Button_( "VoiceEffectOn", setting, handler, "OnEventSettingVoiceEffectOn" );
		handler.settingVoiceEffectMarkerOnObject = Marker_( "VoiceEffectOnSelected", setting );
		Button_( "VoiceEffectOff", setting, handler, "OnEventSettingVoiceEffectOff" );
		handler.settingVoiceEffectMarkerOffObject = Marker_( "VoiceEffectOffSelected", setting );
		Button_( "BGEffectOn", setting, handler, "OnEventSettingBGEffectOn" );
		handler.settingBGEffectMarkerOnObject = Marker_( "BGEffectOnSelected", setting );
		Button_( "BGEffectOff", setting, handler, "OnEventSettingBGEffectOff" );
		handler.settingBGEffectMarkerOffObject = Marker_( "BGEffectOffSelected", setting );
		Button_( "Close", setting, handler, "OnEventCloseSetting" );
		// The whole settings group starts hidden, markers included.
		setting.gameObject.SetActive( false );

		handler.commonPopupScript = CommonPopup_( handler.transform );
		return handler;
	}

	private static NUIObjectSetHandlerScript MusicListSet_( Transform _ui, Transform _prefabs, ShopUIListItemScript _shopItem )
	{
		MusicListUIHandlerScript handler = Add<MusicListUIHandlerScript>( "MusicList", _ui );

		MusicListListItemScript item = Add<MusicListListItemScript>( "MusicListItem", _prefabs );
		item.frameSprite = item.gameObject.AddComponent<UISprite>();
		// The field name musicTitleLabal is the one the script declares; the object is named
		// Title.
		item.musicTitleLabal = Label_( "Title", item.transform, string.Empty );
		item.djNameLabel = Label_( "Composer", item.transform, string.Empty );
		// Play is a label, not a button; its object is what the row script gets as
		// playButtonObject.
		item.playButtonObject = Label_( "Play", item.transform, "Play" ).gameObject;
		item.lockObject = Sprite_( "Lock", item.transform, "lock" ).gameObject;
		item.priceLabel = Label_( "Price", item.transform, string.Empty );
		item.gameObject.AddComponent<UIButton>().onClick.Add( new EventDelegate( item, "OnTouchEvent" ) );

		Transform panel = Add<UIPanel>( "Panel", handler.transform ).transform;
		handler.listItemHandler = Add<MusicListListHandlerScript>( "List", panel );
		handler.listItemHandler.gameObject.AddComponent<UIGrid>().cellHeight = 120.0f;
		handler.listItemHandler.listItem = item;

		handler.coinLabel = Label_( "Coin", handler.transform, "0" );
		handler.recordLabel = Label_( "Record", handler.transform, "0" );
		handler.djSymbolSprite = Sprite_( "DJSymbol", handler.transform, string.Empty );
		// The atlas lives on its own node under the prefab holder, so it stays inactive and out of
		// Screen's listing.
		handler.djSymbolSprite.atlas = Add<UIAtlas>( "Atlas", _prefabs );
		Button_( "Back", handler.transform, handler, "OnEventBackButton" );
		Button_( "GetRecord", handler.transform, handler, "OnEventGetRecord" );
		Button_( "ShopButton", handler.transform, handler, "OnEventOpenShopMenu" );
		Button_( "UserInfoButton", handler.transform, handler, "OnEventOpenUserInfo" );

		Transform difficulty = Node_( "SelectDifficulty", handler.transform ).transform;
		handler.selectDifficultyPopup = difficulty.gameObject;
		Button_( "Easy", difficulty, handler, "OnEventEasyButton" );
		handler.easyPriceLabel = Label_( "EasyPrice", difficulty, string.Empty );
		Button_( "Normal", difficulty, handler, "OnEventNormalButton" );
		handler.normalPriceLabel = Label_( "NormalPrice", difficulty, string.Empty );
		Button_( "Hard", difficulty, handler, "OnEventHardButton" );
		handler.hardPriceLabel = Label_( "HardPrice", difficulty, string.Empty );
		Button_( "PatternRandom", difficulty, handler, "OnEventPatternR" );
		handler.selectedPatternR = Marker_( "PatternRandomSelected", difficulty );
		Button_( "PatternA", difficulty, handler, "OnEventPatternA" );
		handler.selectedPatternA = Marker_( "PatternASelected", difficulty );
		Button_( "PatternB", difficulty, handler, "OnEventPatternB" );
		handler.selectedPatternB = Marker_( "PatternBSelected", difficulty );
		Button_( "PatternC", difficulty, handler, "OnEventPatternC" );
		handler.selectedPatternC = Marker_( "PatternCSelected", difficulty );
		Button_( "Close", difficulty, handler, "OnEventClosePopupButton" );
		// Pattern random is the one preselected marker; the three lettered ones stay hidden.
		handler.selectedPatternR.SetActive( true );
		// The difficulty popup starts hidden after its marker state is set.
		difficulty.gameObject.SetActive( false );

		handler.shopMenuScript = ShopMenu_( handler.transform, _shopItem, handler, "OnEventCloseShopMenu" );
		handler.purchaseMusicPopupScript = PurchasePopup_( "PurchaseMusic", handler.transform );
		handler.userInfoObject = UserInfo_( handler.transform, handler, out handler.userInfoHighestScore, out handler.userInfoCoin, out handler.userInfoRecord, out handler.userInfoAnimation );
		handler.commonPopupScript = CommonPopup_( handler.transform );
		return handler;
	}

	/// <summary>
	/// The stage's UI: the countdown (its clip sounds each count and ends by animation events),
	/// score, combo, the fever gauge and its bonus animation, the pause menu.
	/// </summary>
	private static NUIObjectSetHandlerScript StageSet_( Transform _ui )
	{
		StageUIHandlerScript handler = Add<StageUIHandlerScript>( "Stage", _ui );
		handler.countScript = Add<StageCountScript>( "Count", handler.transform );
		handler.countScript.countAnimation = handler.countScript.gameObject.AddComponent<Animation>();
		// Three counts, one sound each at 0, 1 and 2 s, then OnCountEnd at 3 s, the clip's end;
		// the events reach StageCountScript because it shares the clip's object.
		handler.countScript.countAnimation.AddClip( Clip_( 3.0f, 0.0f, "PlayCountEffectSound", 1.0f, "PlayCountEffectSound", 2.0f, "PlayCountEffectSound", 3.0f, "OnCountEnd" ), "Count" );
		handler.scoreNumber = Add<NUINumberScript>( "Score", handler.transform );
		handler.comboNumber = Add<NUINumberScript>( "Combo", handler.transform );

		handler.feverGaugeHandler = Add<StageFeverGaugeHandlerScript>( "FeverGauge", handler.transform );
		// The gauge's maximum is 1000 and it has five segments, named Segment0 to Segment4, each
		// with a frame and a fill sprite.
		handler.feverGaugeHandler.maxValue = 1000.0f;
		handler.feverGaugeHandler.arrayElement = new StageFeverGaugeElementScript[5];
		for( int i = 0; i < handler.feverGaugeHandler.arrayElement.Length; ++i )
		{
			StageFeverGaugeElementScript element = Add<StageFeverGaugeElementScript>( "Segment" + i, handler.feverGaugeHandler.transform );
			element.frameSprite = Sprite_( "Frame", element.transform, "gauge_frame" );
			element.gaugeSprite = Sprite_( "Fill", element.transform, "gauge_fill" );
			handler.feverGaugeHandler.arrayElement[i] = element;
		}

		handler.feverBonusScript = Add<StageFeverBounsScript>( "FeverBonus", handler.transform );
		handler.feverBonusScript.feverBounsAnimation = handler.feverBonusScript.gameObject.AddComponent<Animation>();
		// OnAnimationEnd fires at 1.0 s, the end of the 1 s clip, on the fever bonus object.
		handler.feverBonusScript.feverBounsAnimation.AddClip( Clip_( 1.0f, 1.0f, "OnAnimationEnd" ), "FeverBonus" );

		Button_( "Pause", handler.transform, handler, "OnEventPauseButton" );
		handler.pauseMenuObject = Node_( "PauseMenu", handler.transform );
		Button_( "Resume", handler.pauseMenuObject.transform, handler, "OnEventResumeButton" );
		Button_( "MusicList", handler.pauseMenuObject.transform, handler, "OnEventGoToMusicList" );
		// The pause menu starts hidden with its two buttons inside.
		handler.pauseMenuObject.SetActive( false );
		handler.commonPopupScript = CommonPopup_( handler.transform );
		return handler;
	}

	private static NumberCounterScript Counter_( string _name, Transform _parent )
	{
		NumberCounterScript counter = Add<NumberCounterScript>( _name, _parent );
		// The number display sits on the counter's own object, so Screen prints it as number= on
		// the counter's path.
		counter.numberScript = counter.gameObject.AddComponent<NUINumberScript>();
		counter.playOnAwake = true;
		return counter;
	}

	private static NUIObjectSetHandlerScript ResultSet_( Transform _ui, ShopUIListItemScript _shopItem )
	{
		ResultUIHandlerScript handler = Add<ResultUIHandlerScript>( "Result", _ui );
		handler.totalScoreNumber = Counter_( "TotalScore", handler.transform );
		handler.comboNumber = Counter_( "Combo", handler.transform );
		// Object names, not field names, are what Find and Screen use: perfactNumber is found at
		// UI/Result/Excellent.
		handler.perfactNumber = Counter_( "Excellent", handler.transform );
		handler.greatNumber = Counter_( "Great", handler.transform );
		handler.goodNumber = Counter_( "Good", handler.transform );
		handler.missNumber = Counter_( "Miss", handler.transform );
		handler.currentCoinNumber = Counter_( "Coin", handler.transform );
		handler.rewardCoinNumber = Counter_( "EarnedCoin", handler.transform );
		handler.retryBaseNumber = Add<NUINumberScript>( "RetryPrice", handler.transform );
		Button_( "Retry", handler.transform, handler, "OnEventRetry" );
		handler.retryOnOffNumber = Add<NUINumberScript>( "RetryButtonPrice", handler.transform );
		Button_( "MusicList", handler.transform, handler, "OnEventGoToMusicList" );
		Button_( "GetRecord", handler.transform, handler, "OnEventGetRecord" );
		Button_( "ShopButton", handler.transform, handler, "OnEventOpenShopMenu" );
		handler.shopMenuScript = ShopMenu_( handler.transform, _shopItem, handler, "OnEventCloseShopMenu" );
		handler.commonPopupScript = CommonPopup_( handler.transform );
		return handler;
	}

	//------------------------------------------------
	//	Stage.
	//------------------------------------------------

	private static readonly Vector3[] slotPositions_ =
	{
		new Vector3( -2, 2, 0 ), new Vector3( 0, 2, 0 ), new Vector3( 2, 2, 0 ),
		new Vector3( -2, 0, 0 ), new Vector3( 0, 0, 0 ), new Vector3( 2, 0, 0 ),
		new Vector3( -2, -2, 0 ), new Vector3( 0, -2, 0 ), new Vector3( 2, -2, 0 ),
	};

	/// <summary>
	/// A touch area that tells its receiver (itself) of presses, slides over it and releases.
	/// </summary>
	private static void Touchable_( GameObject _target, float _size )
	{
		// Screen lists every BoxCollider as a touch point, and GameHost.Touch ray casts against
		// these colliders to choose the object that gets OnPress.
		BoxCollider box = _target.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// A square of _size by _size that is 0.2 deep: slots sit 2 apart at size 1.8, which leaves
		// a 0.2 gap between neighbours.
		box.size = new Vector3( _size, _size, 0.2f );
		// Touch events go back to the same object that carries the collider.
		_target.AddComponent<TouchEventTransmitterScript>().touchEventRecever = _target;
	}

	private static void BuildStage_()
	{
		Camera camera = Add<Camera>( "Camera", null );
		// Ten units back with no rotation, the camera looks along +z, so its rays reach the
		// triggers at z = -1 before the slots at z = 0.
		camera.transform.position = new Vector3( 0, 0, -10 );
		// The stage holder is at the root, so every stage prefab below is inactive.
		Transform prefabs = PrefabHolder_( null );

		StageNoteSlotHandlerScript slots = Add<StageNoteSlotHandlerScript>( "NoteSlots", null );
		slots.arrayNoteSlotPosition = new StageNoteSlotHandlerScript.NoteSlotPosition[ slotPositions_.Length ];
		slots.arrayNoteSlotScript = new StageNoteSlotScript[ slotPositions_.Length ];
		for( int i = 0; i < slotPositions_.Length; ++i )
		{
			// IDs start at 1 for index 0: the centre slot at (0, 0, 0) is index 4 and takes enum
			// value 5. The slot object is named after the enum, and that name is what Screen's
			// note line reports.
			AppReference.eNotePosition position = (AppReference.eNotePosition)( i + 1 );
			slots.arrayNoteSlotPosition[i] = new StageNoteSlotHandlerScript.NoteSlotPosition();
			slots.arrayNoteSlotPosition[i].positionID = position;
			slots.arrayNoteSlotPosition[i].positionValue = slotPositions_[i];
			StageNoteSlotScript slot = Add<StageNoteSlotScript>( position.ToString(), slots.transform );
			slot.slotPositionID = position;
			Touchable_( slot.gameObject, 1.8f );
			slots.arrayNoteSlotScript[i] = slot;
		}

		StageParticleEffectHandlerScript effects = Add<StageParticleEffectHandlerScript>( "ParticleEffects", null );
		effects.maxParticleEffectCount = 6;
		List<StageParticleEffectDataTable> effectTable = new List<StageParticleEffectDataTable>();
		foreach( AppReference.eParticleEffectKey key in Enum.GetValues( typeof( AppReference.eParticleEffectKey ) ) )
		{
			// The empty key gets no prefab; every other key gets one 0.5 s non-looping effect
			// named after the key.
			if( AppReference.eParticleEffectKey.empty == key ) continue;
			StageParticleEffectDataTable entry = new StageParticleEffectDataTable();
			entry.effectID = key;
			entry.effectPrefab = Particle_( key.ToString(), prefabs, 0.5f, false ).gameObject;
			effectTable.Add( entry );
		}
		effects.arrayParticleEffectPrefab = effectTable.ToArray();

		StageNoteAnimatorHandlerScript animators = Add<StageNoteAnimatorHandlerScript>( "NoteAnimators", null );
		// The maximum count of note animators is 6, the same as the particle effect maximum above.
		animators.maxNoteAnimatorCount = 6;
		List<AnimationClip> clips = new List<AnimationClip>();
		foreach( AppReference.eNoteAnimationKey key in Enum.GetValues( typeof( AppReference.eNoteAnimationKey ) ) )
		{
			// Empty and None get no clip. Names ending in idle and the waiting key last 0.5 s, and
			// all others 0.3 s.
			if( AppReference.eNoteAnimationKey.empty == key || AppReference.eNoteAnimationKey.None == key ) continue;
			AnimationClip clip = Clip_( key.ToString().EndsWith( "idle" ) || AppReference.eNoteAnimationKey.waiting == key ? 0.5f : 0.3f );
			// The clip is named after its key, so Screen prints that key in a line such as note
			// <clip> at <slot>.
			clip.name = key.ToString();
			clips.Add( clip );
		}
		AppReference.eNoteType[] noteTypes = { AppReference.eNoteType.normal, AppReference.eNoteType.slide, AppReference.eNoteType.holdHead, AppReference.eNoteType.hitHead };
		animators.arrayNoteAnimationPrefab = new StageNoteAnimatorDataTable[ noteTypes.Length ];
		for( int i = 0; i < noteTypes.Length; ++i )
		{
			animators.arrayNoteAnimationPrefab[i] = new StageNoteAnimatorDataTable();
			animators.arrayNoteAnimationPrefab[i].noteType = noteTypes[i];
			Animator animator = Add<Animator>( "Note_" + noteTypes[i], prefabs );
			// All four note prefabs share the same clip objects; ToArray only gives each its own
			// array.
			animator.animationClips = clips.ToArray();
			animators.arrayNoteAnimationPrefab[i].noteAnimationPrefab = animator.gameObject;
		}

		BuildFeverTriggers_();
		BuildFeverEffects_();

		StageSceneLogicScript logic = Add<StageSceneLogicScript>( "StageSceneLogic", null );
		// The three backgrounds are 4 s looping effects under the stage prefab holder.
		logic.bgEffectDJNadia = Particle_( "BGEffectNadia", prefabs, 4.0f, true ).gameObject;
		logic.bgEffectDJMax = Particle_( "BGEffectMax", prefabs, 4.0f, true ).gameObject;
		logic.bgEffectDJSky = Particle_( "BGEffectSky", prefabs, 4.0f, true ).gameObject;
		// Only the background plays on awake, as placed in Unity; the game plays the other effects.
		foreach( GameObject background in new GameObject[] { logic.bgEffectDJNadia, logic.bgEffectDJMax, logic.bgEffectDJSky } )
		{
			background.GetComponent<ParticleSystem>().playOnAwake = true;
		}
	}

	/// <summary>
	/// Eight triggers round a ring, clockwise from the left, each linked to its neighbours. They
	/// sit in front of the note slots.
	/// </summary>
	private static void BuildFeverTriggers_()
	{
		StageFeverModeTriggerHandlerScript triggers = Add<StageFeverModeTriggerHandlerScript>( "FeverTriggers", null );
		triggers.arrayTriggerPosition = new StageFeverModeTriggerHandlerScript.TriggerPosition[8];
		triggers.arrayTrigger = new StageFeverModeTriggerScript[8];
		for( int i = 0; i < 8; ++i )
		{
			// IDs run 1 to 8 for indices 0 to 7.
			AppReference.eTriggerPosition id = (AppReference.eTriggerPosition)( i + 1 );
			// i = 0 gives π, the point (-2.5, 0) at the left; i = 2 gives π/2, the top (0, 2.5);
			// the angle falls by 45° per step, so the ring runs clockwise.
			double angle = Math.PI - i * Math.PI / 4.0;
			triggers.arrayTriggerPosition[i] = new StageFeverModeTriggerHandlerScript.TriggerPosition();
			triggers.arrayTriggerPosition[i].positionID = id;
			// Rounded to two places: for i = 1, 2.5·cos(3π/4) = -1.7678 becomes -1.77, giving
			// (-1.77, 1.77, -1).
			triggers.arrayTriggerPosition[i].positionValue = new Vector3( (float)Math.Round( 2.5 * Math.Cos( angle ), 2 ), (float)Math.Round( 2.5 * Math.Sin( angle ), 2 ), -1.0f );
			StageFeverModeTriggerScript trigger = Add<StageFeverModeTriggerScript>( id.ToString(), triggers.transform );
			trigger.thisTriggerID = id;
			// Neighbours wrap: for i = 0 the previous is (7 % 8) + 1 = 8 and the next is 2; for i
			// = 7 the previous is 7 and the next is (8 % 8) + 1 = 1.
			trigger.previousTriggerID = (AppReference.eTriggerPosition)( ( i + 7 ) % 8 + 1 );
			trigger.nextTriggerID = (AppReference.eTriggerPosition)( ( i + 1 ) % 8 + 1 );
			// Triggers are 1.2 square, smaller than the slots' 1.8.
			Touchable_( trigger.gameObject, 1.2f );
			triggers.arrayTrigger[i] = trigger;
		}
	}

	private static void BuildFeverEffects_()
	{
		StageFeverEffectHandlerScript fever = Add<StageFeverEffectHandlerScript>( "FeverEffects", null );
		Transform parent = fever.transform;
		// Touch and moon idle loop and the whole fever effect does not; all three start hidden.
		fever.feverTouchEffect = Particle_( "FeverTouch", parent, 1.0f, true );
		fever.feverMoonIdleEffect = Particle_( "FeverMoonIdle", parent, 1.0f, true );
		fever.entireFeverEffect = Particle_( "EntireFever", parent, 1.0f, false );
		fever.feverTouchEffect.gameObject.SetActive( false );
		fever.feverMoonIdleEffect.gameObject.SetActive( false );
		fever.entireFeverEffect.gameObject.SetActive( false );
		// Each part of the appearance plays on until the 4 s sequence is over, as a real effect
		// with particles still alive would: the sequence starts a part again, with its sound,
		// whenever it is no longer playing.
		fever.feverStartMessageAppearanceEffect = Direction_( "FeverMessageIn", parent, 0.0f, 4.5f );
		// With delay plus seconds, all eight appearance parts end together at 4.5 s: 0.0 + 4.5,
		// 0.5 + 4.0, 3.0 + 1.5, and so on.
		fever.feverStartMessageIdleEffect = Direction_( "FeverMessage", parent, 0.5f, 4.0f );
		fever.feverStartMessageOutEffect = Direction_( "FeverMessageOut", parent, 3.0f, 1.5f );
		fever.feverFireStartMessageAppearanceEffect = Direction_( "FeverFireIn", parent, 0.2f, 4.3f );
		fever.feverFireStartMessageIdleEffect = Direction_( "FeverFire", parent, 0.7f, 3.8f );
		fever.feverFireStartMessageOutEffect = Direction_( "FeverFireOut", parent, 3.2f, 1.3f );
		fever.feverMoonAppearanceEffect = Direction_( "FeverMoonIn", parent, 1.0f, 3.5f );
		fever.entireFeverAppearanceEffect = Direction_( "EntireFeverIn", parent, 0.1f, 4.4f );
		// The two out parts end together at 2.5 s: 0.0 + 2.5 for the moon and 0.2 + 2.3 for the
		// whole fever effect.
		fever.feverMoonEffectOut = Direction_( "FeverMoonOut", parent, 0.0f, 2.5f );
		fever.entireOutFeverEffect = Direction_( "EntireFeverOut", parent, 0.2f, 2.3f );
	}
}
