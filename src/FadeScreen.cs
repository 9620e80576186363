/*
 * Runs stage transitions as one persistent instance. A stage start or quit event shows the fade
 * overlay, and once it is fully shown the level is loaded and audio is silenced. MonsterManager
 * and CrystalsManager report loading items, which are counted into a percentage. When every
 * reported item is loaded the overlay hides, and on hiding, input is reactivated and
 * EventEndHiding is raised. While a transition runs, Update ties the global audio volume to the
 * overlay.
 */
using UnityEngine;

public class FadeScreen : MonoBehaviour 
{
	public static event System.Action EventEndShowing;
	public static event System.Action EventEndHiding;
	
	public static event System.Action EventEndLoadingAllItems;
	
	public Camera _Camera;
	public DialogFadeInOut _FadeInOut;
	public Renderer _BgrndCenterSide;
	public TextMesh _PercentLoaded;
	
	
	public static FadeScreen singleton;
	
	string m_strStageName = string.Empty;
	
	int m_nNumTotalItemsToLoad;
	int m_nNumItemsLoaded;
	
	// Use this for initialization
	void Awake () 
	{
		// The first instance keeps itself across level loads; any later copy destroys itself.
		if (singleton == null)
		{
			_PercentLoaded.gameObject.SetActive(false);
			
			_FadeInOut._EvShowingEnd += new DialogInOut.delegateInOutEnd(EvEndShowing);
			_FadeInOut._EvHidingEnd += new DialogInOut.delegateInOutEnd(EvEndHiding);
			
			DialogMainMenu.EventStartStage += new System.Action<int, string>(EvBtnStagePressed);
			
			DialogAudioFilters.EventQuitStage += new System.Action(EvQuitStage);
			DialogMainMenu.EventQuitStage += new System.Action(EvQuitStage);
			DialogStageBanner.EventQuitStage += new System.Action(EvQuitStage);
			DialogStageMenu.EventQuitStage += new System.Action(EvQuitStage);
			
			MonsterManager.EventStartLoading += new System.Action<int>(EvStartLoading);
			MonsterManager.EventMonsterLoaded += new System.Action<int, int, Item>(EvMonsterLoaded);
			
			CrystalsManager.EventCrystalSfxStartLoading += new System.Action<int>(EvStartLoading);
			CrystalsManager.EventCrystalSfxLoaded += new System.Action<int, int>(EvCrystalSfxLoaded);
			
			singleton = this;
			
			PlayerPrefs.SetString("LoadingStageName", "MainMenu");
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
		// Runs in both branches. Update is enabled only during a transition.
		enabled = false;
	}
	
	void OnDestroy()
	{
		DialogMainMenu.EventStartStage -= new System.Action<int, string>(EvBtnStagePressed);
		DialogAudioFilters.EventQuitStage -= new System.Action(EvQuitStage);
		DialogMainMenu.EventQuitStage -= new System.Action(EvQuitStage);
		DialogStageBanner.EventQuitStage -= new System.Action(EvQuitStage);
		
		DialogStageMenu.EventQuitStage -= new System.Action(EvQuitStage);
		
		MonsterManager.EventStartLoading -= new System.Action<int>(EvStartLoading);
		MonsterManager.EventMonsterLoaded -= new System.Action<int, int, Item>(EvMonsterLoaded);
		
		CrystalsManager.EventCrystalSfxStartLoading -= new System.Action<int>(EvStartLoading);
		CrystalsManager.EventCrystalSfxLoaded -= new System.Action<int, int>(EvCrystalSfxLoaded);
	}
	
	void Update()
	{
		// A blend of 0 gives full volume, and 1 gives silence.
		AudioListener.volume = 1.0f - _FadeInOut.Blend;
	}
	
	void EvBtnStagePressed(int nStageNr, string strStageName)
	{
		
		// Stores the stage being left, before m_strStageName is overwritten.
		PlayerPrefs.SetString("LoadingStageName", m_strStageName);
		
		
		m_strStageName = strStageName;

		
		_FadeInOut.Visible = true;
		
		_Camera.enabled = true;
		enabled = true;
	}
	
	void EvEndShowing()
	{
		TSingleton<IDCloudManager>.singleton.ConsumeCloudData();
		
		Application.LoadLevel(m_strStageName);
		
		AudioListener.volume = 0;
		
		if (EventEndShowing != null)
		{
			EventEndShowing();
		}
	}
	
	void EvEndHiding()
	{
		GameInput.IsActive = true;
		
		AudioListener.volume = 1;
		
		enabled = false;
		
		if (EventEndHiding != null)
		{
			EventEndHiding();
		}
	}
	
	void EvQuitStage()
	{
		GameInput.IsActive = false;
		m_strStageName = "MainMenu";
		
		_FadeInOut.Visible = true;
		
		_Camera.enabled = true;
		enabled = true;
	}
	
	void EvStartLoading(int nNumItems)
	{
		if (!_PercentLoaded.gameObject.activeSelf)
		{
			_PercentLoaded.gameObject.SetActive(true);
			_PercentLoaded.text = "0%";
		}
		// Totals add up across both sources, so monsters and crystal sounds share one percentage.
		m_nNumTotalItemsToLoad += nNumItems;
	}
	
	void EvMonsterLoaded(int nCurrentIndex, int nNumTotalMonsters, Item coMonster)
	{
		m_nNumItemsLoaded++;
		// With 3 of 8 items loaded, the text reads 38%.
		_PercentLoaded.text = Mathf.RoundToInt(((float)(m_nNumItemsLoaded)  / m_nNumTotalItemsToLoad) * 100.0f)+"%";
		
		// Completion needs the count to equal the summed total exactly. EvEndLoading then resets
		// both counters for the next load.
		if (m_nNumItemsLoaded == m_nNumTotalItemsToLoad)
		{
			EvEndLoading();
		}
	}
	
	void EvCrystalSfxLoaded(int nCurrent, int nTotoal)
	{
		m_nNumItemsLoaded++;
		_PercentLoaded.text = Mathf.RoundToInt(((float)(m_nNumItemsLoaded)  / m_nNumTotalItemsToLoad) * 100.0f)+"%";
		
		if (m_nNumItemsLoaded == m_nNumTotalItemsToLoad)
		{
			EvEndLoading();
		}
	}
	
	void EvEndLoading()
	{
		_FadeInOut.Visible = false;
		
		_PercentLoaded.gameObject.SetActive(false);
		
		m_nNumTotalItemsToLoad = 0;
		m_nNumItemsLoaded = 0;

		if (EventEndLoadingAllItems != null)
		{
			EventEndLoadingAllItems();
		}
	}
	
}
