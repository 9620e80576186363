/*
 * Drives a glow on _Renderers by setting the alpha of each material's "_Color" through a
 * four-state machine that Update advances. Setting Visible fades the glow in; each completed
 * fade-in is followed by a fade-out, and the fade-out starts another fade-in while Synchro reports
 * a monster on stage, so the glow pulses until the stage empties. SetVisible jumps straight to
 * fully shown or hidden and toggles the GameObject, while the fade path only activates it.
 */
using UnityEngine;

public class Blinking : MonoBehaviour 
{
	public MeshRenderer[] _Renderers;
	
	public float _FadeInOutTime = 0.5f;
	
	public float _MaxBlend = 1;
	
	public bool _HideOnAwake = true;
	
	protected enum EState
	{
		HIDE_GLOW,
		FADE_IN_GLOW,
		ACTIVE_GLOW,
		FADE_OUT_GLOW
	};
	
	public bool Visible 
	{
		get 
		{
			return (m_eState != EState.HIDE_GLOW);
		}
		
		// Turning on re-activates the object and restarts a fade-in from the current blend.
		// Turning off only fades out from an active or fading-in glow.
		set
		{
			if (value)
			{
				gameObject.SetActive (true);
				m_fActiveTimer = 0.0f;
				
				if (m_eState == EState.HIDE_GLOW || m_eState == EState.FADE_OUT_GLOW)
				{
					m_eState = EState.FADE_IN_GLOW;
				}
			}
			
			else
			{
				if (m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW)
				{
					m_eState = EState.FADE_OUT_GLOW;
				}
			}
		}
	}
	
	public bool IsActive
	{
		get 
		{
			return m_eState == EState.ACTIVE_GLOW; 
		}
	}
	
	/// <summary>
	/// Reaching HIDE_GLOW through a fade-out leaves the GameObject active; only SetVisible(false)
	/// deactivates it.
	/// </summary>
	protected EState m_eState;
	
	/// <summary>
	/// Current fade position, from 0 to _FadeInOutTime. Fades continue from its value, so an
	/// interrupted fade resumes where it stopped.
	/// </summary>
	private float m_fTimer;
	
	private Material[] m_COMaterials;
	
	private Color[] m_vColor;
	
	void Awake ()
	{
		m_COMaterials = new Material [_Renderers.Length];
		m_vColor = new Color [_Renderers.Length];
		
		for (int i = 0; i < m_COMaterials.Length; i ++)
		{
			// Accessing .material gives each renderer its own material instance, so blends don't
			// spill over to other objects sharing the asset.
			m_COMaterials [i] = _Renderers[i].material;
			m_vColor [i] = _Renderers [i].material.GetColor ("_Color");
		}
		
		SetVisible (! _HideOnAwake);
		
		Synchro.EventFirstMonsterOnStage += new System.Action (EvFirstMonsterOnStage);
		Synchro.EventLastMonsterLeftStage += new System.Action (EvLastMonsterLeftStage);
	}
	
	void Start ()
	{
	}
	
	void OnDestroy ()
	{
		Synchro.EventFirstMonsterOnStage -= new System.Action (EvFirstMonsterOnStage);
		Synchro.EventLastMonsterLeftStage -= new System.Action (EvLastMonsterLeftStage);
	}
	
	void Update () 
	{
		switch (m_eState)
		{
			case EState.HIDE_GLOW: 
				break;
				
			case EState.FADE_IN_GLOW: 
			
				UpdateFadeInGlow ();
				
				break;
				
			case EState.ACTIVE_GLOW: 
			
				UpdateActive ();
			
				break;
				
			case EState.FADE_OUT_GLOW:
			
				UpdateFadeOutGlow ();
				
				break;
		}
	}
	
	private void UpdateFadeOutGlow ()
	{
		m_fTimer -= Time.deltaTime;
		
		if (m_fTimer > 0)
		{
			// Example: with _FadeInOutTime 0.5 and 0.25 s left, the blend is 0.5.
			SetBlend (m_fTimer / _FadeInOutTime);
		}
		
		else
		{
			m_fTimer = 0;
			SetBlend (0);
			
			if (m_bMonsterOnStage)
			{
				m_eState = EState.FADE_IN_GLOW;
			}
			
			else
			{
				m_eState = EState.HIDE_GLOW;
			}
		}
	}
	private void UpdateFadeInGlow ()
	{
		m_fTimer += Time.deltaTime;
		
		if (m_fTimer < _FadeInOutTime)
		{
			SetBlend (m_fTimer / _FadeInOutTime);
		}
		
		else
		{
			m_fTimer = _FadeInOutTime;
			SetBlend (1);
			
			// A completed fade-in goes straight to FADE_OUT_GLOW, not ACTIVE_GLOW.
			m_eState = EState.FADE_OUT_GLOW;
			m_fActiveTimer = 0.0f;
		}
	}
	
	/// <summary>
	/// Reset on each Visible = true and at the end of a fade-in; only subclasses that override
	/// UpdateActive use it.
	/// </summary>
	protected float m_fActiveTimer = 0;
	
	protected virtual void UpdateActive ()
	{
	}
	
	private void SetBlend (float fBlend)
	{
		for (int i = 0; i < m_COMaterials.Length; i ++)
		{
			// Alpha is fBlend times _MaxBlend, so a full blend gives _MaxBlend.
			m_vColor [i].a = fBlend * _MaxBlend;
			m_COMaterials [i].SetColor ("_Color", m_vColor [i]);
		}
	}
	
	public void SetVisible (bool bVisible)
	{
		if (bVisible)
		{	
			SetBlend (1);
			m_eState = EState.ACTIVE_GLOW;
			
			gameObject.SetActive (true);
			
			m_fTimer = _FadeInOutTime;
		}
		
		else
		{
			SetBlend (0);
			m_eState = EState.HIDE_GLOW;

			gameObject.SetActive (false);
			
			m_fTimer = 0;
		}
	}
	
	/// <summary>
	/// With _HideOnAwake true this hides the object at once and then starts a fade-in; with it
	/// false it shows the glow fully and then starts a fade-out.
	/// </summary>
	public void Reset ()
	{
		SetVisible (! _HideOnAwake);
		Visible = _HideOnAwake;
	}
	
	private bool m_bMonsterOnStage = false;
	
	private void EvFirstMonsterOnStage ()
	{
		m_bMonsterOnStage = true;
		
		if (! Visible)
		{
			Visible = true;
		}
	}
	
	private void EvLastMonsterLeftStage ()
	{
		// Does not stop the current pulse; the next completed fade-out then ends in HIDE_GLOW.
		m_bMonsterOnStage = false;
	}
	
	[ContextMenu ("Find Renderers")]
	public void FindRenderers ()
	{
		_Renderers = gameObject.GetComponentsInChildren <MeshRenderer>();
	}
}
