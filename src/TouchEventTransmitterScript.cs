/*
 * Turns pointer input into named messages for a receiver object. Each LateUpdate casts a ray from
 * the camera through the mouse in the Windows editor, or through each touch elsewhere, and tracks
 * whether it hits this object's BoxCollider. Hover-over is sent on entering, or on every frame
 * when continuallyHoverEvent is set, while OnPress sends press or release. Send delivers each
 * message through SendMessage, passing delegateFactorName when it is set.
 */
using UnityEngine;

public class TouchEventTransmitterScript : MonoBehaviour
{
	// The camera that references the touch event
	protected	Camera						targetCamera_;
	
	// About touch event
	protected	RaycastHit					hitInfo_;
	protected	Ray							targetRay_;
	protected	BoxCollider					cashedEventCollider_;
	/// <summary>
	/// True while the mouse or a touch is over cashedEventCollider_, and it gates release messages
	/// in OnPress.
	/// </summary>
	protected	bool						isHovered_;
	
	
	[SerializeField]
	public string						pressDelegateName		= "OnEventPress";
	
	[SerializeField]
	public string						hoverOverDelegateName	= "OnEventHoverOver";
	
	[SerializeField]
	public string						releaseDelegateName		= "OnEventRelease";
	
	// When the object is release, you can enable/disable to transmit.
	// Nevertheless inside of the collider of the object
	// If true, you can transmit even if the object is released
	[SerializeField]
	public bool							allowOutsideRelease		= false;
	
	[SerializeField]
	public bool							continuallyHoverEvent	= false;
	
	[SerializeField]
	public GameObject					touchEventRecever		= null;
	
	[SerializeField]
	public string						delegateFactorName		= string.Empty;
	
	protected virtual void Start()
	{
	}
	
	protected virtual void LateUpdate()
	{
		// クオリティ設定未確定のため２回目の起動が起こらない対応
		if( null == targetCamera_ || null == cashedEventCollider_ ) {
			// Retries the camera and collider lookup each frame until both are found, and nothing
			// is raycast before then.
			OnEnable();
		}
		if( null == targetCamera_ || null == cashedEventCollider_ ) {
			return;
		}
		
		// エディタの場合のみマウスでできるようにしてほしい
		if( RuntimePlatform.WindowsEditor == Application.platform ) {
			
			targetRay_          = targetCamera_.ScreenPointToRay( Input.mousePosition );
			Physics.Raycast( targetRay_, out hitInfo_ );
			// A miss leaves hitInfo_ without a collider, which counts as not hovered.
			if( null == hitInfo_.collider ) {
				isHovered_	= false;
				return;
			}
			if( hitInfo_.collider.Equals( cashedEventCollider_ ) ) {
				if( continuallyHoverEvent ) {
					isHovered_	= true;
					Send( hoverOverDelegateName );
				}
				else {
					if( isHovered_ ) {
					}
					else {
						isHovered_	= true;
						Send( hoverOverDelegateName );
					}
				}
			}
			else {
				isHovered_	= false;
			}
		}
		else {
			if( 0 >= Input.touchCount ) {
				isHovered_	= false;
				return;
			}
			
			// The flag only holds while some touch is over this collider, and hover-over is sent
			// once when one comes onto it, unless continuallyHoverEvent is set.
			bool wasHovered	= isHovered_;
			isHovered_	= false;
			for( int i = 0; Input.touchCount > i; ++ i ) {
				
				targetRay_          = targetCamera_.ScreenPointToRay( Input.GetTouch(i).position );
				Physics.Raycast( targetRay_, out hitInfo_ );
				if( null == hitInfo_.collider ) {
					continue;
				}
				if( hitInfo_.collider.Equals( cashedEventCollider_ ) ) {
					if( continuallyHoverEvent ) {
						isHovered_	= true;
						Send( hoverOverDelegateName );
						break;
					}
					else {
						if( wasHovered ) {
							isHovered_	= true;
							break;
						}
						else {
							isHovered_	= true;
							Send( hoverOverDelegateName );
							break;
						}
					}
				}
			}
		}
	}
	
	protected virtual void Send( string _delegateName ) {
		if( string.IsNullOrEmpty( _delegateName ) ) {
			return;
		}
		if( touchEventRecever == null ) {
			return;
		}
		// With RequireReceiver, Unity logs an error when the receiver has no method of that name.
		if( string.IsNullOrEmpty( delegateFactorName ) ) {
			// Delegate method pattern.
			touchEventRecever.SendMessage( _delegateName, null, SendMessageOptions.RequireReceiver );
		}
		else {
			touchEventRecever.SendMessage( _delegateName, delegateFactorName, SendMessageOptions.RequireReceiver );
		}
	}
	
	protected virtual void OnEnable()
	{
		if( null == targetCamera_ ) {
			SetCamera_();
		}
		if( null == cashedEventCollider_ ) {
			SetCollider_();
		}
	}
	
	/// <summary>
	/// Without allowOutsideRelease, a release is sent only if the pointer was over the collider at
	/// the last LateUpdate.
	/// </summary>
	protected virtual void OnPress( bool isPressed ) {
		if( enabled ) {
			if( !isPressed ) {
				if( allowOutsideRelease ) {
					Send( releaseDelegateName );
				}
				else {
					if( isHovered_ ) {
						Send( releaseDelegateName );
					}
				}
			}
			else {
				Send( pressDelegateName );
			}
		}
	}
	
	protected void SetCamera_() {
		targetCamera_	= AppReference.GetCamera( gameObject );
		if( null == targetCamera_ ) {
			Log.OutputError( "TouchEventTransmitterScript :: SetCamera_ : Can not found "
							 +LayerMask.LayerToName( gameObject.layer ) +" Camera." );
			return;
		}
	}
	
	protected void SetCollider_() {
		cashedEventCollider_	= gameObject.GetComponent<BoxCollider>();
		if( null == cashedEventCollider_ ) {
			Log.OutputError( "TouchEventTransmitterScript :: SetCollider_ : Can not found Box Collider." );
			return;
		}
		// A collider that is not a trigger is still kept in cashedEventCollider_, so only the
		// error is logged.
		if( !cashedEventCollider_.isTrigger ) {
			Log.OutputError( "TouchEventTransmitterScript :: SetCollider_ : The Box Collider is not a trigger." );
			return;
		}
	}
}
