/*
 * Runs only when the stored LoadingStageName is "TitleScreen", which the title sequence writes
 * before it loads MainMenu; otherwise the object destroys itself in Awake. The foreground image
 * fades out over TimeFadeOut. Only after it reaches zero does the background fade over the same
 * time, and then the object is destroyed.
 */
using UnityEngine;

public class FromTitileScreen : MonoBehaviour
{
	public Texture TitleImage = null;
	public Texture TitleBackground = null;
	public GUITexture _GUITextureImage = null;
	public GUITexture _GUITextureBgrnd = null;
	
	public float TimeFadeOut = 1.0f;
	
	float m_fTimer = 0.0f;
	float m_fTimerWhite = 0.0f;
	float m_fBlend = 1.0f;
	float m_fBlendWhite = 1.0f;
	Color m_vColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
	
	bool m_bUpdateWhite = false;	
	
	void Awake()
	{
		if( PlayerPrefs.GetString("LoadingStageName", "MainMenu" ) == "TitleScreen" )
		{
			m_fTimer = TimeFadeOut;
			m_fTimerWhite = TimeFadeOut;
			
			// A square of screen width, centred vertically: on a 1080x1920 screen it is placed at
			// y=(1920-1080)/2=420 and sized 1080x1080.
			_GUITextureImage.pixelInset = new Rect( 0, (Screen.height - Screen.width) / 2, Screen.width, Screen.width);
			_GUITextureBgrnd.pixelInset = new Rect( 0, (Screen.height - Screen.width) / 2, Screen.width, Screen.width);
			m_vColor = _GUITextureImage.color;
			_GUITextureImage.color = m_vColor;
			_GUITextureBgrnd.color = m_vColor;
		}
		else
		{
			DestroyObject( gameObject );
		}
	}
	
	void OnGUI()
	{
		// OnGUI runs once for each GUI event; the fades advance on the repaint alone, once a frame.
		if( Event.current.type != EventType.Repaint )
			return;
		
		UpdateFadeOut();
		
		// The background timer starts counting only once the image has fully faded, so the whole
		// effect lasts about twice TimeFadeOut.
		if( true == m_bUpdateWhite )
		{
			UpdateFadeOutWhite();
		}
		
		m_vColor.a = m_fBlendWhite;
		_GUITextureBgrnd.color = m_vColor;
		
		m_vColor.a = m_fBlend;
		_GUITextureImage.color = m_vColor;
	}

	void UpdateFadeOut()
	{
		m_fTimer = m_fTimer - Time.deltaTime;
		if(m_fTimer <= 0)
		{
			m_fTimer = 0.0f;
			m_fBlend = 0.0f;
			m_bUpdateWhite = true;
		}
		else
		{
			// Alpha is the fraction of time left: 0.25 s remaining of 1.0 s gives 0.25.
			m_fBlend = (m_fTimer / TimeFadeOut);
		}
		
	}
	
	void UpdateFadeOutWhite()
	{
		m_fTimerWhite = m_fTimerWhite - Time.deltaTime;
		if(m_fTimerWhite <= 0)
		{
			m_fTimerWhite = 0.0f;
			m_fBlendWhite = 0.0f;
			DestroyObject( gameObject );
		}
		else
		{
			m_fBlendWhite = (m_fTimerWhite / TimeFadeOut);
		}
	}
}
