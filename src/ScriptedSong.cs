/*
 * Plays a scripted arrangement: on each Synchro loop event it returns the monsters of the current
 * entry in _Loops to their initial positions and puts the next entry's monsters on their slots,
 * wrapping at the end. The Play button toggles it and raises EventPlayEnabled; the Random, Record
 * and Folder buttons only switch it off.
 */
using UnityEngine;

public class ScriptedSong : MonoBehaviour 
{
	public static System.Action<bool> EventPlayEnabled;
	public int _StartFromLoop;
	
	public SongData[] _Loops;
	
	[System.Serializable]
	public class SongData
	{
		public SongData2 [] _Monsters;
	}
	
	[System.Serializable]
	public class SongData2
	{
		public Slot _Slot;
		/// <summary>
		/// Matched by GameObject name against MonsterManager.singleton, so names must match the
		/// managed monsters.
		/// </summary>
		public GameObject _MonsterName;
	}
	
	private bool m_bEnabled;
	
	/// <summary>
	/// -1 means no entry placed yet, so the first loop event has nothing to clear.
	/// </summary>
	private int m_nCurrIndex = -1;
	
	void Awake ()
	{
		Synchro.EventLoop += new System.Action<int, int> (EvLoopEnded);
		
		DialogStageMenu.EventBtnPlayPressed += new System.Action (EvBtnPlayPressed);
		DialogStageMenu.EventBtnRandomPressed += new System.Action (EvBtnRandomPressed);
		DialogStageMenu.EventBtnRecordPressed += new System.Action (EvBtnRecordPressed);
		DialogStageMenu.EventBtnFolderPressed += new System.Action (EvBtnFolderPressed);
	}
	
	void OnDestroy ()
	{
		Synchro.EventLoop -= new System.Action<int, int> (EvLoopEnded);
		
		DialogStageMenu.EventBtnPlayPressed -= new System.Action (EvBtnPlayPressed);
		DialogStageMenu.EventBtnRandomPressed -= new System.Action (EvBtnRandomPressed);
		DialogStageMenu.EventBtnRecordPressed -= new System.Action (EvBtnRecordPressed);
		DialogStageMenu.EventBtnFolderPressed -= new System.Action (EvBtnFolderPressed);
	}
	
	private void EvLoopEnded (int nNumLoops, int nTimeSamples)
	{
		if (m_bEnabled)
		{
			if (m_nCurrIndex >= 0)
			{
				for (int i = 0; i < _Loops [m_nCurrIndex]._Monsters.Length; i ++)
				{
					MonsterManager.singleton [_Loops [m_nCurrIndex]._Monsters [i]._MonsterName.name].SetOnInitPos ();
				}
			}
			
			m_nCurrIndex ++;
			
			// Example: with 3 entries at index 2, the increment gives 3, which wraps to 0.
			if (m_nCurrIndex >= _Loops.Length)
			{
				m_nCurrIndex = 0;
			}
			
			for (int i = 0; i < _Loops [m_nCurrIndex]._Monsters.Length; i ++)
			{
				MonsterManager.singleton [_Loops [m_nCurrIndex]._Monsters [i]._MonsterName.name].SetOnSlot (_Loops [m_nCurrIndex]._Monsters [i]._Slot);
			}
		}
	}
	
	private void EvBtnPlayPressed ()
	{
		if (_Loops.Length > 0)
		{
			m_bEnabled = !m_bEnabled;
			
			if (! m_bEnabled)
			{
				// Stopping clears the index but leaves the placed monsters where they are.
				m_nCurrIndex = -1;
			}
			
			else
			{
				MonsterManager.singleton.Reset ();
				// Starting resets every monster and immediately places the _StartFromLoop entry,
				// which must be a valid index into _Loops.
				m_nCurrIndex = _StartFromLoop;
				for (int i = 0; i < _Loops [m_nCurrIndex]._Monsters.Length; i ++)
				{
					MonsterManager.singleton [_Loops [m_nCurrIndex]._Monsters [i]._MonsterName.name].SetOnSlot (_Loops [m_nCurrIndex]._Monsters [i]._Slot);
				}
			}
			
			if (EventPlayEnabled != null)
				EventPlayEnabled (m_bEnabled);
		}
	}
	
	private void EvBtnRandomPressed ()
	{
		// Switching off keeps m_nCurrIndex; the next Play press sets it again when play starts.
		m_bEnabled = false;
	}
	
	private void EvBtnRecordPressed ()
	{
		m_bEnabled = false;
	}
	
	private void EvBtnFolderPressed ()
	{
		m_bEnabled = false;
	}
}
