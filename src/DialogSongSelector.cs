/*
 * Shows a list of song slots for the current level, with each slot's name and length kept in
 * PlayerPrefs under keys built from the level index and slot index. A mouse press selects a slot
 * and highlights the button under it; the release fires that button's action only if the same
 * button is still under the pointer and highlighted. Playing and saving go through a wait dialog:
 * m_eAction is set, the wait dialog is shown, and its showing-end callback runs the load or save
 * and then hides it. When recording stops, the selector opens, and once it has finished appearing
 * a touch keyboard asks for the name for the first empty slot. Deleting goes through a confirm
 * dialog that is subscribed to for one answer.
 */
using UnityEngine;
using System.Collections;

public class DialogSongSelector : TDialog
{
	#region Classes
	[System.Serializable]
	public class SlotData
	{
		#region Variables
		public TextMesh _TextNumber;
		public TextMesh _TextNameTime;
		public BoxCollider _BoxCollider;
		public Collider _BtnPlay;
		public GameObject _HiglightBtnPlay;
		public Collider _BtnDelete;
		public GameObject _HiglightBtnDelete;
		public Collider _BtnShare;
		public GameObject _HiglightBtnShare;
		private bool m_bEmpty;
		#endregion

		#region Properties
		/// <summary>
		/// An empty slot hides its play and delete buttons, and the play and delete checks below
		/// also reject empty slots.
		/// </summary>
		public bool IsEmpty { get { return m_bEmpty; } set { m_bEmpty = value; _BtnPlay.gameObject.SetActive(!value); _BtnDelete.gameObject.SetActive(!value);  _BtnShare.gameObject.SetActive(false); } }
		#endregion

		#region Public methods
		public bool CheckSlotPressed(Ray ray)
		{
			RaycastHit hit;
			// Collider.Raycast tests only this collider, so other objects in front of the slot do
			// not block the hit.
			return _BoxCollider.Raycast(ray, out hit, Mathf.Infinity);
		}
		public bool CheckBtnPlayPressed(Ray ray)
		{
			RaycastHit hit;
			return ((m_bEmpty == false) && _BtnPlay.Raycast(ray, out hit, Mathf.Infinity));
		}
		public bool CheckBtnDeletePressed(Ray ray)
		{
			RaycastHit hit;
			return ((m_bEmpty == false) && _BtnDelete.Raycast(ray, out hit, Mathf.Infinity));
		}
		public bool CheckBtnSharePressed(Ray ray)
		{
			return false;
		}
		public bool HiglightBtnPlayVisible { get { return _HiglightBtnPlay.activeSelf; } set { _HiglightBtnPlay.SetActive(value); } }
		public bool HiglightBtnDeleteVisible { get { return _HiglightBtnDelete.activeSelf; } set { _HiglightBtnDelete.SetActive(value); } }
		public bool HiglightBtnShareVisible { get { return _HiglightBtnShare.activeSelf; } set { } }
		public bool BtnPlayVisible { get { return _BtnPlay.gameObject.activeSelf; } set { _BtnPlay.gameObject.SetActive(value); } }
		public bool BtnDeleteVisible { get { return _BtnDelete.gameObject.activeSelf; } set { _BtnDelete.gameObject.SetActive(value); } }
		public bool BtnShareVisible { get { return _BtnShare.gameObject.activeSelf; } set { _BtnShare.gameObject.SetActive(false); } }
		
		public void SetTextNumberNameTime(int nIndex, string strName, string strTime)
		{
			// Displayed numbers are 1-based, so index 0 shows "1"; the name and the time go on two
			// lines inside a black rich-text color tag.
			_TextNumber.text = "<color=#000000>" + (nIndex + 1) + "</color>";
			_TextNameTime.text = "<color=#000000>" + strName + "\n(" + strTime + ")</color>";
		}
		#endregion
	}
	#endregion

	#region Variables
	private enum EAction
	{
		NONE,
		SAVE,
		LOAD
	}
	public DialogInOut _InOutDialogWait;
	public SlotData[] _Slots;
	public int _MaxSongNameLength = 16;
	/// <summary>
	/// Set on mouse down and read on mouse up, and then reused as the slot for the delete
	/// confirmation, the load and the save; -1 means no slot is selected.
	/// </summary>
	private int m_nSlotSelected = -1;
	private bool m_bDeleteSongToRecord;
	private EAction m_eAction;

	private float m_fSongLenght;
	#endregion

	#region Properties
	public bool HasEmptySlot
	{
		get
		{
			for (int a = 0; a < _Slots.Length; ++a)
				if (_Slots[a].IsEmpty == true)
					return true;
			return false;
		}
	}
	public bool DeleteSongToRecord
	{
		get { return m_bDeleteSongToRecord; }
		set
		{
			// While true the play buttons are hidden; EvEndHiding clears this flag when the dialog
			// finishes hiding.
			m_bDeleteSongToRecord = value;
			for (int a = 0; a < _Slots.Length; ++a)
			{
				_Slots[a].BtnPlayVisible = !value;
			}
		}
	}
	#endregion

	#region Events
	public static event System.Action EventBtnCloseDialogPressed;
	public static event System.Action<int, float, string> EventBtnSlotPlayPressed;
	public static event System.Action<int> EventBtnSlotDeletePressed;
	public static event System.Action<int> EventBtnSharePressed;
	public static event System.Action<int> EventEnteredNameForNewSong;
	public static event System.Action EventStartRecording;
	#endregion

	#region Unit methods
	public override void Awake()
	{
		base.Awake();
		SongsManager.EventStopRecording += EvStopRecording;
		SongsManager.EventSaveSongSucceed += EvSaveSongSucceed;
		SongsManager.EventLoadSongSucceed += EvLoadSongSucceed;
		DialogStageMenu.EventBtnFolderPressed += EvtBtnFolderPressed;
		_InOutDialogWait._EvShowingEnd += EvDialogWaitEndShowing;
		InitSlots();
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
		// The confirm handler is added only when delete is pressed; removing it here covers a
		// dialog destroyed while a confirmation is pending, and removing a handler that is not
		// subscribed has no effect.
		DialogConfirm.EventButtonPressed -= EvBtnConfirmPressed;
		SongsManager.EventStopRecording -= EvStopRecording;
		SongsManager.EventSaveSongSucceed -= EvSaveSongSucceed;
		SongsManager.EventLoadSongSucceed -= EvLoadSongSucceed;
		DialogStageMenu.EventBtnFolderPressed -= EvtBtnFolderPressed;
	}
	public override bool EvMouseButtonDown(int nID, Vector3 vPos, Camera coCamera)
	{
		if (this.IsActive)
		{
			Ray ray = coCamera.ScreenPointToRay(vPos);
			RaycastHit hit;
			// The first entry of _Buttons acts as the close button here.
			if (_Buttons[0].Raycast(ray, out hit, float.PositiveInfinity))
			{
				Visible = false;
				if (EventBtnCloseDialogPressed != null)
					EventBtnCloseDialogPressed();
				return true;
			}
			// Reset before the loop, so a press that misses every slot makes the following mouse
			// up do nothing.
			m_nSlotSelected = -1;
			for (int a = 0; a < _Slots.Length; ++a)
				if (_Slots[a].CheckSlotPressed(ray))
				{
					m_nSlotSelected = a;
					if (_Slots[a].CheckBtnPlayPressed(ray) == true)
					{
						_Slots[a].HiglightBtnPlayVisible = true;
					}
					else
					if (_Slots[a].CheckBtnDeletePressed(ray) == true)
					{
						_Slots[a].HiglightBtnDeleteVisible = true;
					}
					else
					if (_Slots[a].CheckBtnSharePressed(ray) == true)
					{
						_Slots[a].HiglightBtnShareVisible = true;
					}
					// Any hit on a slot consumes the press, even outside its buttons, and only the
					// first slot hit is handled.
					return true;
				}
		}
		return false;
	}
	public override void EvMouseButtonUp(int nID, Vector3 vPos, Camera coCamera)
	{
		if (m_nSlotSelected >= 0)
		{
			Ray ray = coCamera.ScreenPointToRay(vPos);
			if (_Slots[m_nSlotSelected].CheckSlotPressed(ray)) //if we are above a slot
			{
				// Both the release ray and the highlight from the press are required. For example,
				// a press on play followed by a release on delete fires nothing, because the
				// delete highlight was never set.
				if (_Slots[m_nSlotSelected].CheckBtnPlayPressed(ray) && _Slots[m_nSlotSelected].HiglightBtnPlayVisible)
					EvBtnPlayPressed(m_nSlotSelected);
				else
				if (_Slots[m_nSlotSelected].CheckBtnDeletePressed(ray) && _Slots[m_nSlotSelected].HiglightBtnDeleteVisible)
					EvBtnDeletePressed(m_nSlotSelected);
				else
				if (_Slots[m_nSlotSelected].CheckBtnSharePressed(ray) && _Slots[m_nSlotSelected].HiglightBtnShareVisible)
					EvBtnSharePressed(m_nSlotSelected);
			}

			// Highlights are cleared whether or not an action fired; m_nSlotSelected is kept for
			// the confirm and load paths.
			_Slots[m_nSlotSelected].HiglightBtnPlayVisible = false;
			_Slots[m_nSlotSelected].HiglightBtnDeleteVisible = false;
			_Slots[m_nSlotSelected].HiglightBtnShareVisible = false;
		}
	}

	private void EvBtnPlayPressed(int nSlotIndex)
	{
		// Input stays off until the wait dialog has shown and ActionLoadSong turns it back on.
		GameInput.IsActive = false;
		_InOutDialogWait.Visible = true;
		m_eAction = EAction.LOAD;
	}
	private void EvBtnDeletePressed(int nSlotIndex)
	{
		m_nSlotSelected = nSlotIndex;
		DialogConfirm coDialog = TSingleton<DialogManager>.singleton["DialogConfirm"] as DialogConfirm;
		coDialog.InitText(coDialog._TextDeleteSong);
		// The handler is subscribed on each delete press and removed in EvBtnConfirmPressed after
		// any answer.
		DialogConfirm.EventButtonPressed += EvBtnConfirmPressed;
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConfirm");
	}
	private void EvBtnSharePressed(int nSlotIndex)
	{
		if (EventBtnSharePressed != null)
			EventBtnSharePressed(nSlotIndex);
	}
	private void EvBtnConfirmPressed(EButtonType eBtnType)
	{
		if (eBtnType == EButtonType.YES)
		{
			// Only the slot's display and empty flag are reset here; listeners of
			// EventBtnSlotDeletePressed receive the index.
			_Slots[m_nSlotSelected].SetTextNumberNameTime(m_nSlotSelected, "Empty", "00:00");
			_Slots[m_nSlotSelected].IsEmpty = true;
			if (EventBtnSlotDeletePressed != null)
				EventBtnSlotDeletePressed(m_nSlotSelected);
		}
		DialogConfirm.EventButtonPressed -= EvBtnConfirmPressed;
	}

	void EvStopRecording(float fSongLength)
	{
		TSingleton<DialogManager>.singleton.ShowDialog("DialogSongSelector");
		GameInput.IsActive = false;
		m_fSongLenght = fSongLength;
		// Replaces the dialog's showing-end callback, so the keyboard opens once the selector has
		// finished appearing; ShowKeyboard clears it, so it runs once.
		_DialogInOut._EvShowingEnd = ShowKeyboard;
	}

	public override void EvEndHiding()
	{
		base.EvEndHiding();
		// When the dialog was opened in delete-to-record mode, closing it restores the play
		// buttons and starts recording only if a slot is now free.
		if (DeleteSongToRecord)
		{
			DeleteSongToRecord = false;
			if (HasEmptySlot == true && EventStartRecording != null)
				EventStartRecording();
		}
		for (int a = 0; a < _Slots.Length; ++a)
			_Slots[a].BtnShareVisible = false;
	}
	#endregion

	#region Inner methods
	void ShowKeyboard()
	{
		_DialogInOut._EvShowingEnd = null;

		GameInput.IsActive = true;
		// With no empty slot the index is -1 and no keyboard opens, although input has already
		// been turned back on.
		m_nSlotSelected = GetFirstEmptySlot();
		if (m_nSlotSelected != -1)
		{
			// The keyboard is prefilled with the stored name, or a 1-based default; for level 2
			// and slot 0 the key is "SongName_2_0" and the default is "New Song 1".
			StartCoroutine(KeyboardHandler(TouchScreenKeyboard.Open(PlayerPrefs.GetString("SongName_" + Application.loadedLevel + "_" + m_nSlotSelected, "New Song " + (m_nSlotSelected + 1)), TouchScreenKeyboardType.Default), m_fSongLenght, 0.0f, _MaxSongNameLength));
		}
	}
	private void EvDialogWaitEndShowing()
	{
		// Runs only after the wait dialog has fully appeared, so it is on screen before the load
		// or save work starts; NONE simply closes it again.
		switch (m_eAction)
		{
			case EAction.NONE:
				_InOutDialogWait.Visible = false;
				GameInput.IsActive = true;
				break;

			case EAction.LOAD:
				ActionLoadSong();
				break;

			case EAction.SAVE:
				ActionSaveSong();
				break;
		}
	}

	void ActionLoadSong()
	{
		// Listeners receive the slot, its stored length (0 if missing) and its stored name
		// ("Empty" if missing).
		if (EventBtnSlotPlayPressed != null)
			EventBtnSlotPlayPressed(m_nSlotSelected, PlayerPrefs.GetFloat("SongLength_" + Application.loadedLevel + "_" + m_nSlotSelected, 0.0f), PlayerPrefs.GetString("SongName_" + Application.loadedLevel + "_" + m_nSlotSelected, "Empty"));
		_InOutDialogWait.Visible = false;
		GameInput.IsActive = true;
		// Resetting to NONE means a later showing of the wait dialog with no pending action just
		// closes it.
		m_eAction = EAction.NONE;
	}

	void ActionSaveSong()
	{
		if (EventEnteredNameForNewSong != null)
			EventEnteredNameForNewSong(m_nSlotSelected);
		_InOutDialogWait.Visible = false;
		GameInput.IsActive = true;
		m_eAction = EAction.NONE;
	}
	private void InitSlots()
	{
		int nStageID = Application.loadedLevel;
		// The last-recorded key uses the level name, while the song keys use the level index.
		int nLastSongRecorded = PlayerPrefs.GetInt("LastRecordedSlot" + Application.loadedLevelName, -1); //check last slot recordered
		for (int a = 0; a < _Slots.Length; ++a)
			InitOneSlot(PlayerPrefs.GetFloat("SongLength_" + nStageID + "_" + a, 0.0f), a, nStageID, (nLastSongRecorded == a));
	}
	private void InitOneSlot(float fTimePlayed, int nSlotIndex, int nStageID, bool bBtnShareVisible)
	{
		// A positive stored length marks the slot as filled; zero or a missing key falls through
		// to the empty branch.
		if (fTimePlayed > 0.0f)
		{
			// Worked example: 125.6 s rounds to 126, giving 2 minutes and 6 seconds, shown as
			// "02:06". Minutes are not capped, so 3725 s shows as "62:05".
			int nSecondTimePlayed = Mathf.RoundToInt(fTimePlayed);
			int nMinutes = nSecondTimePlayed / 60;
			int nSeconds = nSecondTimePlayed - (nMinutes * 60);
			_Slots[nSlotIndex].SetTextNumberNameTime(nSlotIndex, PlayerPrefs.GetString("SongName_" + nStageID + "_" + nSlotIndex, "Empty"), nMinutes.ToString("D2") + ":" + nSeconds.ToString("D2"));
			_Slots[nSlotIndex].IsEmpty = false;
			_Slots[nSlotIndex]._BtnShare.gameObject.SetActive(false);
			if (_Slots[nSlotIndex].BtnShareVisible == true)
			{
				int nLastRecordedSlot = PlayerPrefs.GetInt("LastRecordedSlot" + Application.loadedLevelName, -1);
				if (nLastRecordedSlot != -1 && nLastRecordedSlot != nSlotIndex)
					_Slots[nLastRecordedSlot].BtnShareVisible = false;
				PlayerPrefs.SetInt("LastRecordedSlot" + Application.loadedLevelName, nSlotIndex);
				if (Application.loadedLevelName == "Game_music01")
					PlayerPrefs.SetInt("LastRecordedSlotGame_music02", -1);
				else
					PlayerPrefs.SetInt("LastRecordedSlotGame_music01", -1);
			}
		}
		else
		{
			_Slots[nSlotIndex].SetTextNumberNameTime(nSlotIndex, "Empty", "00:00");
			_Slots[nSlotIndex].IsEmpty = true;
		}
	}

	IEnumerator KeyboardHandler(TouchScreenKeyboard coKeyboard, float fSongLength, float fDelay, int nMaxTextLength)
	{
		// The slot is kept here, since a press on the selector while the keyboard is open
		// changes m_nSlotSelected.
		int nSlot = m_nSlotSelected;
		// ShowKeyboard passes a delay of 0, so this yields for about one frame.
		yield return new WaitForSeconds(fDelay);
		if (coKeyboard != null)
		{
			float fTime = Time.realtimeSinceStartup;
			bool keyboard_available = true;
			while (!coKeyboard.done && keyboard_available == true)
			{
				yield return null;
				// Real time is used so the 0.5 s check is unaffected by Time.timeScale.
				if (Time.realtimeSinceStartup - fTime >= 0.5f)
					keyboard_available = CheckScreenKeyboardAvailable();
				if (coKeyboard.text.Length > nMaxTextLength)
				{
					// The text is trimmed every frame; with a limit of 16, a 20-character entry
					// keeps its first 16 characters.
					coKeyboard.text = coKeyboard.text.Substring(0, nMaxTextLength);
				}
			}
			// Trimmed again after the loop, since text entered on the final frame is not seen
			// inside it.
			if (coKeyboard.text.Length > nMaxTextLength)
			{
				coKeyboard.text = coKeyboard.text.Substring(0, nMaxTextLength);
			}
			PlayerPrefs.SetString("SongName_" + Application.loadedLevel + "_" + nSlot, coKeyboard.text);
			// The slot is refreshed at once with the recorded length, and the save then runs
			// through the wait dialog, which raises EventEnteredNameForNewSong.
			InitOneSlot(fSongLength, nSlot, Application.loadedLevel, true);
			// Restores the slot captured at the start, since presses while typing may have changed
			// the field.
			m_nSlotSelected = nSlot;
			m_eAction = EAction.SAVE;
			GameInput.IsActive = false;
			_InOutDialogWait.Visible = true;
		}
	}
	public bool CheckScreenKeyboardAvailable()
	{
		return true;
	}
	void EvSaveSongSucceed(int nStageID, int nSlot, float fSongLength)
	{
		InitOneSlot(fSongLength, nSlot, nStageID, true);
	}
	void EvLoadSongSucceed(int nStageID, int nSlot)
	{
		// Closes the selector once the song manager reports a successful load.
		Visible = false;
	}
	public int GetFirstEmptySlot()
	{
		// Returns the lowest empty index, or -1 when every slot is filled.
		for (int a = 0; a < _Slots.Length; ++a)
		{
			if (_Slots[a].IsEmpty == true)
				return a;
		}
		return -1;
	}
	private void EvtBtnFolderPressed()
	{
		int nLastSongRecorded = PlayerPrefs.GetInt("LastRecordedSlot" + Application.loadedLevelName, -1); //check last slot recordered
		for (int a = 0; a < _Slots.Length; ++a)
		{
			_Slots[a].BtnShareVisible = (a == nLastSongRecorded) && !_Slots[a].IsEmpty;
		}
	}

	/// <summary>
	/// Editor menu action that fills each slot's share collider from the child named "ButtonShare"
	/// under its box collider, and the highlight from that child's first child.
	/// </summary>
	[ContextMenu("Set BtnShare")]
	public void SetShareButton()
	{
		for (int a = 0; a < _Slots.Length; ++a)
		{
			_Slots[a]._BtnShare = _Slots[a]._BoxCollider.transform.FindChild("ButtonShare").GetComponent<Collider>();
			_Slots[a]._HiglightBtnShare = _Slots[a]._BtnShare.transform.GetChild(0).gameObject;
		}
	}
	#endregion
}
