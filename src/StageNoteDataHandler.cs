/*
 * Loads a chart of notes from an XML text resource, turns each note's time into nested judgement
 * windows, reveals notes as music time advances, and grades touches against those windows. The
 * timing settings and per-type tables must be set before Initialize, because Initialize parses
 * every Note element into listNoteData_ in file order and then derives all timelines once. Each
 * frame, AppearanceProgress moves a forward-only cursor that marks notes as ready to appear, and
 * it reports the end of the chart once. Touches that callers pass to EnqueueTouchEvent are
 * buffered until TouchEventProgress replays them through the graders for each note type. The
 * graders write results back into the list and announce them through the public callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class StageNoteDataHandler : Singleton<StageNoteDataHandler> {

	//! ノート設定値
	private const float defaultSyncValue_ = 0.3f;	//!< 音とノーツ出現の同期比率
	
	//! ノートデータ
	int targetNoteIndex_ = 0;						//!< 現在参照しているノートのインデックス
	/// <summary>
	/// Notes are stored in file order. Because of how SetNoteData_ assigns ids, a stored note's id
	/// equals its index in this list. AppearanceProgress depends on this order running by time.
	/// </summary>
	List<StageNoteData> listNoteData_ = new List<StageNoteData>();					//!< ノートの情報
	/// <summary>
	/// Pairs a note index with the touch state reported for that note, so touches can be gathered
	/// at any time and judged later in one pass.
	/// </summary>
	private struct TouchEventData {
		public int noteIndex;
		public AppReference.eNoteTouchState touchState;
		public TouchEventData(int _noteIndex, AppReference.eNoteTouchState _touchState)
		{
			noteIndex	= _noteIndex;
			touchState	= _touchState;
		}
	}
	/// <summary>
	/// EnqueueTouchEvent fills this queue and TouchEventProgress empties it, keeping the events in
	/// the order they arrived.
	/// </summary>
	Queue<TouchEventData> queTouchEventData_ = new Queue<TouchEventData>();
	
	//! 判定
	Dictionary<AppReference.eNoteType, NoteDetermineTable> dicNoteDetermineTable_ = new Dictionary<AppReference.eNoteType, NoteDetermineTable>();
	/// <summary>
	/// Each callback receives the note by ref. The grader then stores whatever the callback left in
	/// that variable back into the list.
	/// </summary>
	public AppReference.Delegate_void_NoteData callbackHoldDetermineStart;	//!< ホールドノーツ判定が開始された時に呼ばれるコールバック
	public AppReference.Delegate_void_NoteData callbackHoldDetermine;		//!< ホールドノーツ判定中に呼ばれるコールバック
	public AppReference.Delegate_void_NoteData callbackHitDetermine;		//!< ヒットノーツ判定中に呼ばれるコールバック
	public AppReference.Delegate_void_NoteData callbackDetermine;			//!< 判定時に呼ばれるコールバック
	public AppReference.Delegate_void_float callbackEndOfNoteData;			//!< 譜面の終わりを検知した時に呼ばれるコールバック
	float headDeterminationRatio_	= 0.5f;	//!< ヘッドの長さに対する判定の長さの割合
	float tailDetermainationRatio_	= 0.5f;	//!< テールの長さに対する判定の長さの割合
	/// <summary>
	/// determinationTerm_ and the two ratios below set the window lengths before and after a note's
	/// time. Only SetNoteTimeData_ reads them, and only during Initialize.
	/// </summary>
	float determinationTerm_		= 1.0f;	//!< ノートの判定の時間
	/// <summary>
	/// Initialize replaces this with the default plus a float read from EncryptedPlayerPrefs. The
	/// value is added to each head's time, and to each matched tail's time, before the windows are
	/// derived.
	/// </summary>
	float syncValue_				= defaultSyncValue_;	//!< ノートの出現する時間をずらすための値
	
	public StageNoteDataHandler()
	{
	}

	//! ノートの判定に関する情報をセットする
	public void SetNoteDetermineTable(AppReference.eNoteType _noteType, float _headGoodRatio, float _headGreatRatio, float _headExcellentRatio, float _tailExcellentRatio, float _tailGreatRatio, float _tailGoodRatio)
	{
		// The head ratios are given from the outer band inward, and the tail ratios from the inner
		// band outward. Each ratio scales only its own band, and SetNoteTimeData_ stacks the bands
		// one after another.
		NoteDetermineTable table = new NoteDetermineTable();
		table.headGoodRatio			= _headGoodRatio;
		table.headGreatRatio		= _headGreatRatio;
		table.headExcellentRatio	= _headExcellentRatio;
		table.tailGoodRatio			= _tailGoodRatio;
		table.tailGreatRatio		= _tailGreatRatio;
		table.tailExcellentRatio	= _tailExcellentRatio;
		// Removing first means a type's table can be set again without Add throwing on the
		// duplicate key.
		if(dicNoteDetermineTable_.ContainsKey(_noteType))
		{
			dicNoteDetermineTable_.Remove(_noteType);
		}
		dicNoteDetermineTable_.Add(_noteType, table);
	}

	//! ノートの判定を開始するタイミング
	public void SetNoteDetermineStartTime(float _startValue, float _headRatio, float _tailRatio) {
		// Notes already in the list keep their timelines. Only the next Initialize uses the new
		// values.
		determinationTerm_				= _startValue;
		headDeterminationRatio_			= _headRatio;
		tailDetermainationRatio_		= _tailRatio;
	}
	
	public NoteDetermineTable GetNoteDetermineTable(AppReference.eNoteType _noteType)
	{
		// If the type has no table, TryGetValue overwrites result with the default value, so the
		// freshly constructed table is not what gets returned.
		NoteDetermineTable result = new NoteDetermineTable();
		dicNoteDetermineTable_.TryGetValue(_noteType, out result);
		return result;	
	}


	void SetNotePatternInformation_(ref XmlReader reader)
	{
		while (reader.MoveToNextAttribute()) {
			switch (reader.Name) {
			case "Type":break;	// ＊
			case "BPM":break;	// ＊
			}
		}
	}

	void SetNoteData_(ref XmlReader reader)
	{
		// Attributes missing from the element leave those fields as the new StageNoteData was
		// constructed.
		StageNoteData noteData = new StageNoteData();
		bool success = true;
		while (reader.MoveToNextAttribute()) 
		{
			switch (reader.Name) 
			{
			case "Type":
				// If any setter rejects its value, success becomes false and the note is dropped.
				// If the text is not a number, int.Parse throws, which aborts Initialize.
				success &= noteData.SetType(int.Parse(reader.Value));
				break;
			case "MapID":
				success &= noteData.SetPosition(int.Parse(reader.Value));
				break;
			case "NoteDir":
				success &= noteData.SetDirection(int.Parse(reader.Value));
				break;
			case "NoteTime":
				// Parsing with the invariant culture keeps '.' as the decimal mark whatever the
				// device locale.
				noteData.fixedTime = float.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
				break;
			case "NoteTerm":
				// For most types, SetNoteTimeData_ overwrites this value with the end of the
				// judgement. Only hold and hit heads without a matching tail read it first.
				noteData.sustainedTime = float.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
				break;
			}
		}
		// The id is taken from Count before the Add, and dropped notes are never added. So each
		// stored note's id matches its list position, and the FindIndex searches in
		// SetNoteTimeData_ rely on that.
		noteData.id = listNoteData_.Count;	// リスト内でのインデックスをセットしておく
		if(success)
		{
			listNoteData_.Add(noteData);
		}
	}
	void SetNoteTimeData_(ref StageNoteData _targetData)
	{
		// Each field this method updates belongs to the referenced note object itself, so the
		// changes show up in listNoteData_.
		NoteDetermineTable table = GetNoteDetermineTable(_targetData.typeValue);

		if(_targetData == null)
		{
			return;
		}

		switch(_targetData.typeValue)
		{
		case AppReference.eNoteType.normal:
			// Example: with determinationTerm_ 1.0 and head ratio 0.5, headTerm is 0.5. A loaded
			// time of 2.0 plus a syncValue_ of 0.3 gives fixedTime 2.3, so appearanceTime is 1.8.
			_targetData.fixedTime			+= syncValue_;
			float headTerm					= determinationTerm_ * headDeterminationRatio_;	// 前タイミングの判定の長さ
			_targetData.appearanceTime		= _targetData.fixedTime - headTerm;				// ノーツの出現時間
			// The bands stack outward. With excellent 0.2, great 0.3 and good 0.5, the timelines
			// are 2.3−0.1=2.2, then 2.2−0.15=2.05, then 2.05−0.25=1.8. When the ratios sum to 1,
			// headGood meets appearanceTime.
			_targetData.headExcellentTimeline = _targetData.fixedTime - headTerm * table.headExcellentRatio;
			_targetData.headGreatTimeline	= _targetData.headExcellentTimeline	- headTerm * table.headGreatRatio;
			_targetData.headGoodTimeline	= _targetData.headGreatTimeline		- headTerm * table.headGoodRatio;

			float tailTerm					= determinationTerm_ * tailDetermainationRatio_;	// 後タイミングの判定の長さ
			// With tail ratio 0.5, sustainedTime is 2.8. The same ratios give a tailExcellent of
			// 2.4, a tailGreat of 2.55 and a tailGood of 2.8.
			_targetData.sustainedTime		= _targetData.fixedTime + tailTerm;					// ノーツの最長の判定時間
			_targetData.tailExcellentTimeline = _targetData.fixedTime + tailTerm * table.tailExcellentRatio;
			_targetData.tailGreatTimeline	= _targetData.tailExcellentTimeline	+ tailTerm * table.tailGreatRatio;
			_targetData.tailGoodTimeline	= _targetData.tailGreatTimeline		+ tailTerm * table.tailGoodRatio;
			break;

		case AppReference.eNoteType.slide:
			// A slide note is timed exactly like a normal note.
			_targetData.fixedTime			+= syncValue_;
			float slideHeadTerm				= determinationTerm_ * headDeterminationRatio_;	// 前タイミングの判定の長さ
			_targetData.appearanceTime		= _targetData.fixedTime - slideHeadTerm;		// ノーツの出現時間
			_targetData.headExcellentTimeline = _targetData.fixedTime - slideHeadTerm * table.headExcellentRatio;
			_targetData.headGreatTimeline	= _targetData.headExcellentTimeline	- slideHeadTerm * table.headGreatRatio;
			_targetData.headGoodTimeline	= _targetData.headGreatTimeline		- slideHeadTerm * table.headGoodRatio;
			
			float slideTailTerm				= determinationTerm_ * tailDetermainationRatio_;	// 後タイミングの判定の長さ
			_targetData.sustainedTime		= _targetData.fixedTime + slideTailTerm;			// ノーツの最長の判定時間
			_targetData.tailExcellentTimeline = _targetData.fixedTime + slideTailTerm * table.tailExcellentRatio;
			_targetData.tailGreatTimeline	= _targetData.tailExcellentTimeline	+ slideTailTerm * table.tailGreatRatio;
			_targetData.tailGoodTimeline	= _targetData.tailGreatTimeline		+ slideTailTerm * table.tailGoodRatio;
			break;

		case AppReference.eNoteType.holdHead:	// 頭だけ更新したあと、テール側も更新する
			_targetData.fixedTime			+= syncValue_;
			float holdHeadTerm				= determinationTerm_ * headDeterminationRatio_;	// 前タイミングの判定の長さ
			_targetData.appearanceTime		= _targetData.fixedTime - holdHeadTerm;			// ノーツの出現時間
			_targetData.headExcellentTimeline = _targetData.fixedTime - holdHeadTerm * table.headExcellentRatio;
			_targetData.headGreatTimeline	= _targetData.headExcellentTimeline	- holdHeadTerm * table.headGreatRatio;
			_targetData.headGoodTimeline	= _targetData.headGreatTimeline		- holdHeadTerm * table.headGoodRatio;
			
			// The search runs forward from this head's own index for the first holdTail at the
			// same position, so a tail must come after its head in the file.
			AppReference.eNotePosition posVal = _targetData.positionValue;
			int tailIndex	= listNoteData_.FindIndex(_targetData.id,
				                                      delegate(StageNoteData item)
				                                      {
														return item.typeValue == AppReference.eNoteType.holdTail	&&
															   item.positionValue == posVal;
													  }
			);

			if(-1 < tailIndex)	// テールがあるなら
			{
				// The tail's time is shifted here, and the holdTail case below does not shift it,
				// so the tail gets the sync offset only through its head.
				listNoteData_[tailIndex].fixedTime += syncValue_;
				float holdTailTerm				= determinationTerm_ * tailDetermainationRatio_;// 後タイミングの判定の長さ
				// Example: a tail loaded at 3.0 becomes 3.3, and a tailTerm of 0.5 gives
				// sustainedTime 3.8. The tail bands are measured from the tail, not from the head.
				_targetData.sustainedTime		= listNoteData_[tailIndex].fixedTime + holdTailTerm;			// ノーツの最長の判定時間
				_targetData.tailExcellentTimeline = listNoteData_[tailIndex].fixedTime + holdTailTerm * table.tailExcellentRatio;
				_targetData.tailGreatTimeline	= _targetData.tailExcellentTimeline	+ holdTailTerm * table.tailGreatRatio;
				_targetData.tailGoodTimeline	= _targetData.tailGreatTimeline		+ holdTailTerm * table.tailGoodRatio;
			}
			else	// テールがなかった時
			{
				// With no tail, the length is the loaded sustainedTime, the note's NoteTerm.
				float fallbackTailTerm			= _targetData.sustainedTime;
				_targetData.sustainedTime		= _targetData.fixedTime + fallbackTailTerm;
				_targetData.tailExcellentTimeline = _targetData.fixedTime + fallbackTailTerm * table.tailExcellentRatio;
				_targetData.tailGreatTimeline	= _targetData.tailExcellentTimeline	+ fallbackTailTerm * table.tailGreatRatio;
				_targetData.tailGoodTimeline	= _targetData.tailGreatTimeline		+ fallbackTailTerm * table.tailGoodRatio;
			}
			break;

		case AppReference.eNoteType.holdTail:	// 時間はholdHeadで更新
			// Marking the tail as determined at load makes SetNoteDetermine_ skip it and makes
			// IsDetermined report it as done, while the head carries all the timing.
			_targetData.noteState = AppReference.eNoteState.isDetermined;
			break;

		case AppReference.eNoteType.hitHead:	// 頭だけ更新したあと、テール側も更新する
			// A hit head is timed the same way as a hold head, except that it pairs with the next
			// hitTail at the same position.
			_targetData.fixedTime			+= syncValue_;
			float hitHeadTerm				= determinationTerm_ * headDeterminationRatio_;	// 前タイミングの判定の長さ
			_targetData.appearanceTime		= _targetData.fixedTime - hitHeadTerm;			// ノーツの出現時間
			_targetData.headExcellentTimeline = _targetData.fixedTime - hitHeadTerm * table.headExcellentRatio;
			_targetData.headGreatTimeline	= _targetData.headExcellentTimeline	- hitHeadTerm * table.headGreatRatio;
			_targetData.headGoodTimeline	= _targetData.headGreatTimeline		- hitHeadTerm * table.headGoodRatio;
			
			AppReference.eNotePosition hitPosVal = _targetData.positionValue;
			int hitTailIndex	= listNoteData_.FindIndex(_targetData.id,
			    delegate(StageNoteData item)
				{
					return item.typeValue == AppReference.eNoteType.hitTail	&&
						   item.positionValue == hitPosVal;
				}
			);
			
			if(-1 < hitTailIndex)	// テールがあるなら
			{
				listNoteData_[hitTailIndex].fixedTime += syncValue_;
				float hitTailTerm				= determinationTerm_ * tailDetermainationRatio_;// 後タイミングの判定の長さ
				_targetData.sustainedTime		= listNoteData_[hitTailIndex].fixedTime + hitTailTerm;			// ノーツの最長の判定時間
				_targetData.tailExcellentTimeline = listNoteData_[hitTailIndex].fixedTime + hitTailTerm * table.tailExcellentRatio;
				_targetData.tailGreatTimeline	= _targetData.tailExcellentTimeline	+ hitTailTerm * table.tailGreatRatio;
				_targetData.tailGoodTimeline	= _targetData.tailGreatTimeline		+ hitTailTerm * table.tailGoodRatio;
			}
			else	// テールがなかった時
			{
				// This uses the same fallback as the hold head. For example, fixedTime 2.3 and a
				// NoteTerm of 1.2 give sustainedTime 3.5.
				float hitFallbackTailTerm			= _targetData.sustainedTime;
				_targetData.sustainedTime		= _targetData.fixedTime + hitFallbackTailTerm;
				_targetData.tailExcellentTimeline = _targetData.fixedTime + hitFallbackTailTerm * table.tailExcellentRatio;
				_targetData.tailGreatTimeline	= _targetData.tailExcellentTimeline	+ hitFallbackTailTerm * table.tailGreatRatio;
				_targetData.tailGoodTimeline	= _targetData.tailGreatTimeline		+ hitFallbackTailTerm * table.tailGoodRatio;
			}
			break;

		case AppReference.eNoteType.hitTail:	// 時間はhitHeadで更新
			_targetData.noteState = AppReference.eNoteState.isDetermined;
			break;
		}
	}

	//! ノートデータを時間が早い順にループさせて読み込んで格納する
	public bool Initialize(string _notePatternFilePath, float _determinedTiming) {
		
		// 初期化
		listNoteData_.Clear();
		// Resetting the cursor lets AppearanceProgress walk the new chart from the start and
		// report its end again.
		targetNoteIndex_ = 0;
		
		// Resources.Load takes a path inside a Resources folder without an extension. A missing
		// asset, or one that is not a TextAsset, leaves asset null.
		TextAsset asset = Resources.Load(_notePatternFilePath) as TextAsset;
		if(null == asset)	// なかったら戻る
		{
			// The list has already been cleared at this point, so later calls see zero notes.
			return false;
		}
		
		StringReader stringReader = new StringReader(asset.text);
		XmlReader reader = XmlReader.Create(stringReader);
		while (reader.Read()) 
		{
			switch (reader.Name) {
			case "NoteSave":	// ノートのパターン情報
				SetNotePatternInformation_(ref reader);
				break;
				
			case "Note":	// 1ノートの情報
				SetNoteData_(ref reader);
				break;
			}
		}
		
		// This must run before the timing loop, which adds syncValue_ to each head. The stored
		// float shifts every note by the same amount.
		syncValue_ = defaultSyncValue_ + EncryptedPlayerPrefs.GetFloat("E3JG8NVT");
		
		// データをノート派別に詳細を算出
		for (int indexData = 0, countData = listNoteData_.Count; indexData < countData; indexData++) {
			StageNoteData noteData = listNoteData_[indexData];
			// StageNoteData is a reference type, as GetNoteData returning null shows, so timing
			// the local variable changes the note in the list.
			SetNoteTimeData_(ref noteData);
		}

		reader.Close();
		stringReader.Close();
		return true;
	}

	//! ノートの表示処理
	public void AppearanceProgress(float _currentMusicProgressTime, float _judgeTiming)
	{
		// Every note whose fixedTime minus _judgeTiming has been reached is passed. For example,
		// with _judgeTiming 1.0, a note at 2.3 is passed once music time reaches 1.3. Only notes
		// still waiting change state, but the cursor moves past all of them and never goes back.
		while(targetNoteIndex_ < listNoteData_.Count
		   && _currentMusicProgressTime >= listNoteData_[targetNoteIndex_].fixedTime - _judgeTiming)
		{
			if(listNoteData_[targetNoteIndex_].noteState == AppReference.eNoteState.waiting)
			{
				listNoteData_[targetNoteIndex_].noteState = AppReference.eNoteState.inAppearanceWaiting;
			}
			
			++targetNoteIndex_;

			// 全部表示しおkから
			if(targetNoteIndex_ == listNoteData_.Count)
			{
				if(callbackEndOfNoteData != null)
				{
					StageNoteData lastNoteData = listNoteData_[targetNoteIndex_ - 1];
					// In the default case, a normal note at 2.3 with tailGood 2.8 reports 0.5 +
					// 1.0 = 1.5.
					switch(lastNoteData.typeValue)
					{
					case AppReference.eNoteType.holdTail:
					case AppReference.eNoteType.hitTail:
						// Scans backward, down to element 0, for the nearest head of the tail's kind at
						// the same position, and reports it once.
						AppReference.eNoteType headType = AppReference.eNoteType.holdTail == lastNoteData.typeValue ? AppReference.eNoteType.holdHead : AppReference.eNoteType.hitHead;
						for(int i = targetNoteIndex_-1; i >= 0; --i)
						{
							if(listNoteData_[i].typeValue == headType &&
							   listNoteData_[i].positionValue == lastNoteData.positionValue)
							{
								// For a trailing tail, the length comes from its head. A head at
								// 2.3 with tailGood 3.8 reports 1.5, without the extra second that
								// the default case adds.
								callbackEndOfNoteData.Invoke(listNoteData_[i].tailGoodTimeline - listNoteData_[i].fixedTime);
								break;
							}
						}
						break;
						
					default:
						callbackEndOfNoteData.Invoke(lastNoteData.tailGoodTimeline - lastNoteData.fixedTime + 1.0f);
						break;
					}
				}
				break;
			}
		}
	}

	//! キューに保存されているノートのID列をもとに判定処理を実行し、
	//! 判定した結果をノートデータに格納する処理
	//! @param _currentMusicProgressTime 現在の音楽の再生時間
	public void TouchEventProgress(float _currentMusicProgressTime) {
		
		// 判定するものがないなら戻る
		if(0>= queTouchEventData_.Count)
		{
			return;
		}

		// キューを順に処理する
		for (int i = 0, count = queTouchEventData_.Count; i < count; i++) {
			TouchEventData data = queTouchEventData_.Dequeue();
			SetNoteDetermine_(_currentMusicProgressTime, data.noteIndex, data.touchState);
		}

		// キューを空にする
		queTouchEventData_.Clear();
	}

	//! 参照しているインデックスを返す
	public int GetIndex(float _time)
	{
		// Returns the first note at or after _time, comparing against the already shifted
		// fixedTime values. When no note qualifies it returns 0, which is the same value as for
		// the first note.
		for(int index = 0; index < listNoteData_.Count; ++index)
		{
			if(listNoteData_[index].fixedTime >= _time)
			{
				return index;	
			}
		}
		
		return 0;
	}

	//! ノートデータのすぅを返す
	public int GetCount()
	{
		return listNoteData_.Count;
	}

	//! ノート情報を返す
	public StageNoteData GetNoteData(int _index)
	{
		// A negative index or one past the end returns null instead of throwing.
		if(0 > _index)
		{
			return null;
		}
		
		if(null == listNoteData_)
		{
			return null;
		}
		
		if(listNoteData_.Count <= _index)
		{
			return null;
		}

		return listNoteData_[_index];
	}
		
	//! ノート情報を受け取ったインデックスにセットする
	public void SetNoteData(int _index, StageNoteData _tagetData)
	{
		// An out-of-range index is ignored without any signal to the caller.
		if(0 > _index)
		{
			return;
		}
		
		if(null == listNoteData_)
		{
			return;
		}
		
		if(listNoteData_.Count <= _index)
		{
			return;
		}
		
		listNoteData_[_index] = _tagetData;
	}
	
	//! indexを返す
	public StageNoteData GetAppearanceNoteDataByNoteSlot(AppReference.eNotePosition _positionValue) {
		
		if(null == listNoteData_)
		{
			return null;
		}

		// Returns the lowest-index note at this position that is still in inAppearanceWaiting.
		// Because of the list order, that is the earliest revealed note at the slot. Returns null
		// if there is none.
		for(int index = 0, count = listNoteData_.Count; index < count; ++index)
		{					
			if(listNoteData_[index].noteState == AppReference.eNoteState.inAppearanceWaiting)
			{
				if(listNoteData_[index].positionValue == _positionValue)
				{
					return listNoteData_[index];	
				}
			}
		}
		
		return null;
	}

	//! 受け取ったIDのノートを現在のタイミングで判定する
	//! @param _currentMusicTime 現在の音楽の再生時間
	//! @param _index 判定するノートのインデックス
	//! @param _touchValue 判定するタッチの種類
	void SetNoteDetermine_(float _currentMusicTime, int _index, AppReference.eNoteTouchState _touchValue)
	{
		if(0 > _index)
		{
			return;
		}
		
		if(null == listNoteData_)
		{
			return;
		}
		
		if(listNoteData_.Count <= _index)
		{
			return;
		}
		
		// Notes that are hidden, waiting to appear, already judged or gone are ignored. Only the
		// other states reach the graders, and this class never assigns those states.
		switch(listNoteData_[_index].noteState)
		{
		case AppReference.eNoteState.waiting:
		case AppReference.eNoteState.inAppearanceWaiting:
		case AppReference.eNoteState.isDetermined:
		case AppReference.eNoteState.disappearance:
			break;
			
		default:
			switch(listNoteData_[_index].typeValue)
			{
			case AppReference.eNoteType.normal:
				SetNormalNoteDetermine_(_currentMusicTime, _index, _touchValue);
				break;
				
			case AppReference.eNoteType.slide:
				SetSlideNoteDetermine_(_currentMusicTime, _index, _touchValue);
				break;
				
			case AppReference.eNoteType.holdHead:
				SetHoldNoteDetermine_(_currentMusicTime, _index, _touchValue);
				break;
				
			case AppReference.eNoteType.holdTail:
				listNoteData_[_index].noteState = AppReference.eNoteState.isDetermined;
				break;
				
			case AppReference.eNoteType.hitHead:
				SetHitNoteDetermine_(_currentMusicTime, _index, _touchValue);
				break;
				
			case AppReference.eNoteType.hitTail:
				listNoteData_[_index].noteState = AppReference.eNoteState.isDetermined;
				break;
			}
			break;
		}
	}

	//! 通常ノート判定処理
	//! @param _currentMusicTime 現在の音楽の再生時間
	//! @param _index 判定するノートのインデックス
	//! @param _touchValue 判定するタッチの種類
	void SetNormalNoteDetermine_(float _currentMusicTime, int _index, AppReference.eNoteTouchState _touchValue){
		
		// A normal note is graded on the first accepted touch. After that it is isDetermined, so
		// SetNoteDetermine_ skips every later event for it.
		StageNoteData refData = listNoteData_[_index];
		
		// 判定が届いていなかったら
		if(refData.headGoodTimeline > _currentMusicTime)
		{
			return;
		}
		
		// 判定が外れているもの
		if(refData.tailGoodTimeline < _currentMusicTime)
		{
			return;
		}
		
		// Both touchBegan and touchHoverOver count as a hit, so sliding onto the note grades it
		// like a tap. Other touch states leave the note unchanged.
		if(	_touchValue == AppReference.eNoteTouchState.touchBegan
		   || _touchValue == AppReference.eNoteTouchState.touchHoverOver	)
		{
			// 判定ラインに来たら判定をとる
			if(refData.headGoodTimeline <= _currentMusicTime && refData.headGreatTimeline > _currentMusicTime) {
				// With bands 1.8/2.05/2.2 and 2.4/2.55/2.8, a touch at 2.1 grades great, 2.3
				// excellent, 2.5 great and 2.7 good.
				refData.noteDetermind = AppReference.eNoteDeterminedValue.good;
			}else if(refData.headGreatTimeline <= _currentMusicTime && refData.headExcellentTimeline > _currentMusicTime) {
				refData.noteDetermind = AppReference.eNoteDeterminedValue.great;
			}else if(refData.headExcellentTimeline <= _currentMusicTime && refData.tailExcellentTimeline >= _currentMusicTime) {
				refData.noteDetermind = AppReference.eNoteDeterminedValue.excellent;
			}else if(refData.tailExcellentTimeline < _currentMusicTime && refData.tailGreatTimeline >= _currentMusicTime) {
				refData.noteDetermind = AppReference.eNoteDeterminedValue.great;
			}else if(refData.tailGreatTimeline < _currentMusicTime && refData.tailGoodTimeline >= _currentMusicTime) {
				refData.noteDetermind = AppReference.eNoteDeterminedValue.good;
			}
			
			refData.timeThatTouchBegan = _currentMusicTime;		// タッチ開始時間をセット
			refData.touchCount = 1;
			refData.noteState = AppReference.eNoteState.isDetermined;

			if(callbackDetermine != null)
			{
				callbackDetermine(ref refData);
			}
		}		
		// The note is written back on every call, even when no grade was taken.
		listNoteData_[_index] = refData;
	}
	
	//! スライドノート判定処理
	//! @param _currentMusicTime 現在の音楽の再生時間
	//! @param _index 判定するノートのインデックス
	//! @param _touchValue 判定するタッチの種類
	void SetSlideNoteDetermine_(float _currentMusicTime, int _index, AppReference.eNoteTouchState _touchValue){
		
		// A slide note is graded with the same windows and touch rules as a normal note.
		StageNoteData refData = listNoteData_[_index];
		
		// 判定が届いていなかったら
		if(refData.headGoodTimeline > _currentMusicTime)
		{
			return;
		}
		
		// 判定が外れているもの
		if(refData.tailGoodTimeline < _currentMusicTime)
		{
			return;
		}

		if(	_touchValue == AppReference.eNoteTouchState.touchBegan
		   || _touchValue == AppReference.eNoteTouchState.touchHoverOver	)
		{
			// 判定ラインに来たら判定をとる
			if(refData.headGoodTimeline <= _currentMusicTime && refData.headGreatTimeline > _currentMusicTime) {
				refData.noteDetermind = AppReference.eNoteDeterminedValue.good;
			}else if(refData.headGreatTimeline <= _currentMusicTime && refData.headExcellentTimeline > _currentMusicTime) {
				refData.noteDetermind = AppReference.eNoteDeterminedValue.great;
			}else if(refData.headExcellentTimeline <= _currentMusicTime && refData.tailExcellentTimeline >= _currentMusicTime) {
				refData.noteDetermind = AppReference.eNoteDeterminedValue.excellent;
			}else if(refData.tailExcellentTimeline < _currentMusicTime && refData.tailGreatTimeline >= _currentMusicTime) {
				refData.noteDetermind = AppReference.eNoteDeterminedValue.great;
			}else if(refData.tailGreatTimeline < _currentMusicTime && refData.tailGoodTimeline >= _currentMusicTime) {
				refData.noteDetermind = AppReference.eNoteDeterminedValue.good;
			}
			
			refData.timeThatTouchBegan = _currentMusicTime;		// タッチ開始時間をセット
			refData.touchCount = 1;
			refData.noteState = AppReference.eNoteState.isDetermined;

			if(callbackDetermine != null)
			{
				callbackDetermine(ref refData);
			}
		}		
		listNoteData_[_index] = refData;
	}
	
	//! ホールドノート判定処理
	//! @param _currentMusicTime 現在の音楽の再生時間
	//! @param _index 判定するノートのインデックス
	//! @param _touchValue 判定するタッチの種類
	void SetHoldNoteDetermine_(float _currentMusicTime, int _index, AppReference.eNoteTouchState _touchValue){
		
		// noteTouchState drives the hold: waiting, then touchBegan on the first touch inside the
		// window, then touchEnded on release, a second tap or sliding off. The window is checked
		// only at the start.
		StageNoteData refData = listNoteData_[_index];
		
		switch(refData.noteTouchState)
		{
		case AppReference.eNoteTouchState.waiting:
			if(	_touchValue == AppReference.eNoteTouchState.touchBegan
			   || _touchValue == AppReference.eNoteTouchState.touchHoverOver	)
			{
				// 判定が届いていなかったら
				if(refData.headGoodTimeline > _currentMusicTime)
				{
					return;
				}
				
				// 判定が外れているもの
				if(refData.tailGoodTimeline < _currentMusicTime)
				{
					return;
				}
				
				// 判定ラインに来たら判定をとる
				if(refData.headGoodTimeline <= _currentMusicTime && refData.headGreatTimeline > _currentMusicTime) {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.good;
				}else if(refData.headGreatTimeline <= _currentMusicTime && refData.headExcellentTimeline > _currentMusicTime) {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.great;
				}else if(refData.headExcellentTimeline <= _currentMusicTime && refData.tailExcellentTimeline >= _currentMusicTime) {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.excellent;
				}else if(refData.tailExcellentTimeline < _currentMusicTime && refData.tailGreatTimeline >= _currentMusicTime) {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.great;
				}else if(refData.tailGreatTimeline < _currentMusicTime && refData.tailGoodTimeline >= _currentMusicTime) {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.good;
				}

				// The head grade is provisional. noteState is not set to isDetermined, so later
				// events keep reaching this method until the hold ends.
				refData.timeThatTouchBegan = _currentMusicTime;		// タッチ開始時間をセット
				refData.touchCount = 1;
				refData.noteTouchState = AppReference.eNoteTouchState.touchBegan;
				
				if(callbackHoldDetermineStart != null)
				{
					callbackHoldDetermineStart(ref refData);
				}
			}
			break;
			
		case AppReference.eNoteTouchState.touchBegan:
			switch(_touchValue)
			{
			case AppReference.eNoteTouchState.touchBegan:
			case AppReference.eNoteTouchState.touchHoverOut:
				// A second touchBegan, or sliding off the note, ends the hold as a miss.
				refData.noteDetermind = AppReference.eNoteDeterminedValue.miss;
				refData.noteTouchState = AppReference.eNoteTouchState.touchEnded;
				refData.noteState = AppReference.eNoteState.isDetermined;

				if(callbackDetermine != null)
				{
					callbackDetermine(ref refData);
				}
				break;
				
			case AppReference.eNoteTouchState.touchHoverOver:
				// Fires on each hover event once music time passes the midpoint of tailGreat and
				// tailGood. For example, 3.55 and 3.8 give a midpoint of 3.675. The state stays
				// the same, so the callback can fire repeatedly.
				if((refData.tailGreatTimeline + refData.tailGoodTimeline) * 0.5f <= _currentMusicTime)
				{
					if(callbackHoldDetermine != null)
					{
						callbackHoldDetermine(ref refData);
					}
				}
				break;
				
			case AppReference.eNoteTouchState.touchEnded:
				// sustainedTime is the end of the hold's judgement, so the hold lasts sustainedTime
				// minus fixedTime; any release before headGoodTimeline plus that length is a miss.
				float holdTerm = refData.sustainedTime - refData.fixedTime;
				// Example: fixedTime 2.3 and sustainedTime 3.8 give holdTerm 1.5. With head bands
				// 1.8/2.05/2.2, a release before 3.3 misses, 3.3–3.55 is good, 3.55–3.7 great, and
				// 3.7 up to tailGood 3.8 excellent. Any later release misses.
				if(refData.headGoodTimeline + holdTerm > _currentMusicTime) {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.miss;
				}else if(refData.headGoodTimeline + holdTerm <= _currentMusicTime && refData.headGreatTimeline + holdTerm > _currentMusicTime) {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.good;
				}else if(refData.headGreatTimeline + holdTerm <= _currentMusicTime && refData.headExcellentTimeline + holdTerm > _currentMusicTime) {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.great;
				}else if(refData.headExcellentTimeline + holdTerm <= _currentMusicTime && refData.tailGoodTimeline >= _currentMusicTime) {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.excellent;
				}else {
					refData.noteDetermind = AppReference.eNoteDeterminedValue.miss;
				}
				refData.noteTouchState = AppReference.eNoteTouchState.touchEnded;
				refData.noteState = AppReference.eNoteState.isDetermined;

				if(callbackDetermine != null)
				{
					callbackDetermine(ref refData);
				}
				break;
			}
			break;
		}
		
		listNoteData_[_index] = refData;
	}

	//! ヒットノート判定処理
	//! @param _currentMusicTime 現在の音楽の再生時間
	//! @param _index 判定するノートのインデックス
	//! @param _touchValue 判定するタッチの種類
	void SetHitNoteDetermine_(float _currentMusicTime, int _index, AppReference.eNoteTouchState _touchValue){
		
		// A hit note counts repeated taps inside its window rather than ending on the first one.
		StageNoteData refData = listNoteData_[_index];
		
		// 判定が届いていなかったら
		if(refData.headGoodTimeline > _currentMusicTime)
		{
			return;
		}
		
		// 判定が外れているもの
		if(refData.tailGoodTimeline < _currentMusicTime)
		{
			return;
		}
		
		if(	_touchValue == AppReference.eNoteTouchState.touchBegan	)
		{
			// The first tap resets the count, so the increment below makes it 1. Each later tap
			// inside the window adds one and calls callbackHitDetermine again.
			if(refData.noteTouchState == AppReference.eNoteTouchState.waiting)
			{
				refData.timeThatTouchBegan = _currentMusicTime;		// タッチ開始時間をセット
				refData.touchCount = 0;
				refData.noteTouchState = AppReference.eNoteTouchState.touchBegan;
			}
			// Every accepted tap grades excellent. noteState is left unchanged, so taps keep
			// counting until tailGoodTimeline has passed.
			refData.noteDetermind = AppReference.eNoteDeterminedValue.excellent;
			refData.touchCount++;

			if(callbackHitDetermine != null)
			{
				callbackHitDetermine(ref refData);
			}
		}
		
		listNoteData_[_index] = refData;
	}

	//! キューにタッチのIDを登録する
	//! @param _index 判定するノートのインデックス
	//! @param _touchState タッチの状態
	public void EnqueueTouchEvent(int _index, AppReference.eNoteTouchState _touchState)
	{
		// The index is not checked here. SetNoteDetermine_ drops out-of-range indices when the
		// queue is replayed.
		TouchEventData data = new TouchEventData(_index, _touchState);
		queTouchEventData_.Enqueue(data);
	}

	//! 受け取ったノートIDのノートの判定が結果がでたかどうか
	public bool IsDetermined(int _noteID)
	{
		if(0 > _noteID)
		{
			return false;
		}
		
		if(null == listNoteData_)
		{
			return false;
		}
		
		if(listNoteData_.Count <= _noteID)
		{
			return false;
		}

		// Any state outside the four listed counts as determined, including isDetermined and
		// disappearance.
		switch(listNoteData_[_noteID].noteState)
		{
		case AppReference.eNoteState.waiting:
		case AppReference.eNoteState.inAppearanceWaiting:
		case AppReference.eNoteState.shouldAppear:
		case AppReference.eNoteState.sustained:
			return false;

		default:
			break;
		}

		return true;
	}

	//! 指定したIDのノートの種類を返す
	public AppReference.eNoteType GetNoteType(int _noteID) {
		// An index outside the list yields the OutOfRange sentinel instead of throwing.
		if(0 > _noteID)
		{
			return AppReference.eNoteType.OutOfRange;
		}
		
		if(null == listNoteData_)
		{
			return AppReference.eNoteType.OutOfRange;
		}
		
		if(listNoteData_.Count <= _noteID)
		{
			return AppReference.eNoteType.OutOfRange;
		}
		
		return listNoteData_[_noteID].typeValue;
	}
	
	//! 指定したIDのノートの方向を返す
	public AppReference.eNoteDirection GetNoteDirection(int _noteID) {
		// An index outside the list yields nothing as the direction.
		if(0 > _noteID)
		{
			return AppReference.eNoteDirection.nothing;
		}
		
		if(null == listNoteData_)
		{
			return AppReference.eNoteDirection.nothing;
		}
		
		if(listNoteData_.Count <= _noteID)
		{
			return AppReference.eNoteDirection.nothing;
		}

		return listNoteData_[_noteID].dirctionValue;
	}
}
