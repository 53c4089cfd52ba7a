/*
 * Collects row data for a music list and turns it into on-screen rows. MusicListItemTable carries
 * one entry, AddItem queues entries, and OrganizeItem clones the listItem prefab once per queued
 * entry, initializes it and lets the UIGrid on this object lay the rows out. Each row gets a copy
 * of onTouchEvent when it is created, so the delegate must be set before OrganizeItem.
 * SetItemLockedState acts only on built rows, and RemoveAllItems clears both the queue and the
 * rows.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// item table
/// </summary>
public class MusicListItemTable
{
	public string musicTitle = string.Empty;
	public string djName = string.Empty;
	public string frameSpriteName = string.Empty;
	public int unlockPrice = 0;
	public bool isLocked = true;
	
	public MusicListItemTable(string _musicTitle
	                        , string _djName
	                        , string _frameSpriteName
	                        , int _unlockPrice
	                        , bool _isLocked )
	{
		musicTitle = _musicTitle;
		djName = _djName;
		frameSpriteName = _frameSpriteName;
		unlockPrice = _unlockPrice;
		isLocked = _isLocked;
	}
}

public class MusicListListHandlerScript : MonoBehaviour
{
	#region properties...
	// [ çﬁéÅ ]
	private UIGrid cashedListGrid_ = null;	// use listGrid
	private Transform cashedThisTransform_ = null;	// use thisTransform
	
	// [ [ì‡ïî ] ]
	private List<MusicListItemTable> listDisplayItemTable_ = new List<MusicListItemTable>();
	private List<MusicListListItemScript> listDisplayedItem_ = new List<MusicListListItemScript>();
	
	// [ inspector ]
	public MusicListListItemScript listItem = null;
	
	// [ prefabâÒë¢Ç≈çÏê¨Ç≥ÇÍÇÈÇ‡ÇÃ ]
	public AppReference.Delegate_void_int onTouchEvent = null;
	#endregion
	
	#region functions...
	public UIGrid listGrid
	{
		get
		{
			// Fetched once and cached; while no UIGrid is found, every read logs an error.
			if ( null == cashedListGrid_ ) { cashedListGrid_ = this.GetComponent<UIGrid>(); }
			if ( null == cashedListGrid_ ) { Log.OutputError("MusicListListHandlerScript :: listGrid : Can not found UIGrid Instance"); }
			return cashedListGrid_;
		}
	}
	
	public Transform thisTransform
	{
		get
		{
			if ( null == cashedThisTransform_ ) { cashedThisTransform_ = this.transform; }
			if ( null == cashedThisTransform_ ) { Log.OutputError("MusicListListHandlerScript :: thisTransform : Can not found thisTransform"); }
			return cashedThisTransform_;
		}
	}
	
	/// <summary>
	/// item
	/// </summary>
	
	// ÉäÉXÉgÇ…ÉAÉCÉeÉÄÇí«â¡Ç∑ÇÈ
	public int AddItem(MusicListItemTable _targetData)
	{
		if ( null == listDisplayItemTable_ ) return AppReference.EXCEPTION_VALUE;
		
		listDisplayItemTable_.Add(_targetData);
		// Returns the new entry's position, so the first add returns 0, which matches the row
		// index OrganizeItem later gives that entry.
		return (listDisplayItemTable_.Count - 1);
	}
	
	// ÉäÉXÉgÇ…ì¸Ç¡ÇƒÇ¢ÇÈÉAÉCÉeÉÄÇÉäÉZÉbÉgÇ∑ÇÈ
	public void RemoveAllItems()
	{
		// Table data is cleared even before any item has been drawn.
		listDisplayItemTable_.Clear();
		// With no rows built there is nothing to destroy, so only the table is cleared.
		if ( 0 >= listDisplayedItem_.Count ) return;
		
		listDisplayedItem_.Clear();
		// cashedListGrid_ is filled by now, because built rows mean OrganizeItem has already read
		// listGrid; index 0 is removed each pass because NGUITools.Destroy detaches the child at
		// once.
		while (cashedListGrid_.transform.childCount > 0) {
			NGUITools.Destroy(cashedListGrid_.transform.GetChild(0).gameObject);
		}
	}
	
	// ëŒè€ÇÃÉAÉCÉeÉÄÇÃñ¢ÉçÉbÉNèÛë‘ÇÉZÉbÉgÇ∑ÇÈ(á~èáÇ…ï¿ÇÒÇ≈Ç¢ÇÈÇ™ÅAÉÜÅ[ÉUÅ[ÇÃìsçáÇ≈ÇÕè¡ãéè¡îÔÇ™ãNÇ±ÇÈÇæÇÎÇÈÅj
	public void SetItemLockedState(uint _index, bool _isLocked)
	{
		if ( null == listDisplayedItem_ ) return;
		if ( 0 >= listDisplayedItem_.Count ) return;
		// Indexes refer to built rows, so calls made before OrganizeItem do nothing.
		if ( listDisplayedItem_.Count <= _index ) return;
		
		listDisplayedItem_[(int)_index].SetLockedState( _isLocked );
	}
	
	// í«â¡Ç≥ÇÍÇΩÉAÉCÉeÉÄÇÃï`âÊÇçsÇ§
	public void OrganizeItem()
	{
		if ( null == listDisplayItemTable_ ) return;
		if ( 0 >= listDisplayItemTable_.Count ) return;
		
		for (uint i = 0, listDataCount = (uint)listDisplayItemTable_.Count ; i < listDataCount ; i++)
		{
			// The start position is provisional; Reposition lays the rows out afterwards.
			MusicListListItemScript setObject = Instantiate(listItem
			                        	, new Vector3(0.0f, -i)
			                        	, Quaternion.identity) as MusicListListItemScript;
			setObject.index = i;
			setObject.transform.parent = this.thisTransform;
			// Reparenting keeps world scale, so local scale is reset to keep the prefab's size
			// under the grid.
			setObject.transform.localScale = Vector3.one;
			setObject.Initialization(i, listDisplayItemTable_[(int)i]);
			// The delegate is copied into each row; reassigning onTouchEvent later does not reach
			// rows that already exist.
			setObject.onTouchEvent = onTouchEvent;
			
			listDisplayedItem_.Add(setObject);
		}
		
		// ÉäÉXÉgÇÉ\Å[ÉgÇ∑ÇÈ
		listGrid.Reposition();
	}
	#endregion
}
