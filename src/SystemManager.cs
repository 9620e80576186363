/*
 * Starts the app's services once, at Awake. It turns off running in the background, adds the
 * in-app manager chosen by provider plus BillingManager, then adds the Android game-service and
 * cloud components, and keeps its object across scene loads. On each resume it rechecks internet
 * reachability in a coroutine and announces the start and end of that check through two static
 * events.
 */
using UnityEngine;
using System.Collections;
using System;

public class SystemManager : MonoBehaviour
{
	// INTERNET EVENTS:
	public static event Action EventStartRefreshingInternetConnection;
	public static event Action<bool> EventEndRefreshingInternetConnection;

	// ** PUBLIC.
	// INITIALIZATION.
	public enum eInAppProvider
	{
		None,
		GoogleIAB,
		AndGames,
		MobileMarket,
		EGame,
		EGameOnly,
		WowGame
	}
	
	// INIT.
	private static eInAppProvider m_eInAppProviderType = eInAppProvider.None;
		public static eInAppProvider InAppProviderType { get { return m_eInAppProviderType; } }
	
	// ** PRIVATE.
	// SYSTEM INIT.
	void Awake()
	{
		// Prevents the application from running in the background.
		Application.runInBackground = false;
		
		// Initialize services.
		InitInApps();
		// These run after InitInApps on the same GameObject, so every service component lives on
		// it and survives scene loads with it.
		InitGameCenter();
		InitCloud();
		
		// Set game manager dont destroy.
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start()
	{

	}

	// INIT.
	void InitInApps()
	{
		// Detect.
		DetectAndroidStoreProvider();

		// Create.
		switch(m_eInAppProviderType)
		{
			// DetectAndroidStoreProvider always selects GoogleIAB, so as the code stands only this
			// branch runs.
			case eInAppProvider.GoogleIAB:		{	gameObject.AddComponent<IDInAppManagerAndroid_GoogleIAB>(); break;	};
			case eInAppProvider.AndGames:		{	gameObject.AddComponent<IDInAppManagerAndroid_AndGames>(); break;	};
			case eInAppProvider.MobileMarket:	{	gameObject.AddComponent<IDInAppManagerAndroid_MobileMarket>(); break;	};
			case eInAppProvider.EGame:			{	gameObject.AddComponent<IDInAppManagerAndroid_EGame>(); break;	};
			case eInAppProvider.EGameOnly:		{	gameObject.AddComponent<IDInAppManagerAndroid_EGameOnly>(); break;	};
			case eInAppProvider.WowGame:		{	gameObject.AddComponent<IDInAppManagerAndroid_WowGame>(); break;	};
			// None, and any value not listed above, gets the base IDInAppManager.
			default:							{	gameObject.AddComponent<IDInAppManager>(); break;	};
		}

		gameObject.AddComponent<BillingManager>();
	}

	void DetectAndroidStoreProvider()
	{	
		m_eInAppProviderType = eInAppProvider.GoogleIAB;
	}

	void InitGameCenter()
	{
		gameObject.AddComponent<IDGameCenterWrapperAndroid>();
	}
	
	void InitCloud()
	{
		gameObject.AddComponent<IDCloudManagerAndroid>();
	}

	// INTERNET.
	public static bool IsInternetConnection
	{ get { return (Application.internetReachability != NetworkReachability.NotReachable); } }
	// ------------------------------------------------------------------------------


	// MIN OS VERSION.
	public static bool IsMinOSVersion(float fMinOSVersion)
	{
		return false;
	}
	
	// PAUSE / RESUME.
	void OnApplicationPause(bool bPause) 
	{
		// Check.
		if(bPause == false)
		{
			// Resume.
			StopAllCoroutines();
			// StopAllCoroutines ends any refresh still running from an earlier resume, so only one
			// refresh polls at a time.
			StartCoroutine(RefreshInternetConnection());
		}
	}
	
	IEnumerator RefreshInternetConnection()
	{
		if(EventStartRefreshingInternetConnection != null)
		{
			EventStartRefreshingInternetConnection();
		}

		int numRefreshing = 0;
		// Polls at most 10 times, 0.3 s apart, so the wait ends after about 3 s even while still
		// offline.
		while(IsInternetConnection == false && numRefreshing < 10)
		{
			yield return new WaitForSeconds(0.3f);
			numRefreshing++;
		}
		// Sends the requests kept while offline (it returns at once without a connection).
		NetTransporter.ResendCachedData();

		// Show end event.
		if(EventEndRefreshingInternetConnection != null)
		{
			// Receives reachability as it stands at the end, so false means the connection did not
			// return within the polling window.
			EventEndRefreshingInternetConnection(IsInternetConnection);
		}
	}
}
