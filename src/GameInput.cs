/*
 * Polls touches and the Escape key once per frame and turns them into static events keyed by
 * finger id, with the static helpers giving per-finger queries. Every gate checks the shared
 * IsActive flag. If a _DialogManager is assigned it receives each input first, and on touch-down
 * it can consume the touch so that EventTouchDown is not raised.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameInput : MonoBehaviour
{
	private static bool m_bIsActive = true;
	public static bool IsActive
	{
		get { return m_bIsActive; }
		set { m_bIsActive = value; }
	}
	
	public static event Action<int> EventTouchDown;
	public static event Action<int> EventTouchUp;
	public static event Action<int> EventTouchClicked;
	public static event Action<int> EventTouchPressed;
	public static event Action EventBtnBackPressed;
	
	/// <summary>
	/// Seconds; a touch released within this time of its press counts as a click.
	/// </summary>
	public const float TIME_CLICK = 0.19f;
	/// <summary>
	/// Press time per finger id, written on touch-down and read on touch-up to decide whether the
	/// touch was a click.
	/// </summary>
	private Dictionary<int, float> m_vTimeButtonPressed = new Dictionary<int, float> ();
	private void Awake ()
    {
        Input.multiTouchEnabled = true;
    }
	
	public DialogManager _DialogManager;
	
	private void Update ( )
	{
		if (!m_bIsActive)
			return;
		
        if (GetKeyDown (KeyCode.Escape))
        {
			// Back is sent to the dialog manager and then to EventBtnBackPressed; neither can
			// block the other.
			if (_DialogManager)
            _DialogManager.EvKeyBackPressed ();
			
			if (EventBtnBackPressed != null)
				EventBtnBackPressed ();
        }
		
		for (int i = 0; i < Input.touchCount; i ++)
		{	
			if (GetTouchDownByIndex (i))
			{	
				// The press time is saved before the dialog manager can consume the touch, so a
				// consumed press can still be timed as a click on release.
				SetTouchPressedTime (GetTouchID (i), Time.time);
				if (_DialogManager && _DialogManager.EvMouseButtonDown (GetTouchID (i), GetTouchPositionByIndex (i)))
					continue;
				if (EventTouchDown != null)
					EventTouchDown (GetTouchID (i));
			}
			
			else if (GetTouchUpByIndex (i))
			{
				// Example: pressed at 10.00 s and released at 10.15 s gives 0.15 ≤ 0.19, a click.
				// A finger with no saved time reads as pressed at 0, so it is a click only within
				// 0.19 s of startup.
				bool __TMP_IsClick = Time.time - GetTouchPressedTime (GetTouchID (i)) <= TIME_CLICK;
				
			    if (_DialogManager)
					_DialogManager.EvMouseButtonUp (GetTouchID (i), GetTouchPositionByIndex (i), __TMP_IsClick);
				
				// EventTouchClicked fires before EventTouchUp for the same release.
				if (EventTouchClicked != null && __TMP_IsClick)
					EventTouchClicked (GetTouchID (i));
				if (EventTouchUp != null)
					EventTouchUp (GetTouchID (i));
			}
			
			else if (GetTouchPressedByIndex (i))
			{
				if (_DialogManager)
					_DialogManager.EvMouseButton (GetTouchID (i), GetTouchPositionByIndex (i));
				if (EventTouchPressed != null)
					EventTouchPressed (GetTouchID (i));
			}
		}
	}
	
    /// <summary>
    /// Falls back to the mouse position when no touch has this finger id, which also covers desktop
    /// play without touches.
    /// </summary>
    public static Vector3 GetPosition (int nID)
	{
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (GetTouchID(i) == nID)
                return GetTouchPositionByIndex(i);
        }
		
		return Input.mousePosition;
	}
	
	/// <summary>
	/// Returns false when input is inactive or no current touch has the id.
	/// </summary>
	public static bool GetMouseButtonDown (int nID)
	{
		if (m_bIsActive)
		{
			for (int i = 0; i < Input.touchCount; i ++)
			{
				if (GetTouchID(i) == nID)
		        return GetTouchDownByIndex(i);
			}
		
			return false;
		}
		else 
			return false;
	}
	
	public static bool GetMouseButton (int nID)
	{
		if (m_bIsActive)
		{
			for (int i = 0; i < Input.touchCount; i ++)
			{
				if (GetTouchID(i) == nID)
				return GetTouchPressedByIndex(i);
			}
			
			return false;
		}
		else
			return false;
	}
	
	public static bool GetMouseButtonUp (int nID)
	{
		if (m_bIsActive)
		{
			for (int i = 0; i < Input.touchCount; i ++)
			{
				if (GetTouchID(i) == nID)
			    return GetTouchUpByIndex(i);
			}
			
			return false;
		}
		else
			return false;
	}
	
	public static bool GetKeyUp (KeyCode key)
	{
		if (m_bIsActive)
			return Input.GetKeyUp (key);
		return false;
	}
	
	public static bool GetKeyDown (KeyCode key)
	{
		if (m_bIsActive)
			return Input.GetKeyDown (key);
		return false;
	}
	
	public static bool GetKey (KeyCode key)
	{
		if (m_bIsActive)
			return Input.GetKey (key);
		return false;
	}
	
	public static Vector3 DeltaPosition (int nIndex)
	{
		return Input.GetTouch (nIndex).deltaPosition;
	}
	
	public static bool Moved (int nID)
	{
		return GetTouchPhaseByIndex (nID, TouchPhase.Moved);
	}
	
	/// <summary>
	/// Entries are overwritten, never removed, so finger ids reused later simply replace the old
	/// time.
	/// </summary>
	private void SetTouchPressedTime (int nTouchID, float fTime)
	{
		if (m_vTimeButtonPressed.ContainsKey (nTouchID))
		{
			m_vTimeButtonPressed [nTouchID] = fTime;
		}
		
		else
		{
			m_vTimeButtonPressed.Add (nTouchID, fTime);
		}
	}
	
	private float GetTouchPressedTime (int nTouchID)
	{
		if (m_vTimeButtonPressed.ContainsKey (nTouchID))
		{
			return m_vTimeButtonPressed [nTouchID];
		}
		
		else
		{
			// Returning 0 makes the elapsed time equal to Time.time.
			Debug.Log ("Warning : TouchID = " + nTouchID + " not registered");
			return 0;
		}
	}
	
	private static bool GetTouchDownByIndex (int nTouchIndex)
	{
        return Input.touches[nTouchIndex].phase == TouchPhase.Began;
	}
	
	/// <summary>
	/// The ByID variants look the finger up first and return false, or zero for positions, when it
	/// isn't among the current touches; the ByIndex variants read Input.touches directly and expect
	/// a valid index.
	/// </summary>
	private static bool GetTouchDownByID (int nTouchID)
	{
        int nTouchIndex = GetTouchIndex(nTouchID);

		if (nTouchIndex != -1)
			return Input.touches[nTouchIndex].phase == TouchPhase.Began;
		
		return false;
	}
	
	/// <summary>
	/// Moved and Stationary both count as held, so a finger sliding across the screen is still
	/// pressed.
	/// </summary>
	public static bool GetTouchPressedByIndex (int nTouchIndex)
	{
        return (Input.touches[nTouchIndex].phase == TouchPhase.Stationary || Input.touches[nTouchIndex].phase == TouchPhase.Moved);        
	}
	
	public static bool GetTouchPressedByID (int nTouchID)
	{	
		int nTouchIndex = GetTouchIndex (nTouchID);
		    
		if (nTouchIndex != -1)
			return (Input.touches[nTouchIndex].phase == TouchPhase.Stationary || Input.touches[nTouchIndex].phase == TouchPhase.Moved);

		return false;
	}
	
	/// <summary>
	/// Canceled counts as released, so a touch the system interrupts still raises the up events.
	/// </summary>
	public static bool GetTouchUpByIndex (int nTouchIndex)
	{
		return (Input.touches[nTouchIndex].phase == TouchPhase.Ended || Input.touches[nTouchIndex].phase == TouchPhase.Canceled);
	}
	
	public static bool GetTouchUpByID (int nTouchID)
	{		
		int nTouchIndex = GetTouchIndex (nTouchID);
		    
		if (nTouchIndex != -1)
			return (Input.touches[nTouchIndex].phase == TouchPhase.Ended || Input.touches[nTouchIndex].phase == TouchPhase.Canceled);
		
		return false;
	}	
	
	public static bool GetTouchPhaseByIndex (int nTouchIndex, TouchPhase cPase)
	{
		return (Input.touches[nTouchIndex].phase == cPase);
	}
	
	public static bool GetTouchPhaseByID (int nTouchID, TouchPhase cPase)
	{
		int nTouchIndex = GetTouchIndex (nTouchID);
		    
		if (nTouchIndex != -1)
		    return (Input.touches[nTouchIndex].phase == cPase);
		
		return false;
	}
	
	public static Vector3 GetTouchPositionByIndex (int nTouchIndex)
	{
		return Input.touches[nTouchIndex].position;
	}
	
	public static Vector3 GetTouchPositionByID (int nTouchID)
	{
		int nTouchIndex = GetTouchIndex (nTouchID);
		if (nTouchIndex != -1)
			return Input.touches[nTouchIndex].position;
		
		return Vector3.zero; 
	}
	
	public static int GetTouchID (int nTouchIndex)
	{
		return Input.touches[nTouchIndex].fingerId;
	}
	
	/// <summary>
	/// Linear search of the current touches; returns -1 and logs when the finger id isn't present.
	/// </summary>
	public static int GetTouchIndex (int nTouchID)
	{
		for (int i = 0; i < Input.touchCount; i ++)
		{
			if (Input.touches [i].fingerId == nTouchID)
				return i;
		}
		
		Debug.Log ("Warning : TouchID = " + nTouchID + " not registered");
        return -1;
	}
	
	/// <summary>
	/// Builds the rotation that carries the current acceleration onto (0, 0, -1). For example, a
	/// device lying flat with acceleration (0, 0, -1) gives the identity.
	/// </summary>
	public static Quaternion CalibrateAccelerometer ()
	{
	    Quaternion __TMP_Quaternion = Quaternion.FromToRotation (new Vector3 (0, 0, -1), Input.acceleration);
	    return Quaternion.Inverse (__TMP_Quaternion);
	}
	 
	/// <summary>
	/// Applies the calibration so readings are measured from the calibrated pose.
	/// </summary>
	public static Vector3 FixAcceleration (Vector3 acceleration, Quaternion calibrationQuaternion)
	{
	    return calibrationQuaternion * acceleration;
	}
}
