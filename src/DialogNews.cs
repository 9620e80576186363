using UnityEngine;
using System;

/// <summary>
/// Dialog z Newsem w grze.
/// </summary>
public class DialogNews : TDialog
{
	//! Event Button Banner Pressed
	public static event Action EventBtnBannerPressed;
	
	//! Event Button Exit Pressed
	public static event Action EventBtnExitPressed;
	

	#region VARIABLES_PRIVATE
	//! How many times was entered
	private int m_nNumEntered = 0;
	#endregion

	#region FUNC_UNITY_DEFAULT
	public override void Awake()
	{
		base.Awake();
		
		IDNews.EventTextureDownloaded += EvTextureDownloaded;
		
		// Counts game launches across sessions; the count goes up every time this dialog wakes.
		m_nNumEntered = PlayerPrefs.GetInt("NumGameEntered", 0);
		m_nNumEntered++;
		PlayerPrefs.SetInt("NumGameEntered", m_nNumEntered);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		IDNews.EventTextureDownloaded -= EvTextureDownloaded;		
	}
	#endregion
	
	#region EV_BUTTONS
	protected override void ButtonPressed(string strName, int nTouchID, Vector3 vPos, Camera coCamera)
	{
		switch (strName)
		{
		case "Banner":
			if(null != EventBtnBannerPressed)
				EventBtnBannerPressed();
			break;
			
		case "BtnExit":
			if(null != EventBtnExitPressed)
				EventBtnExitPressed();
			Visible = false;
			break;
		}
	}
	#endregion
	
	public override void EvEndHiding()
	{
		base.EvEndHiding();
		
		// Closing the news always brings the main menu back up.
		TSingleton<DialogManager>.singleton.ShowDialog("DialogMainMenu");
	}

	
	#region EV_KEY
	//! ESC key event
	public override void EvKeyESCPressed()
	{
		if(IsActive)
		{
			if(null != EventBtnExitPressed)
				EventBtnExitPressed();
			Visible = false;
		}
	}
	#endregion
	
	#region FUNC_PRIVATE
	/// <summary>
	/// Event on texture downloaded
	/// </summary>
	/// <param name="nVersion">
	/// Version of new news
	/// </param>
	private void EvTextureDownloaded(int nVersion)
	{
		//Pokaż dialog w menu głównym, gdy entered dziala 5 razy
		if(m_nNumEntered >= 5)
		{
			// The key name must keep its current spelling or saved versions are lost; -1 means no
			// news has been shown yet.
			if(PlayerPrefs.GetInt("NewsVesrion",-1) != nVersion)
			{
				TSingleton<DialogManager>.singleton.ShowDialog("DialogNews");
				PlayerPrefs.SetInt("NewsVesrion", nVersion);
			}
		}
	}
	#endregion
}
