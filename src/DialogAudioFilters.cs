/*
 * Couples a draggable slider to a low-pass and a high-pass audio filter and to the facing of
 * _MichelJackson. A touch that hits _MichaelCollider starts a drag, and EvTouchPressed sets a
 * clamped target offset. Update then moves the slider toward that target, and UpdateFilters maps
 * the offset to cutoffs; on release, the offset returns to zero at _ReturnSpeed. Awake reads
 * PlayerPrefs: when "MoonwalkEnabled" is not 1 the object disables itself. If "CrystalsEnabled" is
 * 1, it then waits for the screen fade, checks the played time and unlocks itself through
 * DelayShow.
 */
using UnityEngine;

public class DialogAudioFilters : MonoBehaviour
{
    public AnimationCurve _AnimLowPasFilter;
    public AudioLowPassFilter _LowPasFilter;

    public AnimationCurve _AnimHighPasFilter;
    public AudioHighPassFilter _HighPasFilter;

    public Transform _ButtonSlider;
    /// <summary>
    /// Leftmost slider offset; dragging is clamped to it, and UpdateFilters divides by it expecting
    /// a negative value.
    /// </summary>
    public float    _MinDeltaX;
    /// <summary>
    /// Rightmost slider offset, expected positive; the high-pass curve is sampled at offset / this
    /// value.
    /// </summary>
    public float    _MaxDeltaX;
    public float    _MoonwalkScale = 1.0f;
    public float    _MoonwalkFrame = 0.0f;

    public Collider _MichaelCollider;
    public MichaelJacksonScript _MichelJackson;
    public MoonwalkTileLight[] _MoonwalkTileLights;

    public float    _LerpSpeed = 9.0f;
    public int      _BtnSliderNumFrames = 8;

    public float    _ReturnSpeed = 3.0f;
    public float    _TimeToShow = 5.0f;
    public float    _DelayShow = 1.0f;

    private bool    m_bMoonwalkAvailable;
    private bool    m_bCrystalsAvailable;

    public GameObject _AppearFX;

    static public event System.Action EventMoonwalkUnlocked;
    

    private bool        m_bDragEnabled;
    /// <summary>
    /// Touch ID that owns the drag; other touches are ignored until it is released.
    /// </summary>
    private int         m_nDragID = -1;
    /// <summary>
    /// Sign of the return step in UpdateSlider: +1 moves a negative offset up toward zero, -1 moves
    /// a positive one down.
    /// </summary>
    private int         m_nDir = 1;
    /// <summary>
    /// Offset currently shown; m_fDestDelta is the offset it moves toward, and UpdateSlider does
    /// nothing while the two are equal.
    /// </summary>
    private float       m_fCurrentDelta;
    private float       m_fDestDelta;
    /// <summary>
    /// Offset at the moment the drag began; the drag distance is added to it.
    /// </summary>
    private float       m_fPressedDelta;
    private Vector3     m_vBtnSliderInitPos;
    private Vector3     m_vBtnSliderPrevPos;
    private Material    m_COBtnMaterial;
    private Object      m_FxToDestroy;

    static public event System.Action EventQuitStage;

    //---------------------------------------------------------
    private void Awake()
    {
        // Rest position is captured before any move; MoveBtnSlider offsets from it.
        m_vBtnSliderInitPos = _ButtonSlider.localPosition;
        // The offset is still zero here, so the filters start at their rest cutoffs.
        UpdateFilters();

        m_bMoonwalkAvailable = PlayerPrefs.GetInt("MoonwalkEnabled", 0) == 1 ? true : false;
        if (!m_bMoonwalkAvailable)
        {
            m_bCrystalsAvailable = PlayerPrefs.GetInt("CrystalsEnabled", 0) == 1 ? true : false;
            if(m_bCrystalsAvailable)
                FadeScreen.EventEndHiding += EvEndLoading;
            // Locked path: no input handlers are added here; DelayShow adds them on unlock.
            gameObject.SetActive(false);
        }
        else
        {
            GameInput.EventTouchDown    += EvTouchDown;
            GameInput.EventTouchPressed += EvTouchPressed;
            GameInput.EventTouchUp      += EvTouchUp;
        }
    }
    

    //---------------------------------------------------------
    private void OnDestroy()
    {
        // Removing a handler that was never added is a no-op for C# events, so all four are
        // removed whichever branch Awake took.
        FadeScreen.EventEndHiding   -= EvEndLoading;
        GameInput.EventTouchDown    -= EvTouchDown;
        GameInput.EventTouchPressed -= EvTouchPressed;
        GameInput.EventTouchUp      -= EvTouchUp;
    }

    //---------------------------------------------------------
    private void Start()
    {
    }

    //---------------------------------------------------------
    private void Update()
    {
        UpdateSlider();
    }

    void ShowFX()
    {
       m_FxToDestroy = Object.Instantiate(_AppearFX);
       Invoke("DestroyFX", 3.0f);
    }

    void DestroyFX()
    {
        Destroy(m_FxToDestroy);
    }

    //---------------------------------------------------------
    protected virtual void UpdateSlider()
    {
        if (m_fCurrentDelta != m_fDestDelta)
        {
            if (!m_bDragEnabled)
            {
                // After release, the offset steps at _ReturnSpeed units per second and is clamped
                // so it never passes the target. Example: offset 0.2, direction -1, speed 3 and a
                // 0.1 s frame give -0.1, which is clamped to 0.
                m_fCurrentDelta += _ReturnSpeed * Time.deltaTime * m_nDir;

                if (m_nDir > 0 && m_fCurrentDelta > m_fDestDelta)
                    m_fCurrentDelta = m_fDestDelta;
                else if (m_nDir < 0 && m_fCurrentDelta < m_fDestDelta)
                    m_fCurrentDelta = m_fDestDelta;
            }
            else
            {
                // While dragging, the slider follows the finger with no smoothing.
                m_fCurrentDelta = m_fDestDelta;
            }
            
            UpdateFilters();
            MoveBtnSlider(m_fCurrentDelta);
        }
    }

    //---------------------------------------------------------
    protected void UpdateFilters()
    {
        // Each cutoff is Mathf.Lerp between 10 and 22000 Hz by a curve value, with t clamped to
        // 0..1. Right of centre, the low-pass stays at curve(1) and the high-pass follows
        // offset/_MaxDeltaX. Left of centre, the high-pass stays at curve(0) and the low-pass
        // follows 1 - offset/_MinDeltaX; with _MinDeltaX -2, an offset of -0.5 gives t = 0.75, and
        // an offset of -2 gives t = 0.
        if (m_fCurrentDelta > 0.0f)
        {
            _LowPasFilter.cutoffFrequency = Mathf.Lerp(10.0f, 22000.0f, _AnimLowPasFilter.Evaluate(1.0f)); 
            _HighPasFilter.cutoffFrequency = Mathf.Lerp(10.0f, 22000.0f, _AnimHighPasFilter.Evaluate(m_fCurrentDelta / _MaxDeltaX));
        }
        else if (m_fCurrentDelta < 0.0f)
        {
            _LowPasFilter.cutoffFrequency = Mathf.Lerp(10.0f, 22000.0f, _AnimLowPasFilter.Evaluate(1.0f - (m_fCurrentDelta / _MinDeltaX)));
            _HighPasFilter.cutoffFrequency = Mathf.Lerp(10.0f, 22000.0f, _AnimHighPasFilter.Evaluate(0.0f));
        }
        else
        {
            _LowPasFilter.cutoffFrequency = Mathf.Lerp(10.0f, 22000.0f, _AnimLowPasFilter.Evaluate(1.0f));
            _HighPasFilter.cutoffFrequency = Mathf.Lerp(10.0f, 22000.0f, _AnimHighPasFilter.Evaluate(0.0f));
        }
    }

    //---------------------------------------------------------
    private void EvTouchDown(int nID)
    {
        RaycastHit coHit;
        // Collider.Raycast tests only this collider, so touches elsewhere never start a drag.
        bool bRes = _MichaelCollider.Raycast(Camera.main.ScreenPointToRay(GameInput.GetPosition(nID)), out coHit, float.PositiveInfinity);
        if (bRes)
        {
            // The target is frozen at the current offset, so grabbing the slider mid-return stops
            // it where it is.
            m_fDestDelta = m_fCurrentDelta;
            m_fPressedDelta = m_fDestDelta;
            m_bDragEnabled = true;
            m_vBtnSliderPrevPos = GameInput.GetPosition(nID);
            // Both screen points are converted at this same depth, so their difference in
            // EvTouchPressed is a world distance on one plane.
            m_vBtnSliderPrevPos.z = 22.0f;
            m_nDragID = nID;
        }        
    }

    //---------------------------------------------------------
    private void EvTouchUp(int nID)
    {        
        if (m_bDragEnabled && m_nDragID == nID)
        {
            m_fDestDelta = 0.0f;
            m_fPressedDelta = 0.0f;
            m_bDragEnabled = false;
            // Direction points back toward zero from whichever side the slider was released on.
            m_nDir = (m_fCurrentDelta < 0.0f) ? 1 : -1;
        }
    }

    //---------------------------------------------------------
    private void EvTouchPressed(int nID)
    {
        if (m_bDragEnabled && m_nDragID == nID)
        {
            Vector3 vPos = GameInput.GetPosition(nID);
            vPos.z = 22.0f;

            // Measured from the touch-down point, not the previous frame, so this is the whole
            // drag. Example: pressed at 0.3 with the finger moved 0.5 units right and bounds
            // -1..0.6 gives a target of 0.6.
            Vector3 vDeltaPos = Camera.main.ScreenToWorldPoint(vPos) - Camera.main.ScreenToWorldPoint(m_vBtnSliderPrevPos);    
            m_fDestDelta = Mathf.Clamp(m_fPressedDelta + vDeltaPos.x, _MinDeltaX, _MaxDeltaX);
        }
    }

    //---------------------------------------------------------
    private void MoveBtnSlider(float fDelta)
    {
        // Offsets along the slider's right axis from its rest position.
        _ButtonSlider.localPosition = m_vBtnSliderInitPos + _ButtonSlider.right * fDelta;

        // A released slider calls FaceLeft for a negative offset and FaceRight for a positive one,
        // and sets the direction back toward zero. While dragging it calls FaceFront, and an
        // offset of exactly zero also calls FaceFront.
        if (fDelta < 0.0f)
        {
            if (!m_bDragEnabled)
            {
                m_nDir = 1;
                _MichelJackson.FaceLeft();
            }
            else
            {
                m_nDir = -1;
                _MichelJackson.FaceFront();
            }
        }
        else if (fDelta > 0.0f)
        {
            if (!m_bDragEnabled) 
            {
                m_nDir = -1;
                _MichelJackson.FaceRight();
            }
            else
            {
                m_nDir = 1;
                _MichelJackson.FaceFront();
            }
        }
        else
        {
            _MichelJackson.FaceFront();
        }
    }

    //---------------------------------------------------------
    private void EvEndLoading()
    {
        // Unlocks only once the stored play time reaches _TimeToShow; otherwise nothing happens on
        // this load.
        float fPlayedTime = PlayerPrefs.GetFloat("PlayedTime", 0.0f);
        if (fPlayedTime >= _TimeToShow)
            Invoke("DelayShow", _DelayShow);
    }

    //---------------------------------------------------------
    private void DelayShow()
    {
        // Awake skipped these on the locked path, so they are added here.
        GameInput.EventTouchDown    += EvTouchDown;
        GameInput.EventTouchPressed += EvTouchPressed;
        GameInput.EventTouchUp      += EvTouchUp;

        // Logged only on the first unlock, because the flag is still 0 here and is set just below.
        if (PlayerPrefs.GetInt("MoonwalkEnabled", 0) == 0)
            GoogleAnalytics.instance.LogScreen("AudioFilters -> Moonwalk Unlocked");

        // Saving the flag makes the next Awake take the unlocked branch directly.
        PlayerPrefs.SetInt("MoonwalkEnabled", 1);
        gameObject.SetActive(true);
        animation.Play();

        if (null != EventMoonwalkUnlocked)
            EventMoonwalkUnlocked();
    }

    //---------------------------------------------------------
    public void EvEndShowingDialog()
    {
        // Opens the dialog named "DialogMoonwalk" through the DialogManager singleton.
        TSingleton<DialogManager>.singleton.ShowDialog("DialogMoonwalk");
    }
}
