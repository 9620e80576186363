/*
 * Keeps a static singleton that follows playback of a master AudioSource and drives the
 * _AudioKlaskanie fader. Awake disables the component until FadeScreen.EventEndHiding arrives.
 * EvEndLoading then takes the master source from MonsterManager, records its sample counts, calls
 * EnableClap and turns Update on. Update counts each wraparound of the master's timeSamples as a
 * loop and fades _AudioKlaskanie out when EnableClap's timer runs out. The Item slot handlers keep
 * a list of items on stage and may call EnableClap when an item enters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Synchro : MonoBehaviour {

	public static Synchro singleton = null;

	/// <summary>
	/// Cicho and Glosno are y values that GetWaga reads and OnDrawGizmos draws as lines.
	/// </summary>
	public float Cicho = 0f;
	public float Glosno = 0f;

	public AudioSource Master = null;
	public AudioFadeInOut _AudioKlaskanie= null;
	public AudioListener _AudioListener = null;
	public SongsManager _SongsManager = null;

	public int _ProbKlaskania = 50;

	public const int NUM_SAMPLES_SILENCE = 0;

	/// <summary>
	/// Sample length of the master clip and its integer half, both set in EvEndLoading.
	/// </summary>
	private int m_nMasterNumSamples = 1;
	private int m_nHalfMasterNumSamples = 1;

	/// <summary>
	/// Master position seen on the previous Update, used to detect a wrap back to the start.
	/// </summary>
	private int m_nPrevTimeSamples = 0;
	private int m_nLoops = 0;

	public int Loops { get{ return m_nLoops; } }

	public int MasterNumSamples { 

		get { return m_nMasterNumSamples; }
		
		set { m_nMasterNumSamples = value; } 
	}

	public int HalfMasterNumSamples { 
		get { return m_nHalfMasterNumSamples; }
		set { m_nHalfMasterNumSamples = value; } 
	}
	
	public float _MinTimeKlaskanie = 4.0f;
	public float _MaxTimeKlaskanie = 5.0f;
	private float m_fTimerKlaskania = 0f;
	private bool m_bKlaskanieEnabled = false;
	
	public static System.Action<int, int> EventLoop;
	public static System.Action EventClapEnabled;
	public static System.Action EventClapDisabled;
	public static System.Action EventFirstMonsterOnStage;
	public static System.Action EventLastMonsterLeftStage;

	private List<Item> m_vPlayingItems = new List<Item>();

	void Awake () {

		singleton = this;

		Item.EventMonsterInTheSlot += EvMonsterInTheSlot;
		Item.EventMonsterOutFromTheSlot += EvMonsterOutFromTheSlot;
		FadeScreen.EventEndHiding += EvEndLoading;

		AudioListener.volume = 1.0f;
		// Disabled so that Update, which reads Master, waits until EvEndLoading has assigned it.
		this.enabled = false;
	}

	void Start () 
	{
	}

	void OnDestroy () 
	{
		Item.EventMonsterInTheSlot -= EvMonsterInTheSlot;
		Item.EventMonsterOutFromTheSlot -= EvMonsterOutFromTheSlot;
		FadeScreen.EventEndHiding -= EvEndLoading;
	}

	void OnDrawGizmos () 
	{
		Debug.DrawLine( new Vector3(-10.0f, Cicho, 0f), new Vector3(10.0f, Cicho, 0f), Color.red );
		Debug.DrawLine( new Vector3(-10.0f, Glosno, 0f), new Vector3(10.0f, Glosno, 0f), Color.green );
	}

	void Update()
	{
		if( Master.isPlaying )
		{
			// A position lower than last frame's means playback wrapped, for example from 88000
			// back to 120. The new position is passed along with the loop count.
			if( m_nPrevTimeSamples > Master.timeSamples )
			{
				m_nLoops++;
				
				if( EventLoop != null )
					EventLoop( m_nLoops, Master.timeSamples );
			}
			
			m_nPrevTimeSamples = Master.timeSamples;
		}

		if( m_bKlaskanieEnabled )
		{
			m_fTimerKlaskania -= Time.deltaTime;

			if( m_fTimerKlaskania <= 0f )
			{
				m_bKlaskanieEnabled = false;
				_AudioKlaskanie.FadeOut();
			}
		}
	}

	/// <summary>
	/// Returns 1 at Glosno, falling linearly to 0 at the distance between Cicho and Glosno and
	/// below 0 beyond it. For example, Cicho 0, Glosno 2 and pos 1.5 give 1 - 0.5 / 2 = 0.75.
	/// </summary>
	public float GetWaga( float pos )
	{
		float fRet = 0f;
		float dist = Mathf.Abs( Glosno - Cicho );
		fRet = Mathf.Abs( pos - Glosno ) / dist;
		
		return 1f - fRet;
	}

	public void EvMonsterInTheSlot( Item coMonster )
	{
		// Random.Range with ints excludes 100, so _ProbKlaskania is a percent chance; a value of
		// 50 succeeds for 50 of the 100 possible values.
		if( !_AudioKlaskanie.IsPlaying() && Random.Range(0, 100) < _ProbKlaskania )
		{
			EnableClap();
			coMonster.EnableFxClap();
		}

		// Contains keeps each item listed once, and EventFirstMonsterOnStage fires when the list
		// grows from empty to one item.
		if( !m_vPlayingItems.Contains(coMonster) )
		{
			m_vPlayingItems.Add( coMonster );

			if( EventFirstMonsterOnStage!=null && m_vPlayingItems.Count == 1 )
				EventFirstMonsterOnStage();
		}
	}

	private void EvMonsterOutFromTheSlot( Item coMonster )
	{
		m_vPlayingItems.Remove( coMonster );
		
		// Fires whenever the list is empty afterwards, including when the removed item was not in
		// it.
		if( EventLastMonsterLeftStage!=null && m_vPlayingItems.Count == 0 )
			EventLastMonsterLeftStage();
	}

	void EvEndLoading()
	{
		Master = MonsterManager.singleton.GetMaster().audio;
		// Priority 0 is the highest in Unity, so the master outranks _AudioKlaskanie at 1.
		Master.priority = 0;
		_AudioKlaskanie._AudioSource.priority = 1;

		m_nMasterNumSamples = Master.clip.samples;
		m_nHalfMasterNumSamples = m_nMasterNumSamples / 2;

		EnableClap();
		
		this.enabled = true;
	}

	void EnableClap()
	{
		m_bKlaskanieEnabled = true;
		// Seconds before Update fades _AudioKlaskanie out again.
		m_fTimerKlaskania = UnityEngine.Random.Range(_MinTimeKlaskanie, _MaxTimeKlaskanie);
		
		// Starts _AudioKlaskanie at the master's current sample so the two play in step.
		_AudioKlaskanie.TimeSamples = Master.timeSamples;
		_AudioKlaskanie.FadeIn();

		if( EventClapEnabled!=null )
			EventClapEnabled();
	}
}
