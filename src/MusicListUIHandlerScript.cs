/*
 * Wraps the music-list screen's widgets behind setters that check for null, and passes UI input on
 * to delegates that outside code assigns. Outside code fills the song list with AddItem and then
 * DisplayList, pushes coin, record and user-info numbers as text, and shows or hides the
 * difficulty, purchase, shop and common popups by switching their GameObjects on or off. The
 * OnEvent methods are the entry points for input, and most of them only call their matching
 * delegate when it is set. The user-info panel is shown by OnEventOpenUserInfo, plays an exit clip
 * on close, and is turned off by OnEventOutUserInfo, which the open step registers as the panel's
 * callbackOut.
 */
using UnityEngine;
public class MusicListUIHandlerScript : NUIObjectSetHandlerScript
{	
	/// <summary>
	/// Heading used by both common popups when the caller passes no subject; it is const so it can
	/// serve as an optional-parameter default.
	/// </summary>
	private const string	commonPopupDefaultSubject_	= "Notice";
	//-------------------------------------------------------------------------
	public MusicListListHandlerScript listItemHandler;		//	楽曲リスト
	public UILabel coinLabel;								//	コイン数
	public UILabel recordLabel;
	public UISprite djSymbolSprite;							//	DJシンボル
	//-------------------------------------------------------------------------
	public ShopUIHandlerScript shopMenuScript;				//	ショップ
	//-------------------------------------------------------------------------
	public GameObject selectDifficultyPopup;				//	難易度選択
	public GameObject selectedPatternA;						//	パターン表示A
	public GameObject selectedPatternB;						//	パターン表示B
	public GameObject selectedPatternC;
	public GameObject selectedPatternR;
	//-------------------------------------------------------------------------
	public UICommonPopupScript commonPopupScript;			//	「はい」「いいえ」ポップアップ
	public ShopUIPopupScript purchaseMusicPopupScript;		//	楽曲購入ポップアップ
	public UILabel easyPriceLabel;
	public UILabel normalPriceLabel;
	public UILabel hardPriceLabel;
	//-------------------------------------------------------------------------
	public DJListUserInfoScript userInfoObject;				//	ユーザ情報
	public NUINumberScript userInfoHighestScore;
	public NUINumberScript userInfoCoin;
	public NUINumberScript userInfoRecord;
	public Animation userInfoAnimation;
	//-------------------------------------------------------------------------
	public AppReference.Delegate_void_void callbackBackButton;
	/// <summary>
	/// Write-only property: the delegate is stored on listItemHandler, not here, so an assignment
	/// made while listItemHandler is unset is silently dropped.
	/// </summary>
	public AppReference.Delegate_void_int callbackTouchEventOnMusicList
	{
		set
		{
			if(null == listItemHandler){
				return;
			}
			listItemHandler.onTouchEvent = value;
		}
	}
	public AppReference.Delegate_void_void callbackEasyButton;
	public AppReference.Delegate_void_void callbackNormalButton;
	public AppReference.Delegate_void_void callbackHardButton;
	public AppReference.Delegate_void_void callbackSelectedPatternRandom;	//	ランダム
	public AppReference.Delegate_void_void callbackSelectedPatternA;		//	パターンA
	public AppReference.Delegate_void_void callbackSelectedPatternB;		//	パターンB
	public AppReference.Delegate_void_void callbackSelectedPatternC;
	public AppReference.Delegate_void_void callbackClosePopupButton;		//	ポップアップを閉じる
	public AppReference.Delegate_void_void callbackOpenShopMenuButton;	//	ショップを開く
	public AppReference.Delegate_void_void callbackCloseShopMenuButton;	//	ショップを閉じる
	/// <summary>
	/// Forwards the delegate to the shop's own list handler; the assignment is dropped if
	/// shopMenuScript is unset.
	/// </summary>
	public AppReference.Delegate_void_int callbackShopMenuListItemSelected
	{
		set
		{
			if(null == shopMenuScript){
				return;
			}
			shopMenuScript.listItemHandler.callbackListItemSelected = value;
		}
	}
	/// <summary>
	/// Stored on the shop's popup, so it only takes effect once shopMenuScript is assigned.
	/// </summary>
	public AppReference.Delegate_void_void callbackShopMenuPopupButtonYes
	{
		set
		{
			if(null == shopMenuScript){
				return;
			}
			shopMenuScript.popupScript.callbackButtonYes = value;
		}
	}
	public AppReference.Delegate_void_void callbackShopMenuPopupButtonNo
	{
		set
		{
			if(null == shopMenuScript){
				return;
			}
			shopMenuScript.popupScript.callbackButtonNo = value;
		}
	}
	public AppReference.Delegate_void_void callbackOpenUserInfo;			//	ユーザ情報を開く
	public AppReference.Delegate_void_void callbackCloseUserInfo;			//	ユーザ情報を閉じる
	public AppReference.Delegate_void_void callbackUserInfoEventGooglePlay;	//	ユーザ情報：GooglePlayへ接続
	public AppReference.Delegate_void_void callbackUserInfoEventSNS;		//	ユーザ情報：SNSへ接続
	public AppReference.Delegate_void_void callbackUserInfoEventHomepage;	//	ユーザ情報：ホームページへ接続
	public AppReference.Delegate_void_void callbackGetRecord;			//	記録の取得
	//-------------------------------------------------------------------------
	//	楽曲リストへ項目を追加
	public int AddItem(MusicListItemTable _value)
	{
		// Without a list handler the caller gets AppReference.EXCEPTION_VALUE in place of the
		// handler's result, so callers can tell that nothing was added.
		if(null == listItemHandler){
			return AppReference.EXCEPTION_VALUE;
		}
		return listItemHandler.AddItem(_value);
	}
	//	楽曲リストを表示
	public void DisplayList()
	{
		if(null == listItemHandler){
			return;
		}
		// Items passed to AddItem are laid out only here, so call this after a batch of additions
		// for them to be arranged.
		listItemHandler.OrganizeItem();
	}
	//	コイン数を設定
	public void SetCoin(int _value)
	{	//	error check
		if(null == coinLabel){
			return;
		}
		// Shown as a plain decimal string with no separators, for example 1500 becomes "1500".
		coinLabel.text = _value.ToString();
	}
	//	記録を設定
	public void SetRecord(int _value)
	{	//	error check
		if(null == recordLabel){
			return;
		}
		recordLabel.text = _value.ToString();
	}
	//	DJシンボルを設定
	public void SetDJSymbol(string _spriteName)
	{	//	error check
		if(null == djSymbolSprite){
			return;
		}
		// The name is applied only if the atlas holds a sprite of that name; an unknown name
		// leaves the current symbol in place.
		if(null != djSymbolSprite.atlas.GetSprite(_spriteName)){
			djSymbolSprite.spriteName = _spriteName;
		}
	}
	public void EnableSelectDifficultyPopup(bool _value)
	{
		if(null == selectDifficultyPopup){
			return;
		}
		selectDifficultyPopup.SetActive(_value);
	}
	/// <summary>
	/// ユーザ情報を設定
	/// </summary>
	/// <param name='_activation'>
	/// アクティベーション
	/// </param>
	public void ActivationUserInfo(bool _activation)
	{
		// Only toggles visibility; unlike OnEventOpenUserInfo it plays no clip, fires no delegate
		// and does not register callbackOut.
		if(null != userInfoObject){
			userInfoObject.gameObject.SetActive(_activation);
		}
	}
	/// <summary>
	/// ユーザ情報のハイスコアを設定
	/// </summary>
	/// <param name='_value'>
	/// 値
	/// </param>
	public void SetUserInfoHighestScore(uint _value)
	{
		if(null != userInfoHighestScore){
			// The number widget takes a string, so the uint is converted, for example 98765
			// becomes "98765".
			userInfoHighestScore.number = _value.ToString();
		}
	}
	/// <summary>
	/// ユーザ情報のコインを設定
	/// </summary>
	/// <param name='_value'>
	/// 値
	/// </param>
	public void SetUserInfoCoin(uint _value)
	{
		if(null != userInfoCoin){
			userInfoCoin.number = _value.ToString();
		}
	}
	public void SetUserInfoRecord(uint _value)
	{
		if(null != userInfoRecord){
			userInfoRecord.number = _value.ToString();
		}
	}
	/// <summary>
	/// ショップのメニューを表示します
	/// </summary>
	public void DisplayShopMenu()
	{
		if(null == shopMenuScript){
			return;
		}
		// Showing and hiding only toggle the shop's GameObject; its list and popup delegates stay
		// as assigned.
		shopMenuScript.gameObject.SetActive(true);
	}
	public void HideShopMenu()
	{
		if(null == shopMenuScript){
			return;
		}
		shopMenuScript.gameObject.SetActive(false);
	}
	/// <summary>
	/// ショップメニューからポップアップを表示
	/// </summary>
	/// <param name='_goodsName'>
	/// 商品名
	/// </param>
	/// <param name='_price'>
	/// 値段（日本語が入っている為文字列）
	/// </param>
	public void DisplayShopMenuPopup(string _goodsName, string _price)
	{
		if(null != shopMenuScript){
			shopMenuScript.DisplayPopup(_goodsName, _price);
		}
	}
	/// <summary>
	/// ショップメニューからポップアップを非表示
	/// </summary>
	public void HideShopMenuPopup()
	{
		if(null != shopMenuScript){
			shopMenuScript.HidePopup();
		}
	}
	//	楽曲購入ポップアップを表示
	public void DisplayPurchaseMusicPopup(string _goodsName, string _price,
															AppReference.Delegate_void_void _callbackYes,
															AppReference.Delegate_void_void _callbackNo)
	{
		if(null == purchaseMusicPopupScript){
			return;
		}
		// Activates the popup, then overwrites the labels and both delegates, so each call
		// replaces whatever a previous display set.
		purchaseMusicPopupScript.gameObject.SetActive(true);
		purchaseMusicPopupScript.goodsNameLabel.text = _goodsName;
		purchaseMusicPopupScript.priceLabel.text = _price;
		purchaseMusicPopupScript.callbackButtonYes = _callbackYes;
		purchaseMusicPopupScript.callbackButtonNo = _callbackNo;
		
	}
	//	楽曲購入ポップアップを非表示
	public void HidePurchaseMusicPopup()
	{
		if(null == purchaseMusicPopupScript){
			return;
		}
		// Hiding leaves the last Yes/No delegates assigned on the popup.
		purchaseMusicPopupScript.gameObject.SetActive(false);
	}
	//	「はい」「ニいいえ」ポップアップを表示
	public void DisplayCommonPopupYesNo(string _contents,
														AppReference.Delegate_void_void _callbackYes,
														AppReference.Delegate_void_void _callbackNo,
														string _subject = MusicListUIHandlerScript.commonPopupDefaultSubject_)
	{	//	error check
		if(null == commonPopupScript){
			return;
		}
		// One popup object backs both the yes/no and OK forms, so only one of them can be on
		// screen at a time and a later call reuses it.
		commonPopupScript.gameObject.SetActive(true);
		commonPopupScript.SetYesNo(_contents, _callbackYes, _callbackNo, _subject);
	}
	//	「了解」ポップアップを表示
	public void DisplayCommonPopupOk(string _contents,
														AppReference.Delegate_void_void _callbackOk,
														string _subject = MusicListUIHandlerScript.commonPopupDefaultSubject_)
	{	//	error check
		if(null == commonPopupScript){
			return;
		}
		commonPopupScript.gameObject.SetActive(true);
		commonPopupScript.SetOk(_contents, _callbackOk, _subject);
	}
	//	「はい」「ニいいえ」or「了解」ポップアップを非表示
	public void HideCommonPopup()
	{	//	error check
		if(null == commonPopupScript){
			return;
		}
		// Closes either form, because both share the same GameObject.
		commonPopupScript.gameObject.SetActive(false);
	}
	public void OnEventOpenUserInfo()
	{
		//	error check
		if(null != userInfoObject){
			userInfoObject.gameObject.SetActive(true);
			// Registers OnEventOutUserInfo on each open, so the panel can be switched off after
			// its exit sequence rather than at the start of it.
			userInfoObject.callbackOut = this.OnEventOutUserInfo;
		}
		//	アニメーション
		if(null != userInfoAnimation){
			// The clip name has to match a clip on userInfoAnimation for Play to find it.
			userInfoAnimation.Play("UserInfo_Enter");
		}
		//	コールバック
		if(null != callbackOpenUserInfo){
			callbackOpenUserInfo();
		}
	}
	public void OnEventCloseUserInfo()
	{
		//	アニメーション
		if(null != userInfoAnimation){
			// Only the exit clip starts here; the panel stays active until OnEventOutUserInfo
			// runs.
			userInfoAnimation.Play("UserInfo_Out");
		}
		//	コールバック
		if(null != callbackCloseUserInfo){
			callbackCloseUserInfo();
		}
	}
	public void OnEventOutUserInfo()
	{
		//	error check
		if(null != userInfoObject){
			userInfoObject.gameObject.SetActive(false);
		}
	}
	public void OnEventBackButton()
	{
		if(null != callbackBackButton){
			callbackBackButton();
		}
	}
	public void OnEventEasyButton()
	{
		if(null != callbackEasyButton){
			callbackEasyButton();
		}
	}
	public void OnEventNormalButton()
	{
		if(null != callbackNormalButton){
			callbackNormalButton();
		}
	}
	public void OnEventHardButton()
	{
		if(null != callbackHardButton){
			callbackHardButton();
		}
	}
	public void OnEventPatternA()
	{
		// The four pattern markers act as a radio group: after each pattern handler exactly the
		// chosen marker is on among those assigned, and the delegate fires only after the visuals
		// are updated.
		if(null != selectedPatternA){
			selectedPatternA.SetActive(true);
		}
		if(null != selectedPatternB){
			selectedPatternB.SetActive(false);
		}
		if(null != selectedPatternC){
			selectedPatternC.SetActive(false);
		}
		if(null != selectedPatternR){
			selectedPatternR.SetActive(false);
		}
		if(null != callbackSelectedPatternA){
			callbackSelectedPatternA();
		}
	}
	public void OnEventPatternB()
	{
		if(null != selectedPatternA){
			selectedPatternA.SetActive(false);
		}
		if(null != selectedPatternB){
			selectedPatternB.SetActive(true);
		}
		if(null != selectedPatternC){
			selectedPatternC.SetActive(false);
		}
		if(null != selectedPatternR){
			selectedPatternR.SetActive(false);
		}
		if(null != callbackSelectedPatternB){
			callbackSelectedPatternB();
		}
	}
	public void OnEventPatternC()
	{
		if(null != selectedPatternA){
			selectedPatternA.SetActive(false);
		}
		if(null != selectedPatternB){
			selectedPatternB.SetActive(false);
		}
		if(null != selectedPatternC){
			selectedPatternC.SetActive(true);
		}
		if(null != selectedPatternR){
			selectedPatternR.SetActive(false);
		}
		if(null != callbackSelectedPatternC){
			callbackSelectedPatternC();
		}
	}
	/// <summary>
	/// The R marker goes with callbackSelectedPatternRandom, so this handler reports the random
	/// choice.
	/// </summary>
	public void OnEventPatternR()
	{
		if(null != selectedPatternA){
			selectedPatternA.SetActive(false);
		}
		if(null != selectedPatternB){
			selectedPatternB.SetActive(false);
		}
		if(null != selectedPatternC){
			selectedPatternC.SetActive(false);
		}
		if(null != selectedPatternR){
			selectedPatternR.SetActive(true);
		}
		if(null != callbackSelectedPatternRandom){
			callbackSelectedPatternRandom();
		}
	}
	public void OnEventClosePopupButton()
	{
		if(null != callbackClosePopupButton){
			callbackClosePopupButton();
		}
	}
	public void OnEventUserInfoGooglePlay()
	{
		if(null!=callbackUserInfoEventGooglePlay){
			callbackUserInfoEventGooglePlay();
		}
	}
	public void OnEventUserInfoSNS()
	{
		if(null!=callbackUserInfoEventSNS){
			callbackUserInfoEventSNS();
		}
	}
	public void OnEventUserInfoHomepage()
	{
		if(null!=callbackUserInfoEventHomepage){
			callbackUserInfoEventHomepage();
		}
	}
	public void OnEventOpenShopMenu()
	{
		if(null!=callbackOpenShopMenuButton){
			callbackOpenShopMenuButton();
		}
	}
	public void OnEventCloseShopMenu()
	{
		if(null!=callbackCloseShopMenuButton){
			callbackCloseShopMenuButton();
		}
	}
	public void OnEventGetRecord()
	{
		if(null!=callbackGetRecord){
			callbackGetRecord();
		}
	}
	//	Unity関数
	void Update()
	{
		// Resizes the DJ symbol on the first frame only; later sprite changes through SetDJSymbol
		// are not resized again by this method.
		if(true == this.whetherTheFirstUpdateProcess){
			if(null != djSymbolSprite){
				djSymbolSprite.MakePixelPerfect();
			}
			this.whetherTheFirstUpdateProcess = false;
		}
	}
	/// <summary>
	/// Starts true and is cleared by the first Update, so that block runs once per instance.
	/// </summary>
	private bool whetherTheFirstUpdateProcess = true;
}
