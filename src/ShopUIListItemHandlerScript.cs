/*
 * Keeps a table of row data, builds one row instance per entry under this object, and lets the
 * grid on the same object lay the rows out. AddItem only appends data, and OrganizeItems turns the
 * whole table into rows. Each row's button calls OnEventListItem by name with the row's index, and
 * that call goes on to callbackListItemSelected. RemoveAllItems empties both lists and destroys
 * every child of the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopUIListItemHandlerScript : MonoBehaviour
{
    public UIPanel              listPanel;
    public ShopUIListItemScript listItem;

    public AppReference.Delegate_void_int   callbackListItemSelected;

    /// <summary>
    /// The grid is looked up once and then cached; while no UIGrid is on this object, every access
    /// logs an error and returns null.
    /// </summary>
    public UIGrid   listGrid
    {
        get
        {
            if( null == cashedListGrid_ ) cashedListGrid_ = GetComponent<UIGrid>();
            if( null == cashedListGrid_ ) Log.OutputError( "ShopUIListItemHandlerScript :: listGrid : Can not found UIGrid Instance" ); 

            return cashedListGrid_;
        }
    }

    public Transform    thisTransform
    {
        get
        {
            if( null == cashedThisTransform_ ) cashedThisTransform_ = transform;
            if( null == cashedThisTransform_ ) Log.OutputError( "ShopUIListItemHandlerScript :: thisTransform : Can not found thisTransform" );

            return cashedThisTransform_;
        }
    }

    /// <summary>
    /// These caches are filled on first access through listGrid and thisTransform.
    /// </summary>
    private UIGrid      cashedListGrid_;
    private Transform   cashedThisTransform_;

    private List< ShopUIListItemTable > listDisplayItemTable_ = new List<ShopUIListItemTable>();
    private List< ShopUIListItemScript  > listDisplayedItem_ = new List<ShopUIListItemScript >();
    /// <summary>
    /// Row objects are named with this prefix followed by their table index, so entry 2 becomes
    /// "shopListItem_2".
    /// </summary>
    private string  headName_ = "shopListItem_";

    //! Add item data in ListItemTable instance.
    /*!
      \param targetData Container of required data
      \return return index in listItemTable( -1 : Failure )
    */
    public int  AddItem( ShopUIListItemTable _targetData )
    {
        if( null == listDisplayItemTable_ )
        {
            return AppReference.EXCEPTION_VALUE;
        }

        listDisplayItemTable_.Add( _targetData );
        // The index is the position just appended; after three calls the third one returns 2.
        return listDisplayItemTable_.Count - 1;
    }

    //! Remove all items.
    /*! \fn RemoveAllItems
    */
    public void  RemoveAllItems()
    {
        // Table entries added but never organized are cleared too; with nothing displayed yet,
        // there is nothing more to remove.
        listDisplayItemTable_.Clear();
        if( 0 >= listDisplayedItem_.Count ) return;

        listDisplayedItem_.Clear();

        // Every child of the grid's transform is destroyed, not only the rows in
        // listDisplayedItem_. Because the loop always takes child 0, it ends only if each destroy
        // detaches that child at once.
        while( 0 < cashedListGrid_.transform.childCount )
        {
            NGUITools.Destroy( cashedListGrid_.transform.GetChild( 0 ).gameObject );
        }
    }

    //! Create and Put Items In UIGrid
    /*! \fn OrganizeItems
    */
    public void OrganizeItems()
    {
        if( null == listDisplayItemTable_ ) return;
        // With an empty table the method returns before it touches the panel or the grid.
        if( 0 >= listDisplayItemTable_.Count ) return;


        if( null == listPanel )
        {
            // If no panel is assigned, the UIPanel on this object's parent is used.
            listPanel = thisTransform.parent.GetComponent<UIPanel>();
        }

        for( int i = 0, count = listDisplayItemTable_.Count; i < count; ++i )
        {
            ShopUIListItemScript script;
            // Each row is a clone of the listItem template; the result is the clone's
            // ShopUIListItemScript component.
            script = Object.Instantiate( listItem, Vector3.zero, Quaternion.identity ) as ShopUIListItemScript;
            script.name = headName_ + i;
            // Parenting to this object is what makes the row a grid child; the local scale is set
            // to one after reparenting.
            script.transform.parent = thisTransform;
            script.transform.localScale = Vector3.one;
            // The handler method is passed by name as a string, so renaming OnEventListItem breaks
            // the click wiring with no compile error.
            script.Initialization( i, listDisplayItemTable_[i], this, "OnEventListItem" );

            listDisplayedItem_.Add( script );
        }

        // Lays out all current children in one pass after every row has been added.
        listGrid.Reposition();
    }

    // Delegate Function...
    /*! \fn OnEventListItem( int _index )
    */
    public void OnEventListItem( int _index )
    {
        if( null != callbackListItemSelected )
        {
            callbackListItemSelected( _index );
        }
    }

}
