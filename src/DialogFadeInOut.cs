/*
 * Fades the alpha of a set of renderers' materials in and out through a four-state machine that
 * Update advances each frame. Setting Visible starts a fade, and a shared timer moves between 0
 * and _FadeInOutTime. The timer's ratio goes through _Animation and is written to the "_Color"
 * alpha of each material cached in Awake. When a fade ends, the matching DialogInOut event fires,
 * and a finished fade-out also deactivates the GameObject. SetVisible jumps straight to the shown
 * or hidden end state without fading.
 */
using UnityEngine;

public class DialogFadeInOut : DialogInOut
{
	/// <summary>
	/// HIDE_GLOW is the only state for which Visible reports false, and ACTIVE_GLOW the only one
	/// for which IsActive is true.
	/// </summary>
	protected enum EState
	{
		HIDE_GLOW = 0,
		FADE_IN_GLOW,	
		ACTIVE_GLOW,
		FADE_OUT_GLOW	
	};
		
	public float _FadeInOutTime = 0.5f;
	/// <summary>
	/// Maps the 0..1 fade ratio to the alpha written to the materials, so the fade follows this
	/// curve rather than a straight line.
	/// </summary>
	public AnimationCurve _Animation;
	public Renderer[] _Renderers;
	
	protected EState m_eState = EState.HIDE_GLOW;
	/// <summary>
	/// Fade-in counts this up and fade-out counts it down from wherever it stands, so reversing
	/// mid-fade resumes from the current alpha. For example, with a 0.5 s fade, hiding 0.3 s into a
	/// fade-in fades out over 0.3 s.
	/// </summary>
	private float m_fTimer;
	
	//To set the alpha, we have to set materials too (in case there are multiple renderers,
	//we have to set this to all materials)
	private Material[] m_COMaterials;
	/// <summary>
	/// Base colours read in Awake; SetBlend overwrites only their alpha and keeps the RGB.
	/// </summary>
	private Color[] m_vColor;
	
	protected float m_fActiveTimer = 0.0f;	
	
	public override bool Visible
	{
		get
		{
			if(m_eState == EState.HIDE_GLOW)
				return false;
			
			return true;
		}
		
		// Hiding starts only from ACTIVE_GLOW or FADE_IN_GLOW, so an already hidden or fading-out
		// dialog is left as it is.
		set 
		{ 
			if(value == true)
			{
				// Activated first, because Update does not run on an inactive object.
				gameObject.SetActive(true);
				
				m_fActiveTimer = 0.0f;
				
				if(m_eState == EState.HIDE_GLOW ||
					m_eState == EState.FADE_OUT_GLOW)
					m_eState = EState.FADE_IN_GLOW;
			}
			else if(m_eState == EState.ACTIVE_GLOW ||
				m_eState == EState.FADE_IN_GLOW)
				m_eState = EState.FADE_OUT_GLOW;
		}
	}
	
	public override bool IsActive
	{
		get
		{
			return m_eState == EState.ACTIVE_GLOW;
		}
	}
	
	public float Blend
	{
		get
		{
			// The raw fade position before the curve is applied; for example, a timer of 0.25 with
			// a 0.5 s fade gives 0.5.
			return m_fTimer / _FadeInOutTime;
		}
	}
	
	private void Awake()
	{
		m_COMaterials = new Material[_Renderers.Length];
		m_vColor = new Color[_Renderers.Length];
		
		//Get copy of materials of all renderers to set the alpha later on
		for(int i=0;i<m_COMaterials.Length;++i)
		{
			m_COMaterials[i] = _Renderers[i].material;
			m_vColor[i] = _Renderers[i].material.GetColor("_Color");
		}
	}
	
	public virtual void Start()
	{
		// With _HideOnAwake set, the dialog starts hidden and inactive with no fade and no events.
		SetVisible(!_HideOnAwake);
	}
	
	private void Update()
	{
		switch(m_eState)
		{
		case EState.HIDE_GLOW:
			break;
		
		case EState.FADE_IN_GLOW:
			UpdateFadeInGlow();
			break;
		
		case EState.ACTIVE_GLOW:
			UpdateActive();
			break;
		
		case EState.FADE_OUT_GLOW:
			UpdateFadeOutGlow();
			break;
		}
	}
	
	private void UpdateFadeOutGlow()
	{
		m_fTimer -= Time.deltaTime;
		
		if(m_fTimer > 0.0f)
		{
			SetBlend(m_fTimer / _FadeInOutTime);
		}
		else
		{
			// Clamped to exactly 0 so that the next fade-in runs its full length.
			m_fTimer = 0;
			SetBlend(0.0f);
			m_eState = EState.HIDE_GLOW;
			
			if(_EvHidingEnd != null)
				_EvHidingEnd();
			
			// Stops Update until Visible = true activates the object again.
			gameObject.SetActive(false);
		}
	}
	
	private void UpdateFadeInGlow()
	{
		m_fTimer += Time.deltaTime;
		
		if(m_fTimer < _FadeInOutTime)
		{
			SetBlend(m_fTimer / _FadeInOutTime);
		}
		else
		{
			m_fTimer = _FadeInOutTime;
			SetBlend(1.0f);
			m_eState = EState.ACTIVE_GLOW;
			
			m_fActiveTimer = 0.0f;
			
			if(_EvShowingEnd != null)
				_EvShowingEnd();
		}
	}
	
	/// <summary>
	/// Called every frame while ACTIVE_GLOW; it does nothing here.
	/// </summary>
	protected virtual void UpdateActive()
	{
	}
	
	private void SetBlend(float fBlend)
	{
		for(int i=0;i<m_COMaterials.Length;++i)
		{
			m_vColor[i].a = _Animation.Evaluate(fBlend);
			m_COMaterials[i].SetColor("_Color",m_vColor[i]);
		}
	}
	
	public void SetVisible(bool bVisible)
	{
		if(bVisible)
		{			
			// SetBlend evaluates the curve, so a full blend shows the alpha a fade-in ends on.
			SetBlend(1.0f);		
			m_eState = EState.ACTIVE_GLOW;
	
			gameObject.SetActive(true);
			
			// Leaves the timer at the end of a fade-in, so a later hide fades over the full time.
			m_fTimer = _FadeInOutTime;
		}
		else
		{
			SetBlend(0.0f);
			m_eState = EState.HIDE_GLOW;
			gameObject.SetActive(false);
			
			m_fTimer = 0.0f;
		}
	}
	
	public override void Reset()
	{
		SetVisible(false);
	}
	
	/// <summary>
	/// Finds all renderers in children.
	/// </summary>
	[ContextMenu("Find Renderers")]
	public void FindRenderers()
	{
		_Renderers = gameObject.GetComponentsInChildren<Renderer>();
	}
}
