/*
 * Unit-level checks of StageNoteDataHandler on a seven-note chart written as a resource: reading
 * note types, directions and slots, the time it gives each note, parsing under another culture,
 * when notes appear, the end-of-chart report and judging queued touches. The constructor runs
 * before each test: it writes the chart, sets the judgement tables and start times, records every
 * judged value in determined_ and loads the chart. Touch_ puts a note into the sustained state
 * before queuing a touch, because a note in its first state does not react to touches.
 */
using System.Collections.Generic;
using System.Globalization;
using Xunit;

/// <summary>
/// Reading a chart and judging touches by their timing, with the stage's own tables.
/// </summary>
public class StageNoteDataHandlerTests : TestWorld
{
	private StageNoteDataHandler handler_;
	/// <summary>
	/// Every value passed to callbackDetermine, in the order the handler reports them.
	/// </summary>
	private List<AppReference.eNoteDeterminedValue> determined_ = new List<AppReference.eNoteDeterminedValue>();

	/// <summary>
	/// Gives each test a chart loaded from scratch and an empty determined_.
	/// </summary>
	public StageNoteDataHandlerTests()
	{
		// Notes at 2, 4, 6, 8 and 10 s; the hold runs 6 to 7, the hit 8 to 9.
		WriteResource( "Music/test/chart.xml",
			"<NoteSave Type=\"0\" BPM=\"120\">" +
			"<Note Type=\"1\" MapID=\"5\" NoteTime=\"2.0\" NoteTerm=\"0\" />" +
			"<Note NoteDir=\"1\" Type=\"2\" MapID=\"2\" NoteTime=\"4.0\" NoteTerm=\"0\" />" +
			"<Note Type=\"4\" MapID=\"1\" NoteTime=\"6.0\" NoteTerm=\"0\" />" +
			"<Note Type=\"5\" MapID=\"1\" NoteTime=\"7.0\" NoteTerm=\"0\" />" +
			"<Note Type=\"6\" MapID=\"9\" NoteTime=\"8.0\" NoteTerm=\"0\" />" +
			"<Note Type=\"7\" MapID=\"9\" NoteTime=\"9.0\" NoteTerm=\"0\" />" +
			"<Note Type=\"1\" MapID=\"5\" NoteTime=\"10.0\" NoteTerm=\"0\" />" +
			"</NoteSave>" );
		// Each note type gets its own six-value table for judging touches.
		handler_ = StageNoteDataHandler.instance;
		handler_.SetNoteDetermineTable( AppReference.eNoteType.normal, 0.200f, 0.200f, 0.600f, 0.800f, 0.100f, 0.100f );
		handler_.SetNoteDetermineTable( AppReference.eNoteType.slide, 0.100f, 0.150f, 0.750f, 0.800f, 0.100f, 0.100f );
		handler_.SetNoteDetermineTable( AppReference.eNoteType.holdHead, 0.025f, 0.050f, 0.925f, 0.925f, 0.050f, 0.025f );
		handler_.SetNoteDetermineTable( AppReference.eNoteType.hitHead, 0.000f, 0.000f, 1.000f, 1.000f, 0.000f, 0.000f );
		handler_.SetNoteDetermineStartTime( 1.0f, 0.6f, 0.4f );
		// The delegate takes its note by ref, so the lambda must name the parameter's type and ref
		// explicitly.
		handler_.callbackDetermine = ( ref StageNoteData _note ) => determined_.Add( _note.noteDetermind );
		// The path leaves off the .xml used by WriteResource; with 1.0 as the second argument,
		// note 0 written at 2.0 s reads back with fixedTime 2.3.
		Assert.True( handler_.Initialize( "Music/test/chart", 1.0f ) );
	}

	/// <summary>
	/// Marks note _index as sustained, queues one touch for it and processes the queue at _time.
	/// </summary>
	private void Touch_( int _index, AppReference.eNoteTouchState _state, float _time )
	{
		handler_.GetNoteData( _index ).noteState = AppReference.eNoteState.sustained;
		handler_.EnqueueTouchEvent( _index, _state );
		handler_.TouchEventProgress( _time );
	}

	[Fact]
	public void ReadsTheChartWithSyncedTimes()
	{
		// Seven notes, one per Note element.
		Assert.Equal( 7, handler_.GetCount() );
		Assert.Equal( AppReference.eNoteType.slide, handler_.GetNoteType( 1 ) );
		// NoteDir 1 reads as up.
		Assert.Equal( AppReference.eNoteDirection.up, handler_.GetNoteDirection( 1 ) );
		// MapID 1 reads as the leftup slot; MapID 5 is the centre slot, as the appearance test
		// shows.
		Assert.Equal( AppReference.eNotePosition.leftup, handler_.GetNoteData( 2 ).positionValue );
		Assert.Equal( 2.3f, handler_.GetNoteData( 0 ).fixedTime, 3 );
		// The hold's tail, type 5, is loaded already determined.
		Assert.Equal( AppReference.eNoteState.isDetermined, handler_.GetNoteData( 3 ).noteState );
		// Index 7 is past the end and reads as OutOfRange instead of throwing.
		Assert.Equal( AppReference.eNoteType.OutOfRange, handler_.GetNoteType( 7 ) );
		// The chart reads the same on a device whose decimal separator is a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma; loading here must still read "2.0" as two. The
		// finally block restores the culture for the rest of the test run.
		CultureInfo.CurrentCulture = new CultureInfo( "de-DE" );
		try { Assert.True( handler_.Initialize( "Music/test/chart", 1.0f ) ); }
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal( 2.3f, handler_.GetNoteData( 0 ).fixedTime, 3 );
		// A missing chart returns false and leaves no notes, even after an earlier load succeeded.
		Assert.False( handler_.Initialize( "Music/test/missing", 1.0f ) );
		Assert.Equal( 0, handler_.GetCount() );
	}

	[Fact]
	public void NotesAppearOneJudgeTimingAheadAndReportTheEnd()
	{
		float endDelay = -1.0f;
		handler_.callbackEndOfNoteData = _delay => endDelay = _delay;
		// With a second argument of 1.0, note 0 due at 2.3 is still waiting at 1.2.
		handler_.AppearanceProgress( 1.2f, 1.0f );
		Assert.Equal( AppReference.eNoteState.waiting, handler_.GetNoteData( 0 ).noteState );
		// At 1.3, which is 2.3 - 1.0, it enters appearance.
		handler_.AppearanceProgress( 1.3f, 1.0f );
		Assert.Equal( AppReference.eNoteState.inAppearanceWaiting, handler_.GetNoteData( 0 ).noteState );
		// The slot lookup returns the same note object, not a copy of it.
		Assert.Same( handler_.GetNoteData( 0 ), handler_.GetAppearanceNoteDataByNoteSlot( AppReference.eNotePosition.center ) );
		Assert.Equal( -1.0f, endDelay );
		// At 20 s every note has appeared and the end is reported once, with a delay of 1.4.
		handler_.AppearanceProgress( 20.0f, 1.0f );
		Assert.Equal( 1.4f, endDelay, 3 );

		// A chart ending on a hold or hit tail reports its head's end once, a head at index 0 too.
		WriteResource( "Music/test/hold.xml", "<NoteSave><Note Type=\"4\" MapID=\"1\" NoteTime=\"2.0\" /><Note Type=\"5\" MapID=\"1\" NoteTime=\"3.0\" /></NoteSave>" );
		// Each chart holds only a head and its tail.
		WriteResource( "Music/test/hit.xml", "<NoteSave><Note Type=\"6\" MapID=\"9\" NoteTime=\"2.0\" /><Note Type=\"7\" MapID=\"9\" NoteTime=\"3.0\" /></NoteSave>" );
		foreach( string chart in new[] { "hold", "hit" } )
		{
			List<float> ends = new List<float>();
			handler_.callbackEndOfNoteData = _delay => ends.Add( _delay );
			Assert.True( handler_.Initialize( "Music/test/" + chart, 1.0f ) );
			handler_.AppearanceProgress( 20.0f, 1.0f );
			// Assert.Single fails on zero reports or on more than one.
			Assert.Equal( 1.4f, Assert.Single( ends ), 3 );
		}
	}

	/// <summary>
	/// Note 0 is due at 2.3; each row touches it earlier or later and gives the value expected.
	/// </summary>
	[Theory]
	[InlineData( 1.65f, AppReference.eNoteDeterminedValue.empty )]
	[InlineData( 1.75f, AppReference.eNoteDeterminedValue.good )]
	[InlineData( 1.85f, AppReference.eNoteDeterminedValue.great )]
	[InlineData( 2.30f, AppReference.eNoteDeterminedValue.excellent )]
	[InlineData( 2.64f, AppReference.eNoteDeterminedValue.great )]
	[InlineData( 2.68f, AppReference.eNoteDeterminedValue.good )]
	[InlineData( 2.75f, AppReference.eNoteDeterminedValue.empty )]
	public void ANormalNoteIsJudgedByHowCloseTheTouchIs( float _time, AppReference.eNoteDeterminedValue _expected )
	{
		Touch_( 0, AppReference.eNoteTouchState.touchBegan, _time );
		Assert.Equal( _expected, handler_.GetNoteData( 0 ).noteDetermind );
		// A touch counts as determined only when its value is not empty.
		Assert.Equal( AppReference.eNoteDeterminedValue.empty != _expected, handler_.IsDetermined( 0 ) );
	}

	[Fact]
	public void ReleasesDoNotJudgeTapNotesAndWaitingNotesIgnoreTouches()
	{
		// Note 0 is left in its first state, so even a touch at its exact time 2.3 judges nothing.
		handler_.EnqueueTouchEvent( 0, AppReference.eNoteTouchState.touchBegan );
		handler_.TouchEventProgress( 2.3f );
		Assert.Equal( AppReference.eNoteDeterminedValue.empty, handler_.GetNoteData( 0 ).noteDetermind );
		// Releasing a slide note does not judge it.
		Touch_( 1, AppReference.eNoteTouchState.touchEnded, 4.3f );
		Assert.Equal( AppReference.eNoteDeterminedValue.empty, handler_.GetNoteData( 1 ).noteDetermind );
		// Moving onto the slide note at 4.3 judges it excellent, and that is the only value
		// reported.
		Touch_( 1, AppReference.eNoteTouchState.touchHoverOver, 4.3f );
		Assert.Equal( new[] { AppReference.eNoteDeterminedValue.excellent }, determined_ );
	}

	[Theory]
	[InlineData( 7.30f, AppReference.eNoteDeterminedValue.excellent )]
	[InlineData( 7.13f, AppReference.eNoteDeterminedValue.great )]
	[InlineData( 6.80f, AppReference.eNoteDeterminedValue.miss )]
	public void AHoldIsJudgedAgainWhenReleasedAtItsEndOrTooEarly( float _release, AppReference.eNoteDeterminedValue _expected )
	{
		// The hold head at index 2 is pressed on time at 6.3; the release time alone then decides
		// the value.
		Touch_( 2, AppReference.eNoteTouchState.touchBegan, 6.3f );
		Touch_( 2, AppReference.eNoteTouchState.touchEnded, _release );
		Assert.Equal( _expected, handler_.GetNoteData( 2 ).noteDetermind );
		Assert.True( handler_.IsDetermined( 2 ) );
		// Only the release reports through callbackDetermine; the press does not.
		Assert.Equal( new[] { _expected }, determined_ );
	}

	[Fact]
	public void AHoldStartsOnPressAndAHitCountsEveryPress()
	{
		int holdStarts = 0;
		int hits = 0;
		handler_.callbackHoldDetermineStart = ( ref StageNoteData _note ) => ++holdStarts;
		handler_.callbackHitDetermine = ( ref StageNoteData _note ) => ++hits;
		// Pressing the hold head starts the hold through its own callback but does not determine
		// the note.
		Touch_( 2, AppReference.eNoteTouchState.touchBegan, 6.3f );
		Assert.Equal( 1, holdStarts );
		Assert.Equal( AppReference.eNoteTouchState.touchBegan, handler_.GetNoteData( 2 ).noteTouchState );
		Assert.False( handler_.IsDetermined( 2 ) );
		// The press at 6.3 sets sustainedTime to 7.7.
		Assert.Equal( 7.7f, handler_.GetNoteData( 2 ).sustainedTime, 3 );
		// Three presses 0.1 s apart on the hit head at index 4; each one calls
		// callbackHitDetermine.
		for( int i = 0; i < 3; ++i ) Touch_( 4, AppReference.eNoteTouchState.touchBegan, 8.3f + i * 0.1f );
		Assert.Equal( 3, hits );
		Assert.Equal( 3, handler_.GetNoteData( 4 ).touchCount );
		// The hit counts every press and is judged excellent.
		Assert.Equal( AppReference.eNoteDeterminedValue.excellent, handler_.GetNoteData( 4 ).noteDetermind );
	}
}
