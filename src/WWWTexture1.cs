/*
 * Unless the "Zakupiono" PlayerPrefs int is non-zero, sets BannerUrl to the platform default. On a
 * local-area network connection it also starts DownloadTexture. The coroutine waits 60 seconds and
 * downloads a randomly chosen texture from the platform's list. It then applies the texture to the
 * renderer and switches BannerUrl to the banner entry at the same index. On other platforms
 * BannerUrl stays null.
 */
using UnityEngine;
using System;
using System.Collections;

public class WWWTexture1 : MonoBehaviour {
	public string[] _TextureAdress;
	public string[] _AndroidTextureAdress;
	public string _DefaultUrl;
	public string _AndroidDefaultUrl;
	/// <summary>
	/// Banner lists are paired with the texture lists by index, so each banner list needs at least
	/// as many entries as its texture list.
	/// </summary>
	public string[] _UrlBanner;
	public string[] _AndroidUrlBanner;
	public Renderer myRenderer = null;

	private int m_nUrlIndex;
	private string m_strBannerUrl;
	public string BannerUrl { get{ return m_strBannerUrl; } }
	
	void Start() {

		if( PlayerPrefs.GetInt("Zakupiono", 0)==0 )
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer) 
				m_strBannerUrl = _DefaultUrl; 
			else if (Application.platform == RuntimePlatform.Android) 
				m_strBannerUrl = _AndroidDefaultUrl; 
			
			// ReachableViaLocalAreaNetwork excludes carrier data connections, so nothing downloads
			// over mobile data.
			if( Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork && _TextureAdress.Length > 0 )
				StartCoroutine(DownloadTexture());
		}
	}
	
	IEnumerator DownloadTexture() 
	{
		yield return new WaitForSeconds(60f);

		WWW www = null;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) { // iOS subuild
			m_nUrlIndex = UnityEngine.Random.Range(0, _TextureAdress.Length);
			www = new WWW(_TextureAdress[m_nUrlIndex]); }

		else if (Application.platform == RuntimePlatform.Android) { // Android subuild
			m_nUrlIndex = UnityEngine.Random.Range(0, _AndroidTextureAdress.Length);
			www = new WWW(_AndroidTextureAdress[m_nUrlIndex]); 
		}

		// Platforms other than iOS and Android create no request and end here.
		if (www == null)
			yield break;
		
		yield return www;
		
		// A response under 1000 bytes counts as no texture; the error is printed and BannerUrl
		// keeps its default.
		if (www.bytes.Length < 1000) {
			MonoBehaviour.print("no texture to download " + www.error);
		} else {
			
			Texture2D texture = www.texture;
			
			// myRenderer takes precedence; the object's own renderer is used only when myRenderer
			// is unassigned.
			if( myRenderer ){
				myRenderer.material.SetTexture("_MainTex", texture );}
			else {
				renderer.material.SetTexture("_MainTex", texture );}			

			if (Application.platform == RuntimePlatform.IPhonePlayer) 
				m_strBannerUrl = _UrlBanner[m_nUrlIndex]; 
			else if (Application.platform == RuntimePlatform.Android) 
				m_strBannerUrl = _AndroidUrlBanner[m_nUrlIndex];
		}
		www.Dispose();

		yield return null;
	}
}
