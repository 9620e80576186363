/*
 * Base class for dialogs. Visibility goes through an optional DialogInOut, or otherwise through
 * the GameObject's active flag. A mouse-down casts a ray against the _Buttons colliders and hands
 * the first hit's name to the overridable ButtonPressed. End-of-showing, end-of-hiding and
 * destruction are reported through Action<string> callbacks carrying the dialog's name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class TDialog : MonoBehaviour 
{
	public enum EButtonType
	{
		YES,
		NO
	}
	
	public DialogInOut _DialogInOut = null;
	/// <summary>
	/// Order matters: CheckBtnPressed returns the first collider hit in array order, not the
	/// nearest one.
	/// </summary>
	public Collider[]  _Buttons = null;
	
	public Action<string> EvDialogEndShowing;
	public Action<string> EvDialogEndHiding;
	public Action<string> EvDialogDestroyed;

	public bool _IsModal = false;
	
	public bool IsModal 
	{ 
		get { return _IsModal; }
		set { _IsModal = value; }
	}
	
	public virtual bool Visible 
	{ 
		get 
		{
			if( _DialogInOut != null )
				return _DialogInOut.Visible;
			else
				return gameObject.activeSelf;
		}
		
		// Without a DialogInOut the change is immediate, so the end callbacks fire here. With one,
		// they fire later through the hooks that Awake attaches.
		set 
		{ 
			if( _DialogInOut != null )
			{
				_DialogInOut.Visible = value;
			}
			else
			{
				gameObject.SetActive(value);
				
				if( value == true )
					EvEndShowing();
				else
					EvEndHiding();
			}
		}
	}
		
	public virtual bool IsActive
	{
		get 
		{
			if( _DialogInOut != null )
				return _DialogInOut.IsActive;
			else
				return gameObject.activeSelf;
		}
	}
	
	public virtual bool IsDraging
	{
		get { return false; }
		set { }
	}
	
	/// <summary>
	/// Subclasses that override this must call base.Awake, or the DialogInOut end notifications are
	/// never hooked.
	/// </summary>
	public virtual void Awake() 
	{	
		if( _DialogInOut != null )
		{
			_DialogInOut._EvHidingEnd += EvEndHiding;
			_DialogInOut._EvShowingEnd += EvEndShowing;
		}
	}
	
	protected virtual int CheckBtnPressed( Vector3 vPos, Camera coCamera )
	{
		// ignore clicks when dialog is hiding
		if( IsActive )
		{
			Ray ray = coCamera.ScreenPointToRay( vPos );
			RaycastHit rayHit = new RaycastHit();
			
			for( int i = 0; i < _Buttons.Length; i++ )
			{
				if( _Buttons[i].Raycast( ray, out rayHit, Mathf.Infinity ) )
				{
					return i;
				}
			}
		}
		
		// -1 when the dialog is inactive or no button collider is hit.
		return -1;
	}
	
	public virtual bool EvMouseClick( int nID, Vector3 vPos, Camera coCamera ) { return false; }
	
	public virtual bool EvMouseButtonDown( int nID, Vector3 vPos, Camera coCamera ) 
	{
		int nButtonID = CheckBtnPressed( vPos, coCamera );
		
		if( nButtonID != -1)
		{
			ButtonPressed( _Buttons[nButtonID].name, nID, vPos, coCamera );
			
			// Returning true tells the caller that the click was used by a button.
			return true;
		}
		
		return false;
	}
	
	public virtual void EvMouseButtonUp( int nID, Vector3 vPos, Camera coCamera ) { }
	
	public virtual void EvMouseButton( int nID, Vector3 vPos, Camera coCamera ) { }
		
	public virtual void EvGotFocus() {	}
	
	public virtual void EvLostFocus() {	}
	
	public virtual void EvKeyESCPressed()
	{
	}
	
	public virtual void EvEndShowing()
	{
		if( EvDialogEndShowing != null )
			EvDialogEndShowing( name );
	}
	
	public virtual void EvEndHiding()
	{
		if( EvDialogEndHiding != null )
			EvDialogEndHiding( name );
	}

	protected virtual void ButtonPressed( string strName, int nTouchID, Vector3 vPos, Camera coCamera ) 
	{
		switch (strName)
		{
			case "xxxxxx":
				break;
			
			default:
				break;
		}
	}
	
	public virtual void OnDestroy()
	{
		if( EvDialogDestroyed != null )
			EvDialogDestroyed( name );
	}

	[ContextMenu("Set Buttons")]
	public void SetButtons()
	{
		// Collects every collider in the children, then removes the dialog's own collider so it
		// cannot act as a button.
		List<Collider> lstColliders = new List<Collider>(GetComponentsInChildren<Collider>());
		
		if(lstColliders.Contains(collider))
			lstColliders.Remove(collider);
		
		_Buttons = lstColliders.ToArray();
	}
}
