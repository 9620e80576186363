/*
 * Scales a dialog's transform between zero and the scale it had at Awake, driven by a four-state
 * machine. Setting Visible only requests a transition; Update then moves a shared timer each frame
 * and converts it to a scale factor, firing the base class's end-of-showing or end-of-hiding
 * callback when a transition completes. Awake must capture the initial scale before any SetScale
 * call, and Start then snaps straight to shown or hidden with no animation.
 */
using UnityEngine;

public class DialogScaleInOut : DialogInOut
{
	#region Variables
	/// <summary>
	/// HIDE_SCALE and ACTIVE are resting states; only SCALE_IN and SCALE_OUT are advanced by
	/// Update.
	/// </summary>
	protected enum EState
	{
		HIDE_SCALE,

		SCALE_IN,
		ACTIVE,
		SCALE_OUT
	}
	protected EState m_eState;
	/// <summary>
	/// Runs from 0 (hidden) to _FadeInOutTime (shown) and is shared by both directions, so
	/// reversing mid-animation continues from the current scale.
	/// </summary>
	protected float m_fTimer;
	protected Transform m_COTransform;
	protected Vector3 m_vInitScale;
	public float _FadeInOutTime = 0.5f;
	#endregion

	#region Properties
	public override bool Visible
	{
		get { return (m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN); }
		set
		{
			if (value == true)
			{
				// Activated first because Unity does not call Update on inactive objects; scaling
				// out leaves the object active at zero scale.
				gameObject.SetActive(true);
				if (m_eState == EState.HIDE_SCALE || m_eState == EState.SCALE_OUT)
					m_eState = EState.SCALE_IN;
			}
			else
			{
				if (m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN)
					m_eState = EState.SCALE_OUT;
			}
		}
	}
	public override bool IsActive { get { return (m_eState == EState.ACTIVE); } }
	#endregion

	#region Main
	private void Awake()
	{
		m_COTransform = transform;
		m_vInitScale = m_COTransform.localScale;
	}
	protected virtual void Start()
	{
		SetVisible(!_HideOnAwake);
	}
	private void Update()
	{
		switch (m_eState)
		{
			case EState.SCALE_IN:
				UpdateScaleIn();
				break;

			case EState.SCALE_OUT:
				UpdateScaleOut();
				break;
		}
	}
	#endregion

	#region Inner methods
	protected virtual void UpdateScaleOut()
	{
		m_fTimer -= Time.deltaTime;
		if (m_fTimer > 0.0f)
		{
			// For example, with _FadeInOutTime 0.5 and a timer of 0.2, the scale becomes 0.4 of
			// the initial scale.
			SetScale(m_fTimer / _FadeInOutTime);
		}
		else
		{
			m_fTimer = 0.0f;
			SetScale(0.0f);
			m_eState = EState.HIDE_SCALE;
			if (_EvHidingEnd != null)
				_EvHidingEnd();
		}
	}

	protected virtual void UpdateScaleIn()
	{
		m_fTimer += Time.deltaTime;
		if (m_fTimer < _FadeInOutTime)
		{
			SetScale(m_fTimer / _FadeInOutTime);
		}
		else
		{
			// The timer is clamped so a later scale-out starts from exactly full size.
			m_fTimer = _FadeInOutTime;
			SetScale(1.0f);
			m_eState = EState.ACTIVE;
			if (_EvShowingEnd != null)
				_EvShowingEnd();
		}
	}

	protected virtual void SetScale(float fScale)
	{
		m_COTransform.localScale = m_vInitScale * fScale;
	}

	public void SetVisible(bool bVisible)
	{
		if (bVisible)
		{
			SetScale(1.0f);
			m_eState = EState.ACTIVE;
			gameObject.SetActive(true);
			m_fTimer = _FadeInOutTime;
		}
		else
		{
			SetScale(0.0f);
			m_eState = EState.HIDE_SCALE;
			gameObject.SetActive(false);
			m_fTimer = 0.0f;
		}
	}

	public void UpdateInitScale()
	{
		this.m_vInitScale = this.transform.localScale;
		// Skips the rescale if Awake has not yet cached the transform.
		if (m_COTransform)
			SetScale(m_fTimer / _FadeInOutTime);
	}
	#endregion
}
