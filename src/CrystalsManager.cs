/*
 * Keeps the crystals hidden until the saved play time reaches _TimeToShow seconds, which is
 * checked whenever the fade screen finishes hiding. Once shown, it listens to touches and
 * ray-casts them against an enclosing collider and then each crystal. A hit crystal plays a sound
 * chosen by the current sample position of Synchro.singleton.Master. The volume comes from
 * _AnimVolume over the share of slots with monsters on stage, and playing sources are capped at
 * _MaxNumPlaying. Clips are loaded from Resources one per frame after Start, and progress is
 * announced through static events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrystalsManager : MonoBehaviour 
{
	/// <summary>
	/// One sound choice of a crystal for an inclusive sample range, with a pool of instantiated
	/// audio sources that it reuses.
	/// </summary>
	[System.Serializable]
	public class CrystalSfxData 
	{
		public int _SampleStart;
		public int _SampleEnd;
		public GameObject _CrystalSound;
		List<AudioSource> m_vCrystalSounds = new List<AudioSource>();
		
		public bool IsInRange(int nSample)
		{
			return (nSample >= _SampleStart && nSample <= _SampleEnd);
		}
		
		/// <summary>
		/// Reuses the first idle pooled source. Otherwise it instantiates _CrystalSound, gives it
		/// the clip loaded under the prefab's name and keeps it in the pool. That name must already
		/// be in m_vLoadedSfx, since the dictionary indexer throws on a missing key.
		/// </summary>
		public AudioSource PlaySound(Transform coParent, CrystalsManager coManager)
		{
			for (int i = 0; i < m_vCrystalSounds.Count; ++i)
			{
				if (!m_vCrystalSounds[i].isPlaying)
				{
					m_vCrystalSounds[i].Play();
					return m_vCrystalSounds[i];
				}
			}
			
			GameObject coObj = Instantiate(_CrystalSound) as GameObject;
			
			AudioSource coSource = coObj.audio;
			coSource.clip = coManager.m_vLoadedSfx[_CrystalSound.name];
			coSource.transform.parent = coParent;
			coSource.Play();
			
			m_vCrystalSounds.Add(coSource);
			return coSource;
		}

		public void RemoveNotPlying()
		{
			// Walks backwards so that RemoveAt does not shift an entry that has not been visited
			// yet.
			for (int i = m_vCrystalSounds.Count - 1; i >= 0; --i)
			{
				if (!m_vCrystalSounds[i].isPlaying)
				{
					Destroy(m_vCrystalSounds[i].gameObject);
					m_vCrystalSounds.RemoveAt(i);
				}
			}
		}
		
		public void StopNotPlying()
		{
			for (int i = m_vCrystalSounds.Count - 1; i >= 0; --i)
			{
				if (!m_vCrystalSounds[i].isPlaying)
				{
					m_vCrystalSounds[i].Stop();
				}
			}
		}
		
		/// <summary>
		/// Adds a source to the pool without assigning a clip or playing it.
		/// </summary>
		public void CreateSound(Transform coParent)
		{
			GameObject coObj = Instantiate(_CrystalSound) as GameObject;
			AudioSource coSource = coObj.audio;
			coSource.transform.parent = coParent;
			m_vCrystalSounds.Add(coSource);
		}
		
	}

	/// <summary>
	/// One crystal: its scene root, press animation, collider, glow and its sound entries split by
	/// sample range.
	/// </summary>
	[System.Serializable]
	public class CrystalData
	{
		public GameObject _Root;
		public Animation _AnimPressed;
		public Collider _Collider;
		public CrystalGlow _CrystalGlow;
		public CrystalSfxData[] _CrystalSfxData;
		
		/// <summary>
		/// Picks the first entry whose range holds nStartSample, triggers the glow, restarts the
		/// press animation if asked, and plays that entry's sound. With ranges 0..44099 and
		/// 44100..88199, sample 90000 matches neither, so a warning is logged and the last entry
		/// plays. Returns null only when there are no entries.
		/// </summary>
		public AudioSource PlaySfx(int nStartSample, Transform coParent, bool bPlayAnimHit, CrystalsManager coManager)
		{
			bool bIsSet = false;
			
			for (int i = 0; i < _CrystalSfxData.Length; ++i)
			{
				bIsSet = _CrystalSfxData[i].IsInRange(nStartSample);
				if (bIsSet)
				{
					_CrystalGlow.EvCrystalPressed();
					if (bPlayAnimHit)
					{
						_AnimPressed.Rewind();
						_AnimPressed.Play();
					}
					return _CrystalSfxData[i].PlaySound(coParent, coManager);
				}
			}
			
			if (!bIsSet && _CrystalSfxData.Length > 0)
			{
				Debug.LogWarning("Sample "+nStartSample+" nie zmieniscil sie w zadnym krysztale");
				_CrystalGlow.EvCrystalPressed();
				if (bPlayAnimHit)
				{
					_AnimPressed.Rewind();
					_AnimPressed.Play();
				}
				return _CrystalSfxData[_CrystalSfxData.Length - 1].PlaySound(coParent, coManager);
			}
			
			return null;
		}
		
		public void RemoveNotPlaying()
		{
			for (int i = 0; i < _CrystalSfxData.Length; ++i)
			{
				_CrystalSfxData[i].RemoveNotPlying();
			}
		}
		
		public void StopNotPlaying()
		{
			for (int i = 0; i < _CrystalSfxData.Length; ++i)
			{
				_CrystalSfxData[i].StopNotPlying();
			}
		}
	}
	
	public static event System.Action EventShowCrystalsAvailable;
	
	public static event System.Action<int> EventCrystalSfxStartLoading;
	public static event System.Action<int, int> EventCrystalSfxLoaded;

	
	public int _MaxNumPlaying = 8;
	public AnimationCurve _AnimVolume;
	public float _TimeToShow = 60;
	public Collider _AllCrystalsCollider;
	public CrystalData[] _Crystals;
	
	
	
	bool m_bCrystalsAvailable = false;
	/// <summary>
	/// True only when the crystals were still locked at Awake, so the unlock dialog and the demo
	/// hits run just on the first unlock.
	/// </summary>
	bool m_bShowDialogCrystalsAvailable = false;
	int m_nNumMonstersOnStage;

	int m_nTotalNumSlots = 1;
	/// <summary>
	/// The touch that began on the crystals, or -1 when there is none. Only this touch drives drag
	/// and release handling.
	/// </summary>
	int m_nTouchPressedID = -1;
	/// <summary>
	/// The crystal that last started a sound for the current touch. It stops a held or dragged
	/// touch from retriggering the same crystal on every event.
	/// </summary>
	int m_nLastCrystalIndexPressed = -1;
	
	/// <summary>
	/// Accumulated play time in seconds, saved as "PlayedTime". m_fCurrentTime is the Time.time
	/// from which the running stretch is counted, and it stays 0 until loading first ends.
	/// </summary>
	float m_fTimePlayed = 0;
	float m_fCurrentTime = 0;
	
	Transform m_COTransform;
	
	List<AudioSource> m_vPlayingAudio = new List<AudioSource>();
	
	/// <summary>
	/// Clips keyed by sound prefab name, filled by LoadsSfxFromResources.
	/// </summary>
	Dictionary<string, AudioClip> m_vLoadedSfx = new Dictionary<string, AudioClip>();
	
	void Awake()
	{
		m_bCrystalsAvailable = PlayerPrefs.GetInt("CrystalsEnabled", 0) == 1 ? true : false;
		m_bShowDialogCrystalsAvailable = !m_bCrystalsAvailable;
		
		for (int i = 0; i < _Crystals.Length; ++i)
		{
			// Crystals start hidden even when already unlocked; ShowCrystals activates them after
			// loading.
			_Crystals[i]._Root.SetActive(false);
		}
		
		Item.EventMonsterLeftStage += new System.Action(EvMonsterLeftStage);
		Item.EventMonsterEnteredStage += new System.Action(EvMonsterEnteredStage);
		
		DialogStageMenu.EventQuitStage += new System.Action(EvQuitStage);
		
		FadeScreen.EventEndHiding += new System.Action(EvEndLoading);
		
		m_COTransform = transform;
	}
	
	/// <summary>
	/// Touch handlers are removed even if ShowCrystals never added them. Removing a handler that is
	/// not subscribed leaves the event unchanged, and a new delegate to the same method matches the
	/// one that was added.
	/// </summary>
	void OnDestroy()
	{
		GameInput.EventTouchDown -= new System.Action<int>(EvTouchDown);
		GameInput.EventTouchPressed -= new System.Action<int>(EvTouchPressed);
		GameInput.EventTouchUp -= new System.Action<int>(EvTouchUp);
		
		Item.EventMonsterLeftStage -= new System.Action(EvMonsterLeftStage);
		Item.EventMonsterEnteredStage -= new System.Action(EvMonsterEnteredStage);
		
		DialogStageMenu.EventQuitStage -= new System.Action(EvQuitStage);
		
		FadeScreen.EventEndHiding -= new System.Action(EvEndLoading);
	}
		
	void Start()
	{
		// The slot count is the denominator for the volume curve and the upper bound for the
		// monster count.
		m_nTotalNumSlots = SlotManager.singleton._Slots.Length;
		
		StartCoroutine(LoadsSfxFromResources());
	}
	
	void EvTouchDown(int nID)
	{
		Ray coRay = Camera.main.ScreenPointToRay(GameInput.GetPosition(nID));
		RaycastHit coHit;
		
		// The enclosing collider is tested first. Only then are the crystals tried in array order,
		// and the first hit wins.
		if (_AllCrystalsCollider.Raycast(coRay, out coHit, Mathf.Infinity))
		{
			m_nTouchPressedID = nID;
			
			for(int i = 0; i < _Crystals.Length; ++i)
			{
				if (_Crystals[i]._Collider.Raycast(coRay, out coHit, Mathf.Infinity))
				{
					EvCrystalHit(i, true);
					break;
				}
			}
		}
	}
	
	void EvTouchPressed(int nID)
	{
		if (m_nTouchPressedID == nID)
		{
			Ray coRay = Camera.main.ScreenPointToRay(GameInput.GetPosition(nID));
			RaycastHit coHit;
			
			bool bIsHit = false;
			
			if (_AllCrystalsCollider.Raycast(coRay, out coHit, Mathf.Infinity))
			{
				for(int i = 0; i < _Crystals.Length; ++i)
				{
					if (_Crystals[i]._Collider.Raycast(coRay, out coHit, Mathf.Infinity))
					{
						EvCrystalHit(i, true);
						bIsHit = true;
						break;
					}
				}
			}
			if (!bIsHit)
			{
				// Leaving every crystal clears the last index, so dragging back onto the same
				// crystal plays it again.
				m_nLastCrystalIndexPressed = -1;
			}
		}
	}
	
	void EvTouchUp(int nID)
	{
		if (m_nTouchPressedID == nID)
		{
			m_nTouchPressedID = -1;
			m_nLastCrystalIndexPressed= -1;
		}
	}
	
	void EvCrystalHit(int nIndex, bool bPlayAnimHit)
	{
		if (m_nLastCrystalIndexPressed != nIndex)
		{
			// Drops destroyed or finished sources before comparing against the cap.
			for (int i = m_vPlayingAudio.Count - 1; i >= 0; --i)
			{
				if (m_vPlayingAudio[i] == null || !m_vPlayingAudio[i].isPlaying)
				{
					m_vPlayingAudio.RemoveAt(i);
				}
			}
			
			if (m_vPlayingAudio.Count < _MaxNumPlaying)
			{
				AudioSource coSource = _Crystals[nIndex].PlaySfx(Synchro.singleton.Master.timeSamples, m_COTransform, bPlayAnimHit, this);
				if (coSource != null)
				{
					// The cast avoids integer division: 3 monsters on 6 slots evaluates the curve
					// at 0.5 rather than 0.
					coSource.volume = _AnimVolume.Evaluate((float)m_nNumMonstersOnStage / m_nTotalNumSlots);
					m_vPlayingAudio.Add(coSource);
					// Set only when a sound started, so a hit refused by the cap can retrigger on
					// the next drag event.
					m_nLastCrystalIndexPressed = nIndex;
				}
			}
		} 
	}
	
	void EvMonsterEnteredStage()
	{
		m_nNumMonstersOnStage++;
		// Clamping keeps the count between 0 and the slot total.
		m_nNumMonstersOnStage = Mathf.Clamp(m_nNumMonstersOnStage, 0, m_nTotalNumSlots);
	}
	
	void EvMonsterLeftStage()
	{
		m_nNumMonstersOnStage--;
		m_nNumMonstersOnStage = Mathf.Clamp(m_nNumMonstersOnStage, 0, m_nTotalNumSlots);
	}
	
	void ShowCrystals()
	{
		for (int i = 0; i < _Crystals.Length; ++i)
		{
			_Crystals[i]._Root.SetActive(true);
		}
		
		GameInput.EventTouchDown += new System.Action<int>(EvTouchDown);
		GameInput.EventTouchPressed += new System.Action<int>(EvTouchPressed);
		GameInput.EventTouchUp += new System.Action<int>(EvTouchUp);
		
		m_bCrystalsAvailable = true;
		
		// Logs the unlock only while the stored flag is still 0, that is, before it is set below.
		if (PlayerPrefs.GetInt("CrystalsEnabled", 0) == 0)
		{
			GoogleAnalytics.instance.LogScreen("CrystalManager -> Crystals Unlocked");
		}
		PlayerPrefs.SetInt("CrystalsEnabled", 1);
		
		// Plays the default clip of this object's Animation component.
		animation.Play();

		if (EventShowCrystalsAvailable != null)
		{
			EventShowCrystalsAvailable();
		}
	}
	
	void OnApplicationPause(bool bPause)
	{
		// On pause, adds the running stretch to the total and saves it; for example,
		// m_fCurrentTime 10 and Time.time 70 adds 60 seconds. On resume, the start is moved to now
		// so paused time is not counted.
		if (bPause && m_fCurrentTime > 0)
		{
			m_fTimePlayed += (Time.time - m_fCurrentTime);
			PlayerPrefs.SetFloat("PlayedTime", m_fTimePlayed);
			m_fCurrentTime = Time.time;
		}
		else
		{
			m_fCurrentTime = Time.time;
		}
	}
	
	/// <summary>
	/// Runs after each stage load, restoring the saved total and restarting the stretch.
	/// ShowCrystals is called only here, so reaching _TimeToShow during a stage shows the crystals
	/// at the next load.
	/// </summary>
	void EvEndLoading()
	{
		m_fTimePlayed = PlayerPrefs.GetFloat("PlayedTime", 0);
		m_fCurrentTime = Time.time;
		
		if (m_fTimePlayed >= _TimeToShow)
		{
			ShowCrystals();
		}
	}
	
	public void EvEndShowingCrystals()
	{
		if (m_bShowDialogCrystalsAvailable)
		{
			TSingleton<DialogManager>.singleton.ShowDialog("DialogCristal");
		}
	}

	/// <summary>
	/// A demo hit of the first crystal without the press animation, only on the first unlock. The
	/// following methods do the same for indexes 1 to 3.
	/// </summary>
	public void EvEndShowingCrystal1()
	{
		if (m_bShowDialogCrystalsAvailable)
		{
			EvCrystalHit(0, false);
		}
	}

	public void EvEndShowingCrystal2()
	{
		if (m_bShowDialogCrystalsAvailable)
		{
			EvCrystalHit(1, false);
		}
	}

	public void EvEndShowingCrystal3()
	{
		if (m_bShowDialogCrystalsAvailable)
		{
			EvCrystalHit(2, false);
		}
	}

	public void EvEndShowingCrystal4()
	{
		if (m_bShowDialogCrystalsAvailable)
		{
			EvCrystalHit(3, false);
		}
	}
	/// <summary>
	/// Saves the stretch played so far. m_fCurrentTime is not reset here because EvEndLoading
	/// restarts both values from the saved total.
	/// </summary>
	void EvQuitStage()
	{
		if (m_fCurrentTime > 0)
		{
			m_fTimePlayed += (Time.time - m_fCurrentTime);
			PlayerPrefs.SetFloat("PlayedTime", m_fTimePlayed);
		}
	}
	
	/// <summary>
	/// Reports the entry count, waits a frame, then visits every sound entry crystal by crystal,
	/// one per frame. For example, crystals with 3 and 2 entries give 5 steps: (0,0), (0,1), (0,2),
	/// (1,0), (1,1). Each distinct prefab name is loaded once from "_crystals/&lt;name&gt;", but
	/// duplicates still count, so the loaded count reaches the reported total.
	/// </summary>
	IEnumerator LoadsSfxFromResources()
	{
		int total_sfx_to_load = 0;
		
		for (int i = 0; i < _Crystals.Length; ++i)
		{
			total_sfx_to_load += _Crystals[i]._CrystalSfxData.Length;
		}
		
		if (EventCrystalSfxStartLoading != null)
		{
			EventCrystalSfxStartLoading(total_sfx_to_load);
		}
		
		yield return null;
		
		int num_loaded_sfx = 0;
		int current_crystal = 0;
		int current_crystal_sfx = 0;
		
		string crystal_name = string.Empty;
		
		while(num_loaded_sfx<total_sfx_to_load)
		{
			crystal_name = _Crystals[current_crystal]._CrystalSfxData[current_crystal_sfx]._CrystalSound.name;
			
			if(!m_vLoadedSfx.ContainsKey(crystal_name))
			{
				m_vLoadedSfx.Add(crystal_name, Resources.Load("_crystals/"+crystal_name, typeof(AudioClip)) as AudioClip);
			}
			
			
			current_crystal_sfx++;
			if( current_crystal_sfx >= _Crystals[current_crystal]._CrystalSfxData.Length)
			{
				current_crystal++;
				current_crystal_sfx = 0;
			}
			
			yield return null;
			num_loaded_sfx++;
			
			if(EventCrystalSfxLoaded!=null)
			{
				EventCrystalSfxLoaded( num_loaded_sfx, total_sfx_to_load );
			}
		}
	}
}
