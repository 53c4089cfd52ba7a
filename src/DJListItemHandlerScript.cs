/*
 * Builds a scrolling list of DJ items under an NGUI grid. Callers queue rows with AddItem, then
 * OrganizeItem creates one copy of the listItem prefab per row, gives each the list centre and
 * half-width, and lays them out with the grid. Item touches and drags come back through
 * OnEventListItemSelected and OnEventTouchMoved, which play sounds and pass the index on to
 * onTouchEvent. RemoveAllItems empties both the queued rows and the built items, and
 * SetItemLockedState updates one built item by its row index.
 */
using UnityEngine;
using System.Collections.Generic;

public class DJListItemHandlerScript : MonoBehaviour {
	
	public UIPanel listPanel;
	
	public DJListItemScript listItem;
	
	public UICenterOnChild listCenterOnChild;
	
	// signal to control UIPanel's scale setting
	private float boundaryValue = 0f;
	
	public AppReference.Delegate_void_int onTouchEvent;
	
	UIGrid cashedListGrid_ = null;
	
	Transform cashedThisTransform_ = null;
	
	/// <summary>
	/// Rows queued by AddItem. A row's position here becomes the index its item reports when
	/// touched.
	/// </summary>
	List<DJListItemTable> listDisplayItemTable_ = new List<DJListItemTable>();
	
	/// <summary>
	/// Built items, in the same order as the rows they came from, so a list index equals the item's
	/// index.
	/// </summary>
	List<DJListItemScript> listDisplayedItem_ = new List<DJListItemScript>();
	
	/// <summary>
	/// Given to every item as the point its distance-based scaling is measured from. OrganizeItem
	/// fills it in.
	/// </summary>
	Vector3 listCenterPosition = Vector3.zero;
	
	/// <summary>
	/// Volume for drag sounds. Start sets it from the effect volume, and selecting an item drops it
	/// to float.Epsilon.
	/// </summary>
	float effectSoundVolume_ = 1f;
	
	public UIGrid listGrid
	{
		get
		{
			if ( null == cashedListGrid_)
			{
				cashedListGrid_ = GetComponent<UIGrid>();
			}
			
			if( null == cashedListGrid_)
			{
				Log.OutputError("DJListItemHandlerScript :: listGrid : Can not found UIGrid Instance");
			}
			
			return cashedListGrid_;
		} // end get
	} // end cashedListGrid_
	
	public Transform thisTransform
	{
		get
		{
			if( null == cashedThisTransform_)
			{
				cashedThisTransform_ = transform;
			}
			
			if( null == cashedThisTransform_)
			{
				Log.OutputError("DJListItemHandlerScript :: thisTransform : Can not found thisTransform");
			}
			
			return cashedThisTransform_;
		} // end get
	} // end cashedThisTransform_
	
	/// <summary>
	/// Returns the new row's index, e.g. 0 for the first row and 2 for the third.
	/// SetItemLockedState and the touch callbacks use that index later. No item is built until
	/// OrganizeItem runs.
	/// </summary>
	public int AddItem(DJListItemTable _targetData)
	{
		if(null == listDisplayItemTable_)
		{
			return AppReference.EXCEPTION_VALUE;
		}
		
		listDisplayItemTable_.Add(_targetData);
		
		return listDisplayItemTable_.Count-1;
	}
	
	public void RemoveAllItems()
	{
		// Queued table rows are cleared even when nothing has been displayed yet.
		listDisplayItemTable_.Clear();
		if(0>=listDisplayedItem_.Count)
		{
			return;
		}
		
		listDisplayedItem_.Clear();
		
		// Built items exist only after OrganizeItem, which reads listGrid at its end and so fills
		// cashedListGrid_. The loop keeps destroying child 0 until childCount is 0.
		while(cashedListGrid_.transform.childCount>0)
		{
			NGUITools.Destroy(cashedListGrid_.transform.GetChild(0).gameObject);
		}
	}
	
	public void SetItemLockedState(uint _index, bool _isLocked)
	{
		if(null == listDisplayedItem_)
		{
			return;
		}
		
		if(0>=listDisplayedItem_.Count)
		{
			return;
		}
		
		// An index past the end is ignored rather than thrown. The uint type rules out negative
		// indexes.
		if(listDisplayedItem_.Count <= _index)
		{
			return;
		}
		
		listDisplayedItem_[(int)_index].SetLockedState(_isLocked);
	}
	
	public void OrganizeItem()
	{
		if(null == listDisplayItemTable_)
		{
			return;
		}
		
		if(0 >= listDisplayItemTable_.Count)
		{
			return;
		}
		
		// If no panel is assigned, the parent's UIPanel is tried. If that also fails, the
		// screen-centre values below are used.
		if(null == listPanel)
		{
			listPanel = thisTransform.parent.GetComponent<UIPanel>();
		}
		
		// Setting 
		if(null == listPanel)
		{
			// Fallback uses the screen centre, with half the screen width as the boundary. For
			// example, 1280x720 gives centre (640, 360) and boundary 640.
			listCenterPosition.x = Screen.width*0.5f;
			listCenterPosition.y = Screen.height*0.5f;
			listCenterPosition.z = 0;
			boundaryValue = Screen.width*0.5f;
		}
		else
		{
			// With a panel, the centre is the clip region's x and y, and the boundary is half its
			// w. For example, w = 600 gives a boundary of 300.
			listCenterPosition.x = listPanel.finalClipRegion.x;
			listCenterPosition.y = listPanel.finalClipRegion.y;
			boundaryValue = listPanel.finalClipRegion.w*0.5f;
		}
		
		DJListItemScript refItem;
		
		// Each queued row gets its own item, indexed by the loop count i. This matches the index
		// AddItem returned for that row.
		for(uint i=0, count=(uint)listDisplayItemTable_.Count; i<count; i++)
		{
			/* -_-)/ 리스트 아이템 인스턴스 생성 */
			refItem = GameObject.Instantiate(listItem, Vector3.zero, Quaternion.identity) as DJListItemScript;
			
			// Unity keeps world scale when re-parenting, so localScale is reset to one after the
			// parent is set.
			refItem.transform.parent = thisTransform;
			
			// 스케일
			refItem.transform.localScale = Vector3.one;
			
			/* -_-)/ 아이템 데이터 설정 */
			refItem.Initialization(i, listDisplayItemTable_[(int)i]);
			
			refItem.boundaryValue = boundaryValue;
			refItem.listCenterPosition = listCenterPosition;
			// Wired per item, so every item's touch and drag events come back here carrying that
			// item's index.
			refItem.onTouchEvent = OnEventListItemSelected;
			refItem.onDragEvent = OnEventTouchMoved;
			
			/* -_-)/ 삽입 */			
			listDisplayedItem_.Add(refItem);
		}
		
		// Grid positions are applied once, after all items have become children.
		listGrid.Reposition();
	}
	
	
	public void OnEventTouchMoved(int _index)
	{
		// Effect Sound: one-shots, which remove themselves when they end.
        SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_category_move, effectSoundVolume_);
		SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_category_move, effectSoundVolume_);
	}
	
	public void OnEventListItemSelected(int _index)
	{
		// After any selection, later drag sounds play at the smallest positive float volume, so
		// they are in effect silent. No method here raises the volume again.
		effectSoundVolume_ = float.Epsilon;
		SingletonMonoBehaviour<AudioPlayerScript>.instance.PlayAudioOneShot(AppReference.eAudioID.eg_ui_002);
		
		// With no listener set, a selection only plays the click sound.
		if(null != onTouchEvent)
		{
			onTouchEvent(_index);
		}
	}
	
	void Start()
	{
		// Reads the global effect-sound volume once. Later changes to that setting do not reach
		// this list.
		effectSoundVolume_ = AudioPlayerScript.volumeEffectSound;
	}
}
