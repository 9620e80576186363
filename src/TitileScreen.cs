/*
 * Plays a title sequence. Each image in TitleImages fades in, holds for TimeActive and fades out,
 * driven by a state machine stepped on each repaint. After the last image's hold, it stores
 * "TitleScreen" as LoadingStageName, which tells the main menu's FromTitileScreen to run, and
 * loads MainMenu. Escape quits the application, and an empty image list goes straight to
 * LoadingScreen. VersionControll moves saved "Song_*" files into persistentDataPath once, guarded
 * by a PlayerPrefs flag.
 */
using UnityEngine;
using System.IO;

[AddComponentMenu("Scripts/GUI/TitileScreen")]
public class TitileScreen : MonoBehaviour
{
	public GUITexture _GUITexture = null;
	public Texture[] TitleImages = null;
	public float TimeFadeIn = 1.0f;
	public float TimeActive = 1.0f;
	public float TimeFadeOut = 1.0f;
	
	enum	EFadeState
	{
		FADE_IN,
		ACTIVE,
		FADE_OUT,
	};
	
	float  m_fTimer = 0.0f;
	int    m_nActiveImg = 0;
	float  m_fBlend = 0.0f;
	/// <summary>
	/// Left at its default, the first enum value FADE_IN, so the sequence begins with a fade-in.
	/// </summary>
	EFadeState m_eFadeState;
	Color  m_vColor = new Color( 1.0f,  1.0f, 1.0f, 0.0f );
	
	
	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;	
		m_fTimer = TimeFadeIn;
		// Cleared here, so the main menu skips its title fade unless this sequence finishes
		// normally.
		PlayerPrefs.SetString("LoadingStageName", string.Empty );
		
		_GUITexture.texture = TitleImages[m_nActiveImg];
		// Square inset of screen width, centred vertically, matching the one in FromTitileScreen.
		_GUITexture.pixelInset = new Rect( 0, (Screen.height - Screen.width) / 2, Screen.width, Screen.width);
		
		
		m_vColor = _GUITexture.color;
		m_vColor.a = 0.0f;
		_GUITexture.color = m_vColor;
	}
	
	void OnGUI()
	{		
		// OnGUI runs once for each GUI event; the fades and holds advance on the repaint alone, once
		// a frame.
		if(Event.current.type != EventType.Repaint)
			return;
		
		if(GameInput.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
		else if(TitleImages.Length > 0)
		{	
			switch( m_eFadeState )
			{
				case EFadeState.FADE_IN:
					UpdateFadeIn();
					break;
				case EFadeState.ACTIVE:
					UpdateActive();
					break;
				case EFadeState.FADE_OUT:
					UpdateFadeOut();
					break;
			}
		}
		else
		{
			Application.LoadLevel( "LoadingScreen" );
		}
	}
	
	
	void UpdateFadeIn()
	{
		m_fTimer = m_fTimer - Time.deltaTime;
		if(m_fTimer <= 0)
		{
			m_fTimer = TimeActive;
			m_eFadeState = EFadeState.ACTIVE;
			m_fBlend = 1.0f;
		}
		else
		{
			// With TimeFadeIn 1.0 and 0.25 s left, the blend is 0.75; after the halving below the
			// alpha is 0.375.
			m_fBlend = 1.0f - (m_fTimer / TimeFadeIn);
		}
		
		// Halving caps the alpha at 0.5 during both fades.
		m_fBlend *= 0.5f;
		m_vColor.a = m_fBlend;
		_GUITexture.color = m_vColor;
	}

	void UpdateActive()
	{
		m_fTimer = m_fTimer - Time.deltaTime;
		if(m_fTimer <= 0)
		{
			// After the last image's hold, MainMenu loads straight away with no fade-out.
			if(m_nActiveImg + 1 >= TitleImages.Length)
			{
				PlayerPrefs.SetString("LoadingStageName", "TitleScreen" );
				Application.LoadLevel( "MainMenu" );
			}
			else
			{
				m_fTimer = TimeFadeOut;
				m_eFadeState = EFadeState.FADE_OUT;
			}
		}
	}
	
	void UpdateFadeOut()
	{
		m_fTimer = m_fTimer - Time.deltaTime;
		if(m_fTimer <= 0)
		{
			// The texture is swapped while the alpha is 0, and the next fade-in starts from the
			// full TimeFadeIn.
			m_fTimer = TimeFadeIn;
			m_eFadeState = EFadeState.FADE_IN;
			m_fBlend = 0.0f;
			
			if(m_nActiveImg + 1 >= TitleImages.Length)
			{
				Application.LoadLevel( "LoadingScreen" );
			}
			else
			{
				m_nActiveImg++;
				_GUITexture.texture = TitleImages[m_nActiveImg];
			}
		}
		else
		{
			m_fBlend = (m_fTimer / TimeFadeOut);
		}
		
		m_fBlend *= 0.5f;
		m_vColor.a = m_fBlend;
		_GUITexture.color = m_vColor;
	}
	
	
	void VersionControll()
	{
		// The flag is set after the attempt even when the directory is missing or the files fail
		// to move, so the migration runs only once.
		if( 0 == PlayerPrefs.GetInt( "UpdatedPathToiOS8", 0 ) )
		{
			string strDirPath = GetOldMasterPath();
			
			if( Directory.Exists( strDirPath ) )
			{
				string[] strFiles = Directory.GetFiles( strDirPath, "Song_*" );
				Debug.Log( "NumFiles = " + strFiles.Length );
				Debug.Log( "persistentDataPath = " + Application.persistentDataPath );
				if( strFiles.Length > 0 )
				{
					try
					{
						for( int i = 0; i < strFiles.Length; ++i )
						{
							// Each file keeps its name under persistentDataPath. If any move
							// throws, the catch copies the whole list again with overwriting
							// enabled.
							File.Move( strFiles[i], Application.persistentDataPath + "/" + Path.GetFileName( strFiles[i] ) );
						}
					}
					catch( System.Exception ex )
					{
						Debug.Log( "Nie udalo sie przeniesc plikow !!!! -> " + ex.Message );
						try
						{
							for( int i = 0; i < strFiles.Length; ++i )
							{
								File.Copy( strFiles[i], Application.persistentDataPath + "/" + Path.GetFileName( strFiles[i] ), true );
							}
						}
						catch( System.Exception exErr )
						{
							Debug.Log( "Nie udalo sie skopiowac plikow !!!! -> " + exErr.Message );
						}
					}
				}
			}
			
			PlayerPrefs.SetInt( "UpdatedPathToiOS8", 1 );
		}
	}
	
	public string GetOldMasterPath()
	{
		string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
		path = path.Substring(0, path.LastIndexOf('/'));
		path = Application.persistentDataPath + "/";
		
		return path;
	}
}
