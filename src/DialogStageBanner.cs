/*
 * Manages a stage banner area and the confirmation for quitting the stage. The dialog deactivates
 * itself on Awake; ShowBanner instantiates an ad adapter prefab unless the PlayerPrefs key
 * "Zakupiono" is nonzero, and raises a created or destroyed event. Visibility changes reported by
 * AdsWrapper toggle the local banner renderer, which stays hidden while an ad shows. Pressing ESC
 * pauses MonsterManager behind a confirm dialog: "yes" destroys the banner and raises
 * EventQuitStage, any other answer resumes the monsters.
 */
using UnityEngine;
using System.Collections;

public class DialogStageBanner : TDialog
{
	#region Variables
	public WWWTexture1 _Banner;
	public MeshRenderer _BannerMeshRenderer;
	public GameObject _AdMobAdapter;
	public Texture _TextureDonated;
	private Texture m_CODefaultTexture;
	private bool m_biAdsVisible;
	private bool m_bQuitStage;
	private bool m_bZakupiono;
	public bool _BannerOnBottom = true;
	#endregion

	#region Events
	public static event System.Action EventBannerCreated;
	public static event System.Action EventBannerDestroyed;
	public static event System.Action EventQuitStage;
	#endregion

	#region Unit methods
	public override void Awake()
	{
		base.Awake();
		gameObject.SetActive(false);
	}

	public override void OnDestroy()
	{
		AdsWrapper.EventAdViewDidChanged -= AdViewDidChanged;
	}

	public override bool EvMouseButtonDown(int nID, Vector3 vPos, Camera coCamera)
	{
		// Every press is consumed while this dialog receives input.
		return true;
	}

	public void AdViewDidChanged(bool bShowed)
	{
		// Stored so EvStopRecording can tell whether an ad currently covers the area.
		m_biAdsVisible = bShowed;
		if (bShowed)
		{
			_Banner.enabled = false;
			_Banner.StopAllCoroutines();
			_BannerMeshRenderer.enabled = false;
		}
		else if (!m_bQuitStage)
		{
			// Once the stage is quitting, the local banner stays hidden even after the ad
			// disappears.
			_BannerMeshRenderer.enabled = true;
		}
	}

	public void adMobDidShow()
	{
		m_biAdsVisible = true;
		_Banner.enabled = false;
		_Banner.StopAllCoroutines();
		_BannerMeshRenderer.enabled = false;
	}
	void EvStartRecording(float fTime)
	{
		_BannerMeshRenderer.enabled = false;
	}
	void EvStopRecording(float fTime)
	{
		// After recording, the banner returns only if no ad is showing and m_bZakupiono is false.
		_BannerMeshRenderer.enabled = !m_biAdsVisible && !m_bZakupiono;
	}

	public override void EvKeyESCPressed()
	{
		// Subscribed on each ESC press and removed in EvQuitConfirmed after any answer.
		DialogConfirm.EventButtonPressed += EvQuitConfirmed;
		DialogConfirm coDialog = TSingleton<DialogManager>.singleton["DialogConfirm"] as DialogConfirm;
		coDialog.InitText(coDialog._TextQuitStage);
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConfirm");
		MonsterManager.singleton.enabled = false;
	}
	protected void EvQuitConfirmed(EButtonType eButtonType)
	{
		if (eButtonType == EButtonType.YES)
		{
			EvQuitStage();
			if (EventQuitStage != null)
				EventQuitStage();
		}
		else
			MonsterManager.singleton.enabled = true;

		DialogConfirm.EventButtonPressed -= EvQuitConfirmed;
	}

	void EvQuitStage()
	{
		// Set before destroying the banner, so a later AdViewDidChanged(false) leaves the renderer
		// off.
		m_bQuitStage = true;
		AdsWrapper.DestroyBanner();
	}
	#endregion

	#region Inner methods
	public void ShowBanner(bool bVisible)
	{
		if (bVisible)
		{
			if (PlayerPrefs.GetInt("Zakupiono", 0) == 0)
			{
				Instantiate(_AdMobAdapter);
				if (EventBannerCreated != null)
					EventBannerCreated();
			}
		}
		else
		{
			if (EventBannerDestroyed != null)
				EventBannerDestroyed();
		}
	}

	private IEnumerator DelayShowBanner(bool bVisible, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		AdsWrapper.FireHideShowEvents();
		// Removing before adding keeps a single subscription even if this coroutine runs more than
		// once.
		AdsWrapper.EventAdViewDidChanged -= AdViewDidChanged;
		AdsWrapper.EventAdViewDidChanged += AdViewDidChanged;
		ShowBanner(bVisible);
	}
	private void EvDonationBought()
	{
		AdsWrapper.DestroyBanner();
	}
	#endregion
}
