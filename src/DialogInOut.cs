/*
 * Base for the dialog show/hide effects: by default Visible and IsActive always report true,
 * setting Visible is ignored, and the two delegates report when showing or hiding ends.
 */
using UnityEngine;

public class DialogInOut : MonoBehaviour
{
	public delegate void delegateInOutEnd();
		
	public delegateInOutEnd _EvShowingEnd;
	public delegateInOutEnd _EvHidingEnd;
	public bool _HideOnAwake = true;
	
	public virtual bool Visible
	{
		get
		{ return true; }
		set
		{}
	}
		
	public virtual bool IsActive
	{
		get
		{ return true; }
	}
	
	public virtual bool HideOnAwake
	{
		get
		{ return _HideOnAwake; }		
	}
		
	public virtual void Reset()
	{
		print("Metoda niezdefiniowana");
	}
}
