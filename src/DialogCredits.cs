/*
 * Credits screen that scrolls _Scroll upward at _ScrollSpeed world units per second, and jumps it
 * back to its start when it passes _MaxPosY. A touch drag moves it vertically as well. The back
 * button and ESC both hide the screen and open "DialogMainMenu".
 */
using UnityEngine;

public class DialogCredits : TDialog
{
    public float _ScrollSpeed = 1.0f;
    public float _MaxPosY = 1.0f;

    public GameObject _Scroll;
    public GameObject _BtnBack;

    private bool    m_bDragEnabled;
    private Vector3 m_vInitScrollPos;
    private Vector3 m_vPrevTouchPos;
    private Transform m_COTransform;

    //---------------------------------------------------------
    public override bool Visible
    {
        set
        {
            base.Visible = value;
            if (value)
            {
                m_bDragEnabled = false;
                // Each showing restarts the credits from the position captured in Awake.
                m_COTransform.position = m_vInitScrollPos;
                print("m_vInitScrollPos = " + m_vInitScrollPos);
            }
        }
        get
        {
            return base.Visible;
        }
    }

	//---------------------------------------------------------
	public override void Awake ()
    {
		base.Awake();
        m_COTransform = _Scroll.transform;
        m_vInitScrollPos = m_COTransform.position;
	}
	
    //---------------------------------------------------------
	private void Start()
    {
	}
	
    //---------------------------------------------------------
	private void Update()
    {
        m_COTransform.position += Vector3.up * _ScrollSpeed * Time.deltaTime;

        // _MaxPosY is an absolute world y. Example: a start y of -3, _ScrollSpeed 0.5 and _MaxPosY
        // 1 wrap after 8 seconds.
        if (m_COTransform.position.y > _MaxPosY)
        {
            m_COTransform.position = m_vInitScrollPos;
        }
	}

    //---------------------------------------------------------
    protected override void ButtonPressed(string strName, int nTouchID, Vector3 vPos, Camera coCamera)
    {
        switch (strName)
        { 
            case "BtnBack":
                {
                    Visible = false;
                    audio.Play();
                    TSingleton<DialogManager>.singleton.ShowDialog("DialogMainMenu");
                    _BtnBack.animation.Play();
                }
                break;
        }
    }

    //---------------------------------------------------------
    public override bool EvMouseButtonDown(int nID, Vector3 vPos, Camera coCamera)
    {
        // Stores the touch so EvMouseButton can measure movement; the base result is still
        // returned.
        m_vPrevTouchPos = vPos;
        m_bDragEnabled = true;        
        return base.EvMouseButtonDown(nID, vPos, coCamera);
    }

    //---------------------------------------------------------
    public override void EvMouseButtonUp(int nID, Vector3 vPos, Camera coCamera)
    {
        m_bDragEnabled = false;
    }

    //---------------------------------------------------------
    public override void EvMouseButton(int nID, Vector3 vPos, Camera coCamera)
    {        
        if (m_bDragEnabled)
        {
            // The stored touch is replaced after each move, so each call applies only the movement
            // since the last one; automatic scrolling keeps running during the drag.
            Vector3 vDeltaPos = coCamera.ScreenToWorldPoint(vPos) - coCamera.ScreenToWorldPoint(m_vPrevTouchPos);
            m_COTransform.position += Vector3.up * vDeltaPos.y;

            m_vPrevTouchPos = vPos;
        }
    }

    //---------------------------------------------------------
    public override void EvKeyESCPressed()
    {
        // Same as the back button, except that the button animation is not played.
        Visible = false;
        audio.Play();
        TSingleton<DialogManager>.singleton.ShowDialog("DialogMainMenu");
    }
}
