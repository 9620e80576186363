/*
 * Drives an audio low-pass and high-pass filter from a horizontal drag slider and turns the figure
 * to match. GameInput touch events set a target offset m_fDestDelta, clamped between _MinDeltaX
 * and _MaxDeltaX. Each Update moves m_fCurrentDelta toward the target, maps it through the curves
 * to cutoff frequencies and repositions the slider. Releasing the touch sets the target to zero,
 * so the slider eases back and both filters return to their rest values.
 */
using System;
using UnityEngine;

public class LowHiPasFilter : MonoBehaviour
{
	public AnimationCurve _AnimLowPasFilter;

	public AudioLowPassFilter _LowPasFilter;

	public AnimationCurve _AnimHighPasFilter;

	public AudioHighPassFilter _HighPasFilter;

	public Transform _ButtonSlider;

	public MichaelJacksonScript _MichelJackson;

	public float _MinDeltaX;

	public float _MaxDeltaX;

	public float _LerpSpeed = 9f;

	private bool m_bDragEnabled;

	private float m_fCurrentDelta;

	private float m_fDestDelta;

	private Vector3 m_vBtnSliderInitPos;

	private Vector3 m_vBtnSliderPrevPos;

	/// <summary>
	/// -1 until a touch starts a drag. Only the touch recorded in EvTouchDown moves the slider or
	/// ends the drag.
	/// </summary>
	private int m_nDragID = -1;

	public void Awake()
	{
		this.m_vBtnSliderInitPos = this._ButtonSlider.localPosition;
		this.UpdateFilters();
		// These handlers are removed in OnDestroy, so the static events stop calling into a
		// destroyed object.
		GameInput.EventTouchDown += new Action<int>(this.EvTouchDown);
		GameInput.EventTouchPressed += new Action<int>(this.EvTouchPressed);
		GameInput.EventTouchUp += new Action<int>(this.EvTouchUp);
	}

	private void OnDestroy()
	{
		GameInput.EventTouchDown -= new Action<int>(this.EvTouchDown);
		GameInput.EventTouchPressed -= new Action<int>(this.EvTouchPressed);
		GameInput.EventTouchUp -= new Action<int>(this.EvTouchUp);
	}

	private void Update()
	{
		this.UpdateSlider();
	}

	protected void UpdateSlider()
	{
		// While dragging, the value jumps straight to the target. After release it lerps by
		// _LerpSpeed × deltaTime, about 15% of the gap per frame at 60 fps with 9. It snaps once
		// within 0.01, which lets this check turn false and stops the updates.
		if (this.m_fCurrentDelta != this.m_fDestDelta)
		{
			if (!this.m_bDragEnabled)
			{
				this.m_fCurrentDelta = Mathf.Lerp(this.m_fCurrentDelta, this.m_fDestDelta, this._LerpSpeed * Time.deltaTime);
			}
			else
			{
				this.m_fCurrentDelta = this.m_fDestDelta;
			}
			if (Mathf.Abs(this.m_fCurrentDelta - this.m_fDestDelta) < 0.01f)
			{
				this.m_fCurrentDelta = this.m_fDestDelta;
			}
			this.UpdateFilters();
			this.MoveBtnSlider(this.m_fCurrentDelta);
		}
	}

	protected void UpdateFilters()
	{
		// Curves take 0..1 and their output is mapped to 10–22000 Hz. A positive delta feeds
		// delta/_MaxDeltaX to the high-pass curve. A negative delta feeds 1 − delta/_MinDeltaX to
		// the low-pass curve, so with _MinDeltaX −2 and delta −1 it evaluates 0.5. At rest the
		// low-pass curve is read at 1 and the high-pass curve at 0.
		if (this.m_fCurrentDelta > 0f)
		{
			this._LowPasFilter.cutoffFrequency = Mathf.Lerp(10f, 22000f, this._AnimLowPasFilter.Evaluate(1f));
			this._HighPasFilter.cutoffFrequency = Mathf.Lerp(10f, 22000f, this._AnimHighPasFilter.Evaluate(this.m_fCurrentDelta / this._MaxDeltaX));
		}
		else if (this.m_fCurrentDelta < 0f)
		{
			this._LowPasFilter.cutoffFrequency = Mathf.Lerp(10f, 22000f, this._AnimLowPasFilter.Evaluate(1f - this.m_fCurrentDelta / this._MinDeltaX));
			this._HighPasFilter.cutoffFrequency = Mathf.Lerp(10f, 22000f, this._AnimHighPasFilter.Evaluate(0f));
		}
		else
		{
			this._LowPasFilter.cutoffFrequency = Mathf.Lerp(10f, 22000f, this._AnimLowPasFilter.Evaluate(1f));
			this._HighPasFilter.cutoffFrequency = Mathf.Lerp(10f, 22000f, this._AnimHighPasFilter.Evaluate(0f));
		}
	}

	protected void EvTouchDown(int nTouchID)
	{
		// Any touch-down starts a drag, since there is no hit test. The target is reset to the
		// current value so easing stops and dragging resumes from where the slider is.
		this.m_fDestDelta = this.m_fCurrentDelta;
		this.m_bDragEnabled = true;
		this.m_vBtnSliderPrevPos = GameInput.GetPosition(nTouchID);
		this.m_nDragID = nTouchID;
	}

	public void EvTouchUp(int nID)
	{
		if (this.m_bDragEnabled && this.m_nDragID == nID)
		{
			this.m_fDestDelta = 0f;
			this.m_bDragEnabled = false;
		}
	}

	public void EvTouchPressed(int nID)
	{
		if (this.m_bDragEnabled && this.m_nDragID == nID)
		{
			Vector3 vTouchPos = GameInput.GetPosition(nID);
			// Movement is measured in world units through Camera.main, from the previous frame's
			// touch position. Only the x part is added to the target.
			Vector3 vDragDelta = Camera.main.ScreenToWorldPoint(vTouchPos) - Camera.main.ScreenToWorldPoint(this.m_vBtnSliderPrevPos);
			this.m_fDestDelta = Mathf.Clamp(this.m_fDestDelta + vDragDelta.x, this._MinDeltaX, this._MaxDeltaX);
			this.m_vBtnSliderPrevPos = vTouchPos;
		}
	}

	private void MoveBtnSlider(float fDelta)
	{
		// The slider moves along its own right axis from its starting position. The figure faces
		// front while dragging and at zero. While easing back it faces right from a negative
		// offset and left from a positive one.
		this._ButtonSlider.localPosition = this.m_vBtnSliderInitPos + this._ButtonSlider.right * fDelta;
		if (fDelta < 0f)
		{
			if (!this.m_bDragEnabled)
			{
				this._MichelJackson.FaceRight();
			}
			else
			{
				this._MichelJackson.FaceFront();
			}
		}
		else if (fDelta > 0f)
		{
			if (!this.m_bDragEnabled)
			{
				this._MichelJackson.FaceLeft();
			}
			else
			{
				this._MichelJackson.FaceFront();
			}
		}
		else
		{
			this._MichelJackson.FaceFront();
		}
	}
}
