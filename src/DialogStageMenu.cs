/*
 * Stage-screen menu dialog. It maps the button collider names it receives through TDialog to glow
 * toggles, other dialogs and static events that other code listens to. It also follows
 * SongsManager's recording and playback state by showing or hiding its buttons. The dialog starts
 * disabled and is enabled when the fade screen ends hiding, which also plays its show animation.
 * Quitting goes through DialogConfirm: EvQuitConfirmed is subscribed just before the confirm
 * dialog opens and unsubscribes itself after either answer, and MonsterManager is paused while the
 * question is open.
 */
using UnityEngine;
using System;


public class DialogStageMenu : TDialog 
{
	public DialogSongSelector _DialogSlotSelector = null;
	public DialogInOut _BtnRecordFade = null; 
	public GameObject _BtnRecordGlow = null; 
	public GameObject _BtnRecordDisabled = null;
	public DialogInOut _BtnFolderFade = null; 
	public GameObject _BtnFolderGlow = null; 
	public DialogInOut _BtnPlayFade = null; 
	public GameObject _BtnPlayGlow = null; 
	public DialogInOut _BtnRandomFade = null; 
	public GameObject _BtnRandomGlow = null; 
	public Animation _AnimShow = null;
	
	public static event Action EventBtnPlayPressed;
	public static event Action EventBtnFolderPressed;
	public static event Action EventBtnRandomPressed;
	public static event Action EventBtnRecordPressed;
	public static event Action EventQuitStage;
	 
	/// <summary>
	/// Flipped each time GuiShow or GuiHide starts. The main-menu button asks to quit only when
	/// this is false; otherwise it first plays GuiShow.
	/// </summary>
	bool m_bOnTop = true;


	/// <summary>
	/// Every subscription made here is removed in OnDestroy, because a static event keeps a
	/// reference to this instance and would otherwise call into a destroyed object.
	/// </summary>
	public override void Awake () 
	{
		base.Awake();
		
		FadeScreen.EventEndHiding += EvEndLoading;
		SongsManager.EventStartRecording += EvStartRecording;
		SongsManager.EventStopRecording += EvStopRecording;
		SongsManager.EventSaveSong += EvSaveSong;
		SongsManager.EventStopPlayingRecordedSong += EvStopPlayingRecordedSong;
		SongsManager.EventLoadSongSucceed += EvLoadSongSucceed;
		DialogSongSelector.EventBtnCloseDialogPressed += EvBtnCloseSongsSelectorPressed;
		DialogSongSelector.EventBtnSlotDeletePressed += EvDeleteSong;
		DialogSongSelector.EventStartRecording += EvBtnRecordPressed;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		FadeScreen.EventEndHiding -= EvEndLoading;
		SongsManager.EventStartRecording -= EvStartRecording;
		SongsManager.EventStopRecording -= EvStopRecording;
		SongsManager.EventSaveSong -= EvSaveSong;
		SongsManager.EventStopPlayingRecordedSong -= EvStopPlayingRecordedSong;
		SongsManager.EventLoadSongSucceed -= EvLoadSongSucceed;
		DialogSongSelector.EventBtnCloseDialogPressed -= EvBtnCloseSongsSelectorPressed;
		DialogSongSelector.EventBtnSlotDeletePressed -= EvDeleteSong;
		DialogSongSelector.EventStartRecording -= EvBtnRecordPressed;
	}

	// Use this for initialization
	void Start() 
	{
		// The disabled-record overlay shows when every song slot is full.
		_BtnRecordDisabled.SetActive( !_DialogSlotSelector.HasEmptySlot );
		
		// Stays disabled until EvEndLoading runs after the fade screen finishes hiding.
		enabled = false;
	}

	protected override void ButtonPressed( string strName, int nTouchID, Vector3 vPos, Camera coCamera )
	{
		// Each case label is the name of a collider in _Buttons, passed in by
		// TDialog.EvMouseButtonDown.
		switch (strName)
		{
			case "5.BtnMainMenu":
				
				if(!m_bOnTop)
				{
					// Subscribed before the dialog opens; EvQuitConfirmed removes this handler
					// once the player answers.
					DialogConfirm.EventButtonPressed += EvQuitConfirmed;

					DialogConfirm dialogConfirm = TSingleton<DialogManager>.singleton["DialogConfirm"] as DialogConfirm;
					dialogConfirm.InitText( dialogConfirm._TextQuitStage );
					TSingleton<DialogManager>.singleton.ShowDialog( "DialogConfirm" );					
					
					
					// Monsters stop while the question is open; EvQuitConfirmed turns them back on
					// only for NO.
					MonsterManager.singleton.enabled = false;
					audio.Play();
				}
				else
				if(!_AnimShow.isPlaying)
				{
					_AnimShow.Play("GuiShow");
					m_bOnTop = !m_bOnTop;
				}
				break;
				
			case "2.BtnFolder":
				
				if( _BtnFolderFade != null )
				{
					audio.Play();
					_BtnFolderGlow.SetActive( true );
					_BtnPlayGlow.SetActive( false );
					TSingleton<DialogManager>.singleton.ShowDialog( "DialogSongSelector" );

					if( EventBtnFolderPressed != null )
						EventBtnFolderPressed();
				}
				break;
				
			case "4.BtnRandom":
			
				// The play and random glows exclude each other: pressing one switches the other
				// off and toggles its own.
				if( _BtnRandomFade.IsActive == true )
				{
					_BtnPlayGlow.SetActive( false );
					_BtnRandomGlow.SetActive( !_BtnRandomGlow.activeSelf );
					audio.Play();

					if( EventBtnRandomPressed != null )
						EventBtnRandomPressed();
				}
				break;
				
			case "1.BtnRecord":
				
				// The same handler runs when DialogSongSelector raises EventStartRecording.
				EvBtnRecordPressed();
				break;
				
			case "3.BtnPlayScripted":
				
				if( _BtnPlayFade.IsActive == true )
				{
					_BtnRandomGlow.SetActive( false );
					_BtnPlayGlow.SetActive( !_BtnPlayGlow.activeSelf );

					if( EventBtnPlayPressed != null )
						EventBtnPlayPressed();
				}
				break;
				
			case "Fredzel":
				// Presses are ignored while the animation runs, so m_bOnTop stays in step with the
				// clip that actually played.
				if(!_AnimShow.isPlaying)
				{
					if(m_bOnTop)
					{
						_AnimShow.Play("GuiShow");
					}
					else
					{
						_AnimShow.Play("GuiHide");
					}
					m_bOnTop = !m_bOnTop;
				}
				break;
		}
	}
		
	//////////////////////////////////////////////
	void EvBtnRecordPressed()
	{
		if( _BtnRecordFade.IsActive == true )
		{
			audio.Play();
			_BtnPlayGlow.SetActive( false );

			if( EventBtnRecordPressed != null )
				EventBtnRecordPressed();

			// When every slot is full, it sets the selector's DeleteSongToRecord flag and opens
			// the selector so a slot can be picked.
			if( _DialogSlotSelector.HasEmptySlot == false )
			{
				_DialogSlotSelector.DeleteSongToRecord = true;
				_BtnFolderGlow.SetActive( true );

				TSingleton<DialogManager>.singleton.ShowDialog( "DialogSongSelector" );
			}
		}
	}

	/// <summary>
	/// While recording, the play, random and folder buttons are hidden and only the record glow
	/// animates.
	/// </summary>
	void EvStartRecording( float fRecFrequance )
	{
		_BtnRecordGlow.SetActive( true );
		_BtnRecordGlow.animation.Play();

		_BtnPlayFade.Visible = false;
		_BtnPlayGlow.SetActive( false );
		_BtnRandomFade.Visible = false;
		_BtnRandomGlow.SetActive( false );
		_BtnFolderFade.Visible = false;
		_BtnFolderGlow.SetActive( false );
	}

	void EvStopRecording( float fTime )
	{
		_BtnRecordGlow.SetActive( false );
		_BtnRecordGlow.animation.Stop();

		_BtnPlayFade.Visible = true;
		_BtnPlayGlow.SetActive( false );
		_BtnRandomFade.Visible = true;
		_BtnRandomGlow.SetActive( false );
		_BtnFolderFade.Visible = true;
		// When recording stops, every button returns and the folder glow is left on.
		_BtnFolderGlow.SetActive( true );
	}


	//////////////////////////////////////////////
	public void EvEndLoading( )
	{
		enabled = true;
		_AnimShow.Play();
	}

	//////////////////////////////////////////////
	public override void EvKeyESCPressed()
	{
		// Same quit path as the main-menu button when the menu is not on top.
		DialogConfirm.EventButtonPressed += EvQuitConfirmed;

		DialogConfirm dialogConfirm = TSingleton<DialogManager>.singleton["DialogConfirm"] as DialogConfirm;
		dialogConfirm.InitText( dialogConfirm._TextQuitStage );
		TSingleton<DialogManager>.singleton.ShowDialog( "DialogConfirm" );					
		
		
		MonsterManager.singleton.enabled = false;
		audio.Play();
	}

	/// <summary>
	/// Only YES raises EventQuitStage. Any other answer resumes the monsters.
	/// </summary>
	protected void EvQuitConfirmed( TDialog.EButtonType eButtonType )
	{
		if( eButtonType == TDialog.EButtonType.YES )
		{
			if( EventQuitStage != null )
				EventQuitStage();
		}
		else
		{
			MonsterManager.singleton.enabled = true;
		}		
		
		DialogConfirm.EventButtonPressed -= EvQuitConfirmed;
	}



	//////////////////////////////////////////////
	void EvBtnCloseSongsSelectorPressed()
	{
		_BtnFolderGlow.SetActive( false );
	}

	void EvSaveSong( int nStageID, int nSlotIndex )
	{
		_BtnRecordDisabled.SetActive( !_DialogSlotSelector.HasEmptySlot );
	}
	
	/// <summary>
	/// Deleting a song frees a slot, so recording becomes possible again.
	/// </summary>
	void  EvDeleteSong( int nSlotIndex )
	{
		_BtnRecordDisabled.SetActive( false );
	}

	/// <summary>
	/// Playing a loaded song hides every button, record included; EvStopPlayingRecordedSong
	/// restores them.
	/// </summary>
	void EvLoadSongSucceed( int nStageID, int nSlot )
	{
		_BtnFolderGlow.SetActive( false );
		_BtnRecordFade.Visible = false;

		_BtnPlayFade.Visible = false;
		_BtnPlayGlow.SetActive( false );
		_BtnRandomFade.Visible = false;
		_BtnRandomGlow.SetActive( false );
		_BtnFolderFade.Visible = false;
		_BtnFolderGlow.SetActive( false );
	}

	void EvStopPlayingRecordedSong()
	{
		_BtnRecordFade.Visible = true;

		_BtnPlayFade.Visible = true;
		_BtnPlayGlow.SetActive( false );
		_BtnRandomFade.Visible = true;
		_BtnRandomGlow.SetActive( false );
		_BtnFolderFade.Visible = true;
		_BtnFolderGlow.SetActive( false );
	}
}
