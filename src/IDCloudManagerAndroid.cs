/*
 * Android variant that ties cloud use to the game-services login. A successful login makes the
 * cloud available and enabled and requests a load, and a logout disables it. It also pushes data
 * when a stage is quit, crystals are shown or moonwalk is unlocked. These handlers are attached in
 * Awake and detached in OnDestroy, only for the singleton. Pause sync is switched off, while
 * quitting still sends through the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class IDCloudManagerAndroid : IDCloudManager
{
	protected override void Awake()
	{
		base.Awake();
		
		if (singleton == this)
		{
			IDGameCenterWrapper.EventLogOutSuccess		+= EvLoggedOut;
			IDGameCenterWrapper.EventLogInSuccess		+= EvPlayerAuthenticated;
			IDGameCenterWrapper.EventLogInFailed		+= EvPlayerAuthenticatedFailed;
			DialogStageMenu.EventQuitStage				+= EvSendCloud;
			CrystalsManager.EventShowCrystalsAvailable	+= EvSendCloud;
			DialogAudioFilters.EventMoonwalkUnlocked	+= EvSendCloud;
		}
	}
	
	private		void	Start()
	{
		// Start runs after Awake; if the player is already logged in, no login event will arrive,
		// so the cloud is made available and a load is requested here.
		if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			IDCloudWrapper.CloudAvailable = true;
			IDCloudWrapper.Load();
		}
	}
	
	protected override void OnDestroy()
	{
		if (this == singleton)
		{
			IDGameCenterWrapper.EventLogInSuccess		-= EvPlayerAuthenticated;
			IDGameCenterWrapper.EventLogInFailed		-= EvPlayerAuthenticatedFailed;
			IDGameCenterWrapper.EventLogOutSuccess		-= EvLoggedOut;
			DialogStageMenu.EventQuitStage				-= EvSendCloud;
			CrystalsManager.EventShowCrystalsAvailable	-= EvSendCloud;
			DialogAudioFilters.EventMoonwalkUnlocked	-= EvSendCloud;
		}
		
		base.OnDestroy();
	}
	
	/// <summary>
	/// Empty override, so pausing and resuming neither send nor load on this platform.
	/// </summary>
	protected override	void	OnApplicationPause(bool bPause)
	{
	}
	
	public override	void	EnableCloud()
	{
		if (TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			IDCloudWrapper.CloudEnabled = true;
			FireEventCloudEnabled();
		}
		else
		{
			// When logged out, starts a login instead; on success EvPlayerAuthenticated enables
			// the cloud and fires the event.
			TSingleton<IDGameCenterWrapper>.singleton.LogIn();
		}
	}

	public override	void	ConsumeCloudData()
	{
		if (IDCloudWrapper.HasDataFromCloud)
		{
			Dictionary<string, object> vData = null;

			IDCloudWrapper.ConsumeCloudData(out vData);
			
			if (vData != null)
			{
				foreach (KeyValuePair<string, object> kPair in vData)
				{
					HandleDecryptedKey(kPair.Key, (string)kPair.Value);
				}
			}
			
			// If the wrapper still reports data after the first batch, a second batch is handled;
			// anything beyond that waits for the next call.
			if (IDCloudWrapper.HasDataFromCloud)
			{
				IDCloudWrapper.ConsumeCloudData(out vData);
				
				if (vData != null)
				{
					foreach (KeyValuePair<string, object> kPair in vData)
					{
						HandleDecryptedKey(kPair.Key, (string)kPair.Value);
					}
				}
			}
		}
	}
	
	private		void	EvPlayerAuthenticated()
	{
		IDCloudWrapper.CloudAvailable = true;
		IDCloudWrapper.CloudEnabled = true;
		FireEventCloudEnabled();
		
		IDCloudWrapper.Load();
	}
	
	private		void	EvPlayerAuthenticatedFailed(string strError)
	{
	}
	
	private		void	EvLoggedOut()
	{
		DisableCloud();
		// Both flags end up false, so SendDataToCloud does nothing until the next successful
		// login.
		IDCloudWrapper.CloudAvailable = false;
	}
	
	private		void	EvSendCloud()
	{
		SendDataToCloud();
	}
}
