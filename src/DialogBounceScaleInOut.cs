/*
 * Overrides the scale-in of the DialogScaleInOut state machine so it follows the _BounceAnim curve
 * over _FadeInOutTime. The scale-out stays linear from the current timer down to zero, after which
 * the object is hidden, _EvHidingEnd is raised and the object is deactivated.
 */
using UnityEngine;

public class DialogBounceScaleInOut : DialogScaleInOut
{
    public AnimationCurve _BounceAnim;

    //---------------------------------------------------------
    public override bool Visible
    {
        set
        {
            if (value)
            {
                gameObject.SetActive(true);
                if (m_eState == EState.HIDE_SCALE || m_eState == EState.SCALE_OUT)
                    m_eState = EState.SCALE_IN;
            }
            else
            {
                // From SCALE_IN, curve time is converted to linear time so the scale-out starts at
                // the scale currently shown. Example: _FadeInOutTime 0.5, timer 0.25 and a curve
                // value of 1.1 at 0.5 give a timer of 0.55, so the scale-out starts at 1.1. From
                // ACTIVE the timer already equals _FadeInOutTime.
                if (m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN)
                {
                    if(m_eState == EState.SCALE_IN)
                        m_fTimer = _BounceAnim.Evaluate(m_fTimer / _FadeInOutTime) * _FadeInOutTime;
                    m_eState = EState.SCALE_OUT;
                }
            }            
        }

        get
        {
            return (m_eState != EState.HIDE_SCALE) ? true : false;
        }
    }

    //---------------------------------------------------------
    protected override void UpdateScaleOut()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer > 0.0f)
        {
            SetScale(m_fTimer / _FadeInOutTime);
        }
        else
        {
            m_fTimer = 0.0f;
            SetScale(0.0f);
            m_eState = EState.HIDE_SCALE;
            if (null != _EvHidingEnd)
                _EvHidingEnd();
            gameObject.SetActive(false);
        }
    }

    //---------------------------------------------------------
    protected override void UpdateScaleIn()
    {
        m_fTimer += Time.deltaTime;
        if (m_fTimer < _FadeInOutTime)
        {
            SetScale(_BounceAnim.Evaluate(m_fTimer / _FadeInOutTime));
        }
        else
        {
            m_fTimer = _FadeInOutTime;
            SetScale(1.0f);
            m_eState = EState.ACTIVE;
            if (null != _EvShowingEnd)
                _EvShowingEnd();
        }
    }
    
    //---------------------------------------------------------
    protected override void SetScale(float fScale)
    {
        // Scales relative to the inherited starting scale, so 1 restores it.
        m_COTransform.localScale = m_vInitScale * fScale;
    }
}
