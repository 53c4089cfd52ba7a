/*
 * Holds one callback and one argument array for each of four touch events (press, hover over,
 * hover out and release), and calls the matching callback when its OnEvent method is called.
 */
using System;

/// <summary>
/// NUI コンポーネントのタッチイベントを NUICamera の Raycast を用いて、
/// 補足する際に使用するクラス。
/// </summary>
public class TouchEventDelegate
{
    public AppReference.Delegate_void_params pressDelegate;

    public AppReference.Delegate_void_params hoverOverDelegate;

    public AppReference.Delegate_void_params hoverOutDelegate;

    public AppReference.Delegate_void_params releaseDelegate;

    /// <summary>
    /// The caller sets the argument arrays directly, and each array is passed as is on every call,
    /// so changes to it show up in later events.
    /// </summary>
    public object[] arrayPressArg;

    public object[] arrayHoverOverArg;

    public object[] arrayHoverOutArg;

    public object[] arrayReleaseArg;

	public TouchEventDelegate()
	{
	
	}

    /// <summary>
    /// Replaces all four callbacks at once. A null callback makes its event do nothing, and the
    /// argument arrays are left unchanged.
    /// </summary>
    public void Initialization(AppReference.Delegate_void_params _pressDelegate, AppReference.Delegate_void_params _hoverOverDelegate, AppReference.Delegate_void_params _hoverOutDelegate, AppReference.Delegate_void_params _releaseDelegate)
    {
        pressDelegate = _pressDelegate;
        hoverOverDelegate = _hoverOverDelegate;
        hoverOutDelegate = _hoverOutDelegate;
        releaseDelegate = _releaseDelegate;
    }

    public void OnEventPress()
    {
        if (pressDelegate == null) { return; }

        if (arrayPressArg != null)
        {
            pressDelegate(arrayPressArg);
        }
        else
        {
            // With no arguments set, an empty array is passed, so the callback never receives
            // null.
            pressDelegate(new Object[0]);
        }
    }

    public void OnEventHoverOver()
    {
        if (hoverOverDelegate == null) { return; }

        if (arrayHoverOverArg != null)
        {
            hoverOverDelegate(arrayHoverOverArg);
        }
        else
        {
            hoverOverDelegate(new Object[0]);
        }
    }

    public void OnEventHoverOut()
    {
        if (hoverOutDelegate == null) { return; }

        if (arrayHoverOutArg != null)
        {
            hoverOutDelegate(arrayHoverOutArg);
        }
        else
        {
            hoverOutDelegate(new Object[0]);
        }
    }

    public void OnEventRelease()
    {
        if (releaseDelegate == null) { return; }

        if (arrayReleaseArg != null)
        {
            releaseDelegate(arrayReleaseArg);
        }
        else
        {
            releaseDelegate(new Object[0]);
        }
    }
}
