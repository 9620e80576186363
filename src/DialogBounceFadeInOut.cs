/*
 * Fades the alpha of a set of mesh materials through four states: hidden, fading in, held and
 * fading out. While bouncing is on, each fade-out leads back to a fade-in, so a visible dialog
 * pulses between zero and _MaxBlend. Setting Visible to false turns bouncing off, so the next
 * fade-out ends hidden, raises _EvHidingEnd and deactivates the object. m_fTimer is shared by the
 * phases: it counts up during the fade-in, and counts down the hold and then the fade-out.
 */
using UnityEngine;

public class DialogBounceFadeInOut : DialogInOut
{        
    public float    _FadeInOutTime = 0.5f;
    public float    _ActiveTime = 0.5f;
    public float    _MaxBlend = 1.0f;
    /// <summary>
    /// Renderers whose "_Color" alpha is faded; FindRenderers can fill this list.
    /// </summary>
    public MeshRenderer[] _Renderers;

    protected enum EState
    {
        HIDE_GLOW = 0,
        FADE_IN_GLOW,
        ACTIVE_GLOW,
        FADE_OUT_GLOW,
    }

    protected EState m_eState;
    protected float m_fActiveTimer;
    private float m_fTimer;
    /// <summary>
    /// Per-renderer material and starting colour, cached in Awake; later only the alpha is changed.
    /// </summary>
    private Material[] m_COMaterials;
    private Color[] m_vColor;
    private bool m_bBounceEnabled = true;

    //---------------------------------------------------------
    public override bool Visible
    {
        set
        {
            if(value)
            {
                // Turning visible during a fade-out keeps the current timer, so the fade-in
                // continues from the blend reached, without a jump.
                gameObject.SetActive(true);
                m_fActiveTimer = 0.0f;
                if (m_eState == EState.HIDE_GLOW || m_eState == EState.FADE_OUT_GLOW)
                    m_eState = EState.FADE_IN_GLOW;
            }
            else
            {
                // The hold's timer counts its own time, so the fade-out from it starts full; from a
                // fade-in the timer already holds the blend reached.
                if (m_eState == EState.ACTIVE_GLOW)
                    m_fTimer = _FadeInOutTime;
                if (m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW)
                    m_eState = EState.FADE_OUT_GLOW;
            }
            // Bouncing follows the requested visibility: on keeps the loop running, off lets the
            // next fade-out end in HIDE_GLOW.
            m_bBounceEnabled = value;
        }

        get
        {
            return (m_eState != EState.HIDE_GLOW) ? true : false;
        }
    }

    public override bool IsActive
    {
        get { return (m_eState == EState.ACTIVE_GLOW) ? true : false; }
    }
    //---------------------------------------------------------
    private void Awake()
    {
        m_COMaterials = new Material[_Renderers.Length];
        m_vColor = new Color[_Renderers.Length];
        for (int i = 0; i < m_COMaterials.Length; ++i)
        {
            // Renderer.material gives each renderer its own material instance, so other objects
            // sharing the material do not fade. This must run before SetVisible, which calls
            // SetBlend on these.
            m_COMaterials[i] = _Renderers[i].material;
            m_vColor[i] = _Renderers[i].material.GetColor("_Color");
        }

        SetVisible(!_HideOnAwake);
    }

    //---------------------------------------------------------
    private void Start()
    {   
    }

    //---------------------------------------------------------
    private void Update()
    {
        switch (m_eState)
        {
            case EState.FADE_IN_GLOW:       UpdateFadeInGlow();     break;
            case EState.ACTIVE_GLOW:        UpdateActive();         break;
            case EState.FADE_OUT_GLOW:      UpdateFadeOutGlow();    break;
        }
    }

    //---------------------------------------------------------
    private void UpdateFadeOutGlow()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer > 0.0f)
        {
            SetBlend(m_fTimer / _FadeInOutTime);
        }
        else
        {
            m_fTimer = 0.0f;
            SetBlend(0.0f);
            if (!m_bBounceEnabled)
            {
                m_eState = EState.HIDE_GLOW;
                if (null != _EvHidingEnd)
                    _EvHidingEnd();
                gameObject.SetActive(false);
            }
            else
                m_eState = EState.FADE_IN_GLOW;
        }
    }

    //---------------------------------------------------------
    private void UpdateFadeInGlow()
    {
        m_fTimer += Time.deltaTime;
        if (m_fTimer < _FadeInOutTime)
        {
            SetBlend(m_fTimer / _FadeInOutTime);
        }
        else
        {
            // The timer is reused for the hold, counting down from _ActiveTime. _EvShowingEnd
            // fires at the end of every fade-in, so while bouncing it is raised once per cycle.
            m_fTimer = _ActiveTime;
            SetBlend(1.0f);
            m_eState = EState.ACTIVE_GLOW;
            m_fActiveTimer = 0;
            if (null != _EvShowingEnd)
                _EvShowingEnd();
        }
    }

    //---------------------------------------------------------
    protected virtual void UpdateActive()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer <= 0.0f)
        {
            m_eState = EState.FADE_OUT_GLOW;
            m_fTimer = _FadeInOutTime;
        }
    }

    //---------------------------------------------------------
    private void SetBlend(float fBlend)
    {
        for (int i = 0; i < m_COMaterials.Length; ++i)
        {
            // Example: _MaxBlend 0.8 and a blend of 0.5 give alpha 0.4.
            m_vColor[i].a = fBlend * _MaxBlend;
            m_COMaterials[i].SetColor("_Color", m_vColor[i]);
        }
    }

    //---------------------------------------------------------
    public void SetVisible(bool bVisible)
    {
        if(bVisible)
        {
            SetBlend(1.0f);
            // Starts at full blend in the fade-out phase with a full timer, so a visible dialog
            // begins its pulse by fading out.
            m_eState = EState.FADE_OUT_GLOW;
            gameObject.SetActive(true);
            m_fTimer = _FadeInOutTime;
            m_bBounceEnabled = true;
        }
        else
        {
            SetBlend(0.0f);
            // Hides at once, with no fade and without raising _EvHidingEnd.
            m_eState = EState.HIDE_GLOW;
            gameObject.SetActive(false);
            m_fTimer = 0.0f;
            m_bBounceEnabled = false;
        }
    }

    //---------------------------------------------------------
    public override void Reset()
    {
        SetVisible(false);
    }

    //---------------------------------------------------------
    [ContextMenu("Find Renderers")]
    public void FindRenderers()
    {
        // Also picks up a MeshRenderer on this object itself; inactive children are skipped.
        _Renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
    }
}
