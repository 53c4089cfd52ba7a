/*
 * Keeps the music-list scene's DJ rows and song rows in two in-memory lists and hands their fields
 * back by list position. Callers fill the lists with the Add methods and empty them with the
 * RemoveAll methods. The insertion order becomes the index that every getter takes. Each getter
 * checks for an empty list and for an index at or past the end, and in those cases returns
 * string.Empty or 0 instead of indexing. The chart getters turn a pattern number into one of three
 * stored chart names for one difficulty. Many public string fields start empty and are set outside
 * this class, along with the selection state.
 */
using UnityEngine;
using System;

/// <summary>
/// Data handler for MusicList scene.
/// </summary>
public class MusicListSceneDataHandler : Singleton<MusicListSceneDataHandler>
{
	/// <summary>
	/// One DJ row: category, ID, icon and list-frame sprite names, a price, and three ints for
	/// easy, normal and hard that are stored exactly as given.
	/// </summary>
	protected class DJInfo {
		public string djCategory			= string.Empty;
		public string djID					= string.Empty;
		public string djIconSpriteName		= string.Empty;
		public string listFrameSpriteName	= string.Empty;
		public int price;
		public int easy;
		public int normal;
		public int hard;

		public DJInfo(	string _djCategory, 	string _djID, 				string _djIconSpriteName, string _listFrameSpriteName, 
			int _price,			int _easy,					int _normal, int _hard) 
		{
			djCategory			= _djCategory;
			djID				= _djID;
			djIconSpriteName	= _djIconSpriteName;
			listFrameSpriteName	= _listFrameSpriteName;
			price				= _price;
			easy				= _easy;
			normal				= _normal;
			hard				= _hard;
		}
	}
	
	/// <summary>
	/// One song row: file name, ID, price, and three chart names (A, B, C) for each of the easy,
	/// normal and hard difficulties.
	/// </summary>
	protected class MusicInfo {
		public string musicFileName	= string.Empty;
		public string musicID		= string.Empty;
		public string noteEasyA		= string.Empty;
		public string noteEasyB		= string.Empty;
		public string noteEasyC		= string.Empty;
		public string noteNormalA	= string.Empty;
		public string noteNormalB	= string.Empty;
		public string noteNormalC	= string.Empty;
		public string noteHardA		= string.Empty;
		public string noteHardB		= string.Empty;
		public string noteHardC		= string.Empty;
		public int price			= 0;

		public MusicInfo(	string _musicFileName,	string _musicID, 	string _noteEasyA,	string _noteEasyB,	string _noteEasyC, 
			                	string _noteNormalA, 	string _noteNormalB, string _noteNormalC,	string _noteHardA,	string _noteHardB,	
			                  string _noteHardC,	int	_price)
		{
			musicFileName	= _musicFileName;
			musicID			= _musicID;
			noteEasyA		= _noteEasyA;
			noteEasyB		= _noteEasyB;
			noteEasyC		= _noteEasyC;
			noteNormalA		= _noteNormalA;
			noteNormalB		= _noteNormalB;
			noteNormalC		= _noteNormalC;
			noteHardA		= _noteHardA;
			noteHardB		= _noteHardB;
			noteHardC		= _noteHardC;
			price			= _price;
		}
	}	
	
	/// <summary>
	/// Readonly tag that marks this handler as belonging to the MusicList scene.
	/// </summary>
	public readonly AppReference.eSceneType type = AppReference.eSceneType.MusicList;
	
	// For BGM
	public int 		BGMInstanceID		= 0;
	/// <summary>
	/// Both lists are private, so the Add, RemoveAll and Get methods below are the only way in or
	/// out of them.
	/// </summary>
	private	System.Collections.Generic.List<DJInfo>		listDJInfo		= new System.Collections.Generic.List<DJInfo>();
	private	System.Collections.Generic.List<MusicInfo>	listMusicInfo	= new System.Collections.Generic.List<MusicInfo>();

	public string		djIconSpriteName	= string.Empty;
	
	#region MusicList_DJList_data_handler	
	// DJList.xml data header DJList
	public readonly string dataHeaderDJListFileName	= "DJList";
	
	// query DJ
	public	string	selectedDJ				= string.Empty;
	
	// DJList.xml data header category
	public	string	dataHeaderDJCategory	= string.Empty;
	public	string	dataHeaderDJID			= string.Empty;
	public	string	dataHeaderDJIconActive	= string.Empty;
	public	string	dataHeaderDJInconDeactive	= string.Empty;
	public	string	dataHeaderListFrameSpriteName	= string.Empty;
	public	string	dataHeaderDJPrice		= string.Empty;
	public	string	dataHeaderDJEasy		= string.Empty;
	public	string	dataHeaderDJNormal		= string.Empty;
	public	string	dataHeaderDJHard		= string.Empty;
	
	/// <summary>
	/// Fixed sprite name, kept apart from the settable listFrameSpriteName below.
	/// </summary>
	public	readonly	string	lockedListFrameSpriteName	= "list_lock";
	public	string	listFrameSpriteName	= string.Empty;
	
	#endregion MusicList_DJList_data_handler
	
	
	#region MusicList_MusicList_data_handler	
	
	// MusicList.xml data header category
	public	string	dataHeaderCategory				= string.Empty;
	public	string	dataHeaderMusicSubject			= string.Empty;
	public	string	dataHeaderMusicID				= string.Empty;
	public	string	dataHeaderMusicComposer			= string.Empty;
	public	string	dataHeaderMusicFile				= string.Empty;
	public	string	dataHeaderMusicNoteEasyA		= string.Empty;
	public	string	dataHeaderMusicNoteEasyB		= string.Empty;
	public	string	dataHeaderMusicNoteEasyC		= string.Empty;
	public	string	dataHeaderMusicNoteNormalA		= string.Empty;
	public	string	dataHeaderMusicNoteNormalB		= string.Empty;
	public	string	dataHeaderMusicNoteNormalC		= string.Empty;
	public	string	dataHeaderMusicNoteHardA		= string.Empty;
	public	string	dataHeaderMusicNoteHardB		= string.Empty;
	public	string	dataHeaderMusicNoteHardC		= string.Empty;
	public	string	dataHeaderMusicPrice			= string.Empty;
	#endregion MusicList_MusicList_data_handler
	
	#region MusicList_ShopList_data_handler	
	// MusicList.xml data header headerShopList	
	public readonly string dataHeaderShopListFileName		= "ShopListInfo";
	
	// MusicList.xml data header category
	public	string	dataHeaderShopGoodsID	= string.Empty;
	public	string	dataHeaderShopSpriteNameNormal	= string.Empty;
	public	string	dataHeaderShopSpriteNamePressed	= string.Empty;
	
	#endregion MusicList_ShopList_data_handler
	
	/// <summary>
	/// Fixed, readonly path pieces: "Music/" and a single slash.
	/// </summary>
	public readonly string		musicPathHead			= "Music/";
	public readonly	string		musicPathSlash			= "/";
	
	// Price flag code
	public	string		priceCodeEasy			= string.Empty;
	public	string		priceCodeNormal			= string.Empty;
	public	string		priceCodeHard			= string.Empty;
	
	/// <summary>
	/// Both start at values that match no real row or pattern case. If selectedPattern is still -1
	/// when it reaches a chart getter, the default branch returns pattern A.
	/// </summary>
	public	int				selectedIndex			= int.MinValue;
	public	int				selectedPattern			= -1;
	
	#region private_operations
	
	/// <summary>
	/// Appends a new row without checking for duplicates, so adding the same ID twice gives two
	/// entries at different indexes.
	/// </summary>
	public void AddDJInfo(	string _djCategory, 	string _djID, 				string _djIconSpriteName, string _listFrameSpriteName, 
	                        int  _price,			int _easy,					int _normal, int _hard) 
	{
		listDJInfo.Add(new DJInfo(_djCategory, _djID, _djIconSpriteName, _listFrameSpriteName, _price, _easy, _normal, _hard));
	}	
	
	/// <summary>
	/// After this call, every DJ getter returns string.Empty until rows are added again.
	/// </summary>
	public void RemoveAllDJInfo()
	{
		listDJInfo.Clear();
	}
	
	/// <summary>
	/// The first check handles an empty list and the second handles an index past the end. For
	/// example, with 3 rows, index 2 returns the third row's category and index 3 returns
	/// string.Empty.
	/// </summary>
	public string GetDJCategory(int _index) 
	{
		if(0 >= listDJInfo.Count)
			return string.Empty;
		
		if(listDJInfo.Count <= _index)
			return string.Empty;
			
		return listDJInfo[_index].djCategory;
	}

	/// <summary>
	/// Uses the same two guards as GetDJCategory, but reads the ID instead of the category.
	/// </summary>
	public  string GetDJID(int _index) 
	{
		if(0 >= listDJInfo.Count)
			return string.Empty;

		if(listDJInfo.Count <= _index)
			return string.Empty;
			
		return listDJInfo[_index].djID;		
	}	
	
	/// <summary>
	/// Appends in call order, so the nth call's row is read back with index n-1 by the song
	/// getters.
	/// </summary>
	public void AddMusicInfo(	string _musicFileName,	string _musicID, 	string _noteEasyA,	string _noteEasyB,	string _noteEasyC, 
	                         	string _noteNormalA, 	string _noteNormalB, string _noteNormalC,	string _noteHardA,	string _noteHardB,	
									string _noteHardC,	int	_price) 
	{
		listMusicInfo.Add(new MusicInfo(_musicFileName, _musicID, 	_noteEasyA,	_noteEasyB,	_noteEasyC, 
		                                _noteNormalA, 	_noteNormalB, _noteNormalC,	_noteHardA,	_noteHardB,	
		                                 _noteHardC,	_price));
	}
	
	/// <summary>
	/// After this call, every song getter returns string.Empty or 0 until rows are added again.
	/// </summary>
	public void RemoveAllMusicInfo()
	{
		listMusicInfo.Clear();
	}
	
	/// <summary>
	/// Returns string.Empty when the list is empty or the index is at or past Count.
	/// </summary>
	public string GetMusicFileName(int _index) 
	{
		if(0 >= listMusicInfo.Count)
			return string.Empty;
		
		if(listMusicInfo.Count <= _index)
			return string.Empty;
			
		return listMusicInfo[_index].musicFileName;
	}

	/// <summary>
	/// Uses the same guards as GetMusicFileName, but reads the ID.
	/// </summary>
	public string GetMusicID(int _index) 
	{
		if(0 >= listMusicInfo.Count)
			return string.Empty;
		
		if(listMusicInfo.Count <= _index)
			return string.Empty;
			
		return listMusicInfo[_index].musicID;
	}	
	
	/// <summary>
	/// A pattern value of 0, 1 or 2 selects chart A, B or C. Any other value, such as 5 or -1,
	/// falls to the default branch and gets chart A rather than an empty string.
	/// </summary>
	public string GetNoteEasy(int _index, int _patternValue) 
	{
		if(0 >= listMusicInfo.Count)
			return string.Empty;
		
		if(listMusicInfo.Count <= _index)
			return string.Empty;
		
		switch(_patternValue)
		{
			case 0:
				return listMusicInfo[_index].noteEasyA;
			
			case 1:
				return listMusicInfo[_index].noteEasyB;
				
			case 2:
				return listMusicInfo[_index].noteEasyC;

			default:
				return listMusicInfo[_index].noteEasyA;
		}		
	}
	
	/// <summary>
	/// Selects the pattern the same way as GetNoteEasy, but from the normal-difficulty charts.
	/// </summary>
	public string GetNoteNormal(int _index, int _patternValue) 
	{
		if(0 >= listMusicInfo.Count)
			return string.Empty;
		
		if(listMusicInfo.Count <= _index)
			return string.Empty;
		
		switch(_patternValue)
		{
		case 0:
			return listMusicInfo[_index].noteNormalA;
			
		case 1:
			return listMusicInfo[_index].noteNormalB;
			
		case 2:
			return listMusicInfo[_index].noteNormalC;
			
		default:
			return listMusicInfo[_index].noteNormalA;
		}		
	}	

	/// <summary>
	/// Selects the pattern the same way as GetNoteEasy, but from the hard-difficulty charts.
	/// </summary>
	public string GetNoteHard(int _index, int _patternValue) 
	{
		if(0 >= listMusicInfo.Count)
			return string.Empty;
		
		if(listMusicInfo.Count <= _index)
			return string.Empty;
		
		switch(_patternValue)
		{
		case 0:
			return listMusicInfo[_index].noteHardA;
			
		case 1:
			return listMusicInfo[_index].noteHardB;
			
		case 2:
			return listMusicInfo[_index].noteHardC;
			
		default:
			return listMusicInfo[_index].noteHardA;
		}		
	}	

	/// <summary>
	/// Returns 0 when no row exists at the index, so a missing row looks the same as a row whose
	/// price is 0.
	/// </summary>
	public int GetPrice(int _index) 
	{
		if(0 >= listMusicInfo.Count)
			return 0;
		
		if(listMusicInfo.Count <= _index)
			return 0;
			
		return listMusicInfo[_index].price;		
	}	
	#endregion private_operations
}
