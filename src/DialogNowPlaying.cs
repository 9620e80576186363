using System;
using UnityEngine;

/// <summary>
/// Dialog pokazujący się, kiedy trwa granie jakiejś piosenki podkładu muzyczngeo w piano bossie
/// </summary>
public class DialogNowPlaying : TDialog
{
	//! Event Button Stop Pressed
	public static event Action EventBtnStopPlayingPressed;
	
	public TextMesh _SongName; //Nazwa piosenki
	
	private string m_strSongName = string.Empty;
	private string m_strSongLength = string.Empty;
	
	private float m_fSongLength; //Dlugosc piosenki wyrażona w sekundach
	private float m_fTimer;
	
	/// <summary>
	/// Lets the label update at most about once per second.
	/// </summary>
	private float m_fPrevTime; //Tylko by nie updatować czsu co okres krótszy niz sekunda widac updated text!
	
	public override void Awake()
	{
		base.Awake();
				
		DialogSongSelector.EventBtnSlotPlayPressed += EvSlotBtnPlayPressed;
		SongsManager.EventLoadSongSucceed += EvLoadSongSucceed;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		DialogSongSelector.EventBtnSlotPlayPressed -= EvSlotBtnPlayPressed;
		SongsManager.EventLoadSongSucceed -= EvLoadSongSucceed;
	}
	
	void Update()
	{
		m_fTimer += Time.deltaTime;
		
		//Gdy odtworzenie się zakończyło
		if(m_fTimer >= m_fSongLength)
		{
			// Clamped so the last label shows the full length, for example 183.4 / 183.4 gives
			// 03:03 / 03:03.
			m_fTimer = m_fSongLength;
			
			EvEndPlayingSong();
			// Init runs after the dialog starts hiding, so the final time still shows while it
			// fades out.
			Init(m_fTimer, m_fSongLength, m_strSongName);
			
		}
		else if(m_fTimer - m_fPrevTime >= 1.0f) //Ustawienie głównego tekstu co nalbiej sekundę
		{
			m_fPrevTime = m_fTimer;
			Init(m_fTimer, m_fSongLength, m_strSongName);
		}
	}
	
	#region EV_BUTTONS
	protected override void ButtonPressed(string strName, int nTouchID, Vector3 vPos, Camera coCamera)
	{
		switch(strName)
		{
		case "ButtonStop":
			if(null != EventBtnStopPlayingPressed)
				EventBtnStopPlayingPressed();
			Visible = false;
			break;
		}
	}
	#endregion
	
	#region EV_DIALOGSONGSELECTOR
	/// <summary>
	/// Ev id slot play btn pressed.
	/// </summary>
	/// <param name="nSlotIndex">
	/// ID of slot
	/// </param>
	/// <param name="fSongLength">
	/// song length
	/// </param>
	/// <param name="strSongName">
	/// song name
	/// </param>
	private void EvSlotBtnPlayPressed(int nSlotIndex, float fSongLength, string strSongName)
	{
		m_strSongName = strSongName;
		m_fSongLength = fSongLength;
		
		//Reset
		m_fTimer = 0.0f;
		m_fPrevTime = 0.0f;
		
		//max poki co bedzie to 99:99, dla wiekszych wartosci w obliczaniu minut - np miejca po przecinku bedzie dalej zaokagraglone prawilowo, ale samych minut bedzie wiecej i tylko te dwa ostatnie cyfry beda prawidlowe
		int nTimeRounded = Mathf.RoundToInt(fSongLength); 
		int nMinutes = nTimeRounded / 60;
		int nSeconds = nTimeRounded - (nMinutes * 60);
		
		//Init wartosci dla calkowitej dlugosci piosenki
		m_strSongLength = nMinutes.ToString("D2") + ":" + nSeconds.ToString("D2");
		
		//Reset sted zeby wartosci sie dobrze zaokagraglaly! + update tesktu
		Init(0, fSongLength, strSongName);
	}
	#endregion
	#region EV_SONGSMANAGER
	/// <summary>
	/// Ev load song succeed.
	/// </summary>
	/// <param name="nSlot">
	/// N slot.
	/// </param>
	private void EvLoadSongSucceed(int nStageID, int nSlot) //Moze byc troche opóźnione czasowo ponieważ nie naciskane sa przyciski od razu
	{
		TSingleton<DialogManager>.singleton.ShowDialog("DialogNowPlaying");
		// Update is switched back on only once the song has loaded; EvEndPlayingSong switched it
		// off.
		enabled = true;
	}
	#endregion
	
	#region FUNC
	/// <summary>
	/// Inits the dialog.
	/// </summary>
	/// <param name="fTimePlayed">
	/// Ile czasu od poczatku trwa piosneka [sec] (zaokragla w góre albo w dół - nie przez ucięcie)
	/// </param>
	/// <param name="fSongLength">
	/// caly czas trawnia piosenki [sec] (zaokragla w góre albo w dół - nie przez ucięcie)
	/// </param>
	private void Init(float fTimePlayed, float fSongLength, string strSongName)
	{		
		// Zero or a negative time shows 00:00, which avoids formatting a negative value.
		if(fTimePlayed > 0.0f)
		{
			int nTimeRoundedPlayed = Mathf.RoundToInt(fTimePlayed);
			int nMinutesPlayed = nTimeRoundedPlayed / 60;
			int nSecondsPlayed = nTimeRoundedPlayed - (nMinutesPlayed * 60);
			
			_SongName.text = "<color=#000000>" + strSongName + " (" + nMinutesPlayed.ToString("D2") + ":" + nSecondsPlayed.ToString("D2") + " / " + m_strSongLength +")</color>";
		}
		else
		{
			_SongName.text = "<color=#000000>" + strSongName + " (00:00 / " + m_strSongLength + ")</color>";
		}
	}
	
	/// <summary>
	/// Eves the end playing song.
	/// </summary>
	private void EvEndPlayingSong()
	{
		// Hiding is enough here; the next play press resets the timer and text before the dialog
		// shows again.
		Visible = false; //Nie inicjujemy pozostałych dialogow, wystarczy tylko jeszcze raz zacząć odtwarzać piosenkę i pokazać dialog = inicjacja wszystkiego
		enabled = false; //bez update
	}
	#endregion
}
