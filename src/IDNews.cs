/*
 * Shows a downloadable news banner. At start, and on resume until a texture has loaded, it fetches
 * a version number from the Android version address. When that number differs from the stored one,
 * it fetches the banner texture and the link text at the same time. The texture goes onto _Board's
 * material, and static events report success with the version or report failure. Pressing the
 * banner opens the downloaded link only while the version is valid.
 */
using UnityEngine;
using System.Collections;
using System;

public class IDNews : MonoBehaviour 
{
	static public event Action<int> EventTextureDownloaded;
	static public event Action 		EventTextureFailDownloaded;


	public Renderer _Board = null;
	public string _TextureAdressiOS = string.Empty;
	public string _TextureAdressAndroid = string.Empty;	
	
	public string _iOSNewsVersionAdress = string.Empty;
	public string _AndroidNewsVersionAdress = string.Empty;
	public string _IOSLink = string.Empty;
	public string _AndroidLink = string.Empty;
	
	public string _TESTNewsVersionAdress = string.Empty;
	public string _TESTTextureAdress = string.Empty;
	public string _TESTIOSLink = string.Empty;
	
	
	bool m_bTextureDownloaded = false;
	
	/// <summary>
	/// -1 means there is no valid news. Any failed download or parse resets it, which also blocks
	/// the banner link.
	/// </summary>
	int m_nNewsVersion = -1;
	
	/// <summary>
	/// Replaced by the text of the link download when that succeeds.
	/// </summary>
	string m_strIOSRedirect	= "www.gamestudio.example";
	
	public int NewsVersion
	{
		get{ return m_nNewsVersion; }	
	}
	
	void Start () 
	{
		StartLoading();
	}
	
	void Awake()
	{
		DialogNews.EventBtnBannerPressed += EvBtnBannerPressed;
	}
	
	void OnDestroy()
	{
		DialogNews.EventBtnBannerPressed -= EvBtnBannerPressed;
	}
	
	void OnApplicationPause(bool bPause)
	{
		// On resume it retries only while no texture has arrived yet.
		if( ( false == bPause ) && ( false == m_bTextureDownloaded ) )
		{
			StartLoading();
		}
	}
	
	void StartLoading()
	{
		StartLoadingAndroid();
	}
	
	void StartLoadingAndroid()
	{
		// The check looks at the texture address, but the version address is what gets downloaded.
		// An empty texture address skips loading and raises no event.
		if( string.Empty != _TextureAdressAndroid )
		{
			if( NetworkReachability.NotReachable != Application.internetReachability )
			{
				StartCoroutine( DownloadNewsVersion( _AndroidNewsVersionAdress ) );
			}
			else if( null != EventTextureFailDownloaded )
			{
				EventTextureFailDownloaded();
			}
		}
	}

	IEnumerator DownloadNewsVersion( string strTexName )
	{
		// Appending the current time makes each request URL differ, for example "...?dummy=12.5",
		// so a cached copy is not returned.
		strTexName += "?dummy=" + Time.time;
		// Start a download of the given URL
		WWW www = new WWW ( strTexName );
		// Wait for download to complete
		yield return www;
		if( www.error != null )
		{
			print( "No text file with version number " + strTexName + " Error = " + www.error );
			if( null != EventTextureFailDownloaded )
			{
				EventTextureFailDownloaded();
			}
		}
		else
		{	
			try
			{
				// The file must hold just an integer; any other content throws and lands in the
				// catch, which raises the failure event.
				int nDownloadedersion = int.Parse( www.text );
				// An unchanged version downloads nothing and raises no event.
				if( nDownloadedersion != m_nNewsVersion )
				{
					m_nNewsVersion = nDownloadedersion;
					// Both coroutines run at the same time; either one failing resets the version
					// to -1.
					StartCoroutine( DownloadTexture( _TextureAdressAndroid ) );
					StartCoroutine( DownloadNewsLink( _AndroidLink ) );
				}
			}
			catch(Exception ex)
			{
				m_nNewsVersion = -1;
				print( "Error = " + ex.Message + "\nNiepoprawna zawartosc pliku txt z " + strTexName + " = " + www.text );
				if( null != EventTextureFailDownloaded )
				{
					EventTextureFailDownloaded();
				}
			}			
		}
		
		www = null;
		
		yield return null;
	}
	
	IEnumerator DownloadNewsLink( string strTexName )
	{
		strTexName += "?dummy=" + Time.time;
		// Start a download of the given URL
		WWW www = new WWW ( strTexName );
		// Wait for download to complete
		yield return www;
		if( www.error == null )
		{
			m_strIOSRedirect = www.text;
		}
		else
		{
			m_nNewsVersion = -1;
			if( null != EventTextureFailDownloaded )
			{
				EventTextureFailDownloaded();
			}
		}
		
		www = null;
		
		yield return null;
	}
	
	IEnumerator DownloadTexture( string strTexName )
	{
		strTexName += "?dummy=" + Time.time;
		// Start a download of the given URL
		WWW www = new WWW (strTexName);
		// Wait for download to complete
		yield return www;
		if(www.error != null)
		{
			m_nNewsVersion = -1;
			print("No texture to download from " + strTexName);
			if( null != EventTextureFailDownloaded )
			{
				EventTextureFailDownloaded();
			}
		}
		else
		{	
			// m_bTextureDownloaded is set only here, which stops any further retries on resume.
			_Board.material.SetTexture("_MainTex", www.texture);
			
			m_bTextureDownloaded = true;
			
			if( null != EventTextureDownloaded )
			{
				EventTextureDownloaded( m_nNewsVersion );
			}
		}
		
		www = null;
		
		yield return null;
	}
	
	void EvBtnBannerPressed()
	{
		// The version is -1 after any failure, so no link is opened then.
		if( m_nNewsVersion != -1 )
		{
			Application.OpenURL( m_strIOSRedirect );
		}
	}
}
