using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The UI rules the screens rest on: the common popup, the fever gauge, the counting numbers and
/// a list built from table rows.
/// </summary>
public class UILayerTests : TestWorld
{
	private static T Add<T>( string _name, Transform _parent ) where T : Component
	{
		GameObject go = new GameObject( _name );
		go.transform.parent = _parent;
		return go.AddComponent<T>();
	}

	[Fact]
	public void TheCommonPopupShowsYesNoOrOkAndCallsTheChosenCallback()
	{
		ResultUIHandlerScript handler = new GameObject( "Result" ).AddComponent<ResultUIHandlerScript>();
		UICommonPopupScript popup = Add<UICommonPopupScript>( "Popup", handler.transform );
		popup.subjectLabel = Add<UILabel>( "Subject", popup.transform );
		popup.contentsLabel = Add<UILabel>( "Contents", popup.transform );
		popup.yesNoSet = new GameObject( "YesNo" );
		popup.okSet = new GameObject( "Ok" );
		popup.gameObject.SetActive( false );
		handler.commonPopupScript = popup;
		List<string> answers = new List<string>();

		handler.DisplayCommonPopupYesNo( "Sure?", () => answers.Add( "yes" ), () => answers.Add( "no" ) );
		Assert.True( popup.gameObject.activeSelf );
		Assert.True( popup.yesNoSet.activeSelf );
		Assert.False( popup.okSet.activeSelf );
		Assert.Equal( "Notice", popup.subjectLabel.text );
		Assert.Equal( "Sure?", popup.contentsLabel.text );
		popup.OnEventYes();
		popup.OnEventNo();
		popup.OnEventOk();
		handler.DisplayCommonPopupOk( "Done.", () => answers.Add( "ok" ), "Title" );
		Assert.False( popup.yesNoSet.activeSelf );
		Assert.True( popup.okSet.activeSelf );
		popup.OnEventOk();
		handler.HideCommonPopup();
		Assert.False( popup.gameObject.activeSelf );
		Assert.Equal( new[] { "yes", "no", "ok" }, answers );
	}

	[Fact]
	public void TheFeverGaugeFillsItsSegmentsInTurn()
	{
		StageUIHandlerScript handler = new GameObject( "Stage" ).AddComponent<StageUIHandlerScript>();
		handler.feverGaugeHandler = Add<StageFeverGaugeHandlerScript>( "Gauge", handler.transform );
		handler.feverGaugeHandler.maxValue = 100;
		handler.feverGaugeHandler.arrayElement = new StageFeverGaugeElementScript[4];
		for( int i = 0; i < 4; ++i )
		{
			StageFeverGaugeElementScript element = Add<StageFeverGaugeElementScript>( "Segment" + i, handler.feverGaugeHandler.transform );
			element.frameSprite = Add<UISprite>( "Frame", element.transform );
			element.gaugeSprite = Add<UISprite>( "Fill", element.transform );
			handler.feverGaugeHandler.arrayElement[i] = element;
		}
		Engine.Step();

		handler.SetFeverGauge( 60 );
		StageFeverGaugeElementScript[] segments = handler.feverGaugeHandler.arrayElement;
		Assert.Equal( new[] { true, true, true, false }, System.Array.ConvertAll( segments, s => s.IsFrameActive() ) );
		Assert.Equal( 1.0f, segments[1].gaugeSprite.alpha );
		Assert.Equal( 0.4f, segments[2].gaugeSprite.alpha, 3 );
		handler.SetFeverGauge( 500 );
		Assert.True( segments[3].IsFrameActive() );
		Assert.Equal( 1.0f, segments[3].gaugeSprite.alpha );
	}

	[Fact]
	public void ANumberCountsUpToItsValueThenReportsTheEnd()
	{
		NumberCounterScript counter = new GameObject( "Score" ).AddComponent<NumberCounterScript>();
		counter.numberScript = Add<NUINumberScript>( "Digits", counter.transform );
		counter.value = 1000;
		int ends = 0;
		counter.delegateEndOfDirection = () => ++ends;
		counter.Play();
		Engine.Run( 0.5f );
		int halfway = int.Parse( counter.numberScript.number );
		Assert.InRange( halfway, 400, 600 );
		Engine.Run( 1.0f );
		Assert.Equal( "1000", counter.numberScript.number );
		Assert.Equal( 1, ends );
	}

	[Fact]
	public void AListBuildsOneRowPerTableRowAndPassesTheTouchedIndexBack()
	{
		UIPanel panel = new GameObject( "Panel" ).AddComponent<UIPanel>();
		ShopUIListItemHandlerScript list = Add<ShopUIListItemHandlerScript>( "List", panel.transform );
		list.gameObject.AddComponent<UIGrid>();
		GameObject holder = new GameObject( "Prefabs" );
		holder.SetActive( false );
		list.listItem = Add<ShopUIListItemScript>( "Row", holder.transform );
		list.listItem.frameSprite = list.listItem.gameObject.AddComponent<UISprite>();
		list.listItem.uiButtonScript = Add<UIButton>( "Button", list.listItem.transform );
		List<int> selected = new List<int>();
		list.callbackListItemSelected = _index => selected.Add( _index );

		Assert.Equal( 0, list.AddItem( new ShopUIListItemTable( "coin", "coin_on" ) ) );
		Assert.Equal( 1, list.AddItem( new ShopUIListItemTable( "record", "record_on" ) ) );
		list.OrganizeItems();
		Assert.Equal( 2, list.transform.childCount );
		ShopUIListItemScript second = list.transform.GetChild( 1 ).GetComponent<ShopUIListItemScript>();
		Assert.Equal( "record", second.frameSprite.spriteName );
		Assert.Equal( "record_on", second.uiButtonScript.pressedSprite );
		Assert.Equal( -200.0f, second.transform.localPosition.y );
		second.uiButtonScript.gameObject.SendMessage( "OnClick", null, SendMessageOptions.RequireReceiver );
		Assert.Equal( new[] { 1 }, selected );
		list.RemoveAllItems();
		Assert.Equal( 0, list.transform.childCount );
	}
}
