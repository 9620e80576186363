/*
 * Loads asset bundles by name and keeps each loaded one in a static dictionary, so later requests
 * for that name are answered from memory. OpenBundleOrDownloadThanSave tries the dictionary, then
 * a copy saved earlier in the documents folder, then the URL, and writes a fresh download to disk
 * for next time. LoadScene relies on Unity's versioned download cache instead. Results go to the
 * caller's success or failure callbacks, and the unload calls drop both the bundle and its
 * dictionary entry.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class AssetBundleLoader
{
	/// <summary>
	/// Entries are added only after a successful load; Add throws on a repeat key, so a second load
	/// of one name must not begin before the first finishes.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, AssetBundle> m_vLoadedBundles =
		new System.Collections.Generic.Dictionary<string, AssetBundle>();
	
	/// <summary>
	/// The passed download argument is replaced at once, and the bundle is reported but not put in
	/// the dictionary.
	/// </summary>
	static IEnumerator	LoadBundle ( WWW download, string url, System.Action<AssetBundle> EventBundleDidLoad)
	{
		download = new WWW (url);
		
		yield return download;

		AssetBundle bundle = download.assetBundle;
		
		if ( bundle != null )
		{
			Debug.Log ( "zaladowalem + " + bundle.name );

			SaveAssetBundle ( download, "TestBundle" );

			if ( EventBundleDidLoad != null )
			{
				EventBundleDidLoad ( bundle ); 
			}
		}
	}
	
	public static AssetBundle GetBundle( string strName )
	{
		if( m_vLoadedBundles.ContainsKey( strName ))
			return m_vLoadedBundles[strName];
		
		return null;
	}
	
	public static void UnloadBundle( string strName )
	{
		if( m_vLoadedBundles.ContainsKey( strName ) )
		{
			// Unload(true) also unloads objects already taken from the bundle, so callers must not
			// keep using them.
			m_vLoadedBundles[strName].Unload(true);
			m_vLoadedBundles.Remove( strName );
		}
	}
	
	public static void UnloadAll( )
	{
		System.Collections.Generic.Dictionary<string, AssetBundle>.Enumerator it = m_vLoadedBundles.GetEnumerator();
		while ( it.MoveNext() )
		{
			it.Current.Value.Unload(true);
		}
		// Clearing after the loop avoids changing the dictionary while enumerating it.
		m_vLoadedBundles.Clear();
	}

	public static IEnumerator OpenBundleOrDownloadThanSave(WWW download, string strName, string url, System.Action<AssetBundle, string> EventBundleDidLoad, System.Action<string> EventBundleFailLoad)
	{
		if ( ! m_vLoadedBundles.ContainsKey(strName))
		{
			if ( IsBundleExist ( strName ) )
			{
				download = new WWW ( "file:///" + GetiPhoneDocumentsPath () + "/" + strName + ".assetbundle" );
				yield return download;
				
				AssetBundle bundle = download.assetBundle;
				
				
				if ( bundle != null )
				{
					m_vLoadedBundles.Add(strName, bundle);
					
					if ( EventBundleDidLoad != null )
					{
						EventBundleDidLoad ( bundle, strName ); 
					}
				}
				else
				{
					// A saved file that yields no bundle falls back to the URL, and a good
					// download then overwrites that file.
					download = new WWW(url);
					
					yield return download;
					
					bundle = download.assetBundle;

					if ( bundle != null )
					{
						Debug.Log ( "zaladowalem bundle " + strName);

						SaveAssetBundle ( download, strName );

						m_vLoadedBundles.Add(strName, bundle);
						
						if ( EventBundleDidLoad != null )
						{
							EventBundleDidLoad ( bundle, strName ); 
						}
					}
					else
					{
						if ( EventBundleFailLoad != null )
						{
							EventBundleFailLoad ( download.error ); 
						}
					}
				}
			}
			else
			{
				download = new WWW (url);
				
				yield return download;
				
				AssetBundle bundle = download.assetBundle;
				
				if ( bundle != null )
				{
					Debug.Log ( "zaladowalem + " + strName);

					SaveAssetBundle ( download, strName );

					m_vLoadedBundles.Add(strName, bundle);

					if ( EventBundleDidLoad != null )
					{
						EventBundleDidLoad ( bundle, strName ); 
					}
				}
				else
				{
					if ( EventBundleFailLoad != null )
					{
						EventBundleFailLoad ( download.error ); 
					}
				}
			}
		}
		else
		{
			// A name already in the dictionary is reported at once, so the coroutine ends without
			// yielding.
			if ( EventBundleDidLoad != null )
			{
				EventBundleDidLoad ( m_vLoadedBundles[strName], strName ); 
			}
		}
	}

	public static void SaveAssetBundle ( WWW coWWW, string strName )
	{
		string path = GetiPhoneDocumentsPath () + "/" + strName + ".assetbundle";
		// FileMode.Create replaces any earlier file of that name.
		FileStream fileStream = new FileStream(path, FileMode.Create);
		fileStream.Write(coWWW.bytes, 0, coWWW.bytes.Length);
		fileStream.Close();
		Debug.Log ( "Cache saved: " + path );
	}
	public static string GetiPhoneDocumentsPath()
	{
		if ( Application.platform != RuntimePlatform.IPhonePlayer )
			return Application.persistentDataPath;
		// On iPhone, dataPath ends in /Data inside the app folder: for /a/b/Game.app/Data,
		// dropping 5 characters gives /a/b/Game.app, cutting at the last slash gives /a/b, and the
		// result is /a/b/Documents.
		string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5); 
		path = path.Substring(0, path.LastIndexOf('/'));
		return path+"/Documents";
	}
	public static bool IsBundleExist ( string strName )
	{
		return File.Exists( GetiPhoneDocumentsPath () + "/" + strName + ".assetbundle" );
	}
	// Load Scene
	public static IEnumerator LoadScene( string strName, 
	                           WWW coDownload, 
	                           string strUrl, 
	                           int nVersion, 
	                           System.Action<AssetBundle, string> EventBundleSceneDidLoad,
	                           System.Action<string> EventBundleSceneFailLoad)
	{
		if ( ! m_vLoadedBundles.ContainsKey(strName))
		{
			coDownload = WWW.LoadFromCacheOrDownload (strUrl, nVersion);
			yield return coDownload;
			
			// A null error counts as success, and the bundle is stored under strName rather than
			// the URL.
			if ( coDownload.error != null )
			{
				Debug.Log ( "Error Loading Scene " + strUrl + " because " +coDownload.error );
				
				if ( EventBundleSceneFailLoad != null )
				{
					EventBundleSceneFailLoad( coDownload.error ); 
				}
			}
			else
			{
				m_vLoadedBundles.Add(strName, coDownload.assetBundle);

				if ( EventBundleSceneDidLoad != null )
				{
					EventBundleSceneDidLoad( coDownload.assetBundle, strName ); 
				}
			}
		}
		else
		{
			if ( EventBundleSceneDidLoad != null )
			{
				EventBundleSceneDidLoad( m_vLoadedBundles[strName], strName ); 
			}
		}
	}
}
