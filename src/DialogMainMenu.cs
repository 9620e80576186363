/*
 * Runs the main menu dialog. Awake subscribes to confirm-dialog, fade-screen, billing and
 * game-center events, and OnDestroy removes the same handlers. ButtonPressed dispatches on button
 * name. A stage button locks input, lights its label, raises EventBtnStartStagePressed at once and
 * raises EventStartStage after _DelayTimeStartStage. When stage 2 is still locked, a purchase
 * starts after the same delay instead. Exit and ESC both open the confirm dialog with the quit
 * text, and a YES answer quits the application.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class DialogMainMenu : TDialog
{
	//! Event Stage started
	public static event Action<int, string> EventStartStage;

	//! Event Start stage button pressed
	public static event Action<int, string> EventBtnStartStagePressed;

	//! Event Quit
	public static event Action EventQuitStage;

	#region BUTTONS
	[Header("Buttons")]
	//! Exit button
	public GameObject _BtnExit;

	//! Credits button
	public Transform _BtnCredits;

	//! Restore button
	public Transform _BtnRestore;

	//! Donate button
	public Transform _BtnDonate;

	//! More_Games button
	public Transform _BtnMoreGames;

	//! Login button
	public Transform _BtnLogin;
	#endregion

	#region ANIMS
	[Header("Anims")]
	//! Anim Roll Btn
	public AnimRollButton _BtnCreditsRollAnim;

	//! Anim Roll Btn
	public AnimRollButton _BtnRestoreRollAnim;

	//! Anim Roll Btn
	public AnimRollButton _BtnMoreGamesRollAnim;

	//! Anim Fade Btn
	public DialogFadeInOut _BtnDonateFadeInOut;
	#endregion

	#region AUDIO
	[Header("Audio")]
	//! SFX on BtnPressed
	public AudioSource _SfxBtnPressed;
	#endregion


	/// <summary>
	/// _DelayTimeStartStage is the wait used by both stage-start coroutines and by the stage 2
	/// purchase coroutine.
	/// </summary>
	[Header("Others")]
	//! Time to start stage when play button pressed
	public float _DelayTimeStartStage = 1f;

	//! Start Level1 str 1 off
	public GameObject _StrStage1Off;

	//! Start Level1 str 1 on
	public GameObject _StrStage1On;

	//! Start Level1 str 2 off
	public GameObject _StrStage2Off;

	//! Start Level1 str 2 on
	public GameObject _StrStage2On;

	#region FUNC_UNITY_DEFAULT

	public override void Awake()
	{
		base.Awake();
		AudioListener.volume = 1.0f;

		//Quit game button
		DialogConfirm.EventButtonPressed += EvQuitConfirmed;
		DialogConfirm.EventEndHiding += EvQuitEndHiding;

		// Input is enabled when the menu opens; the stage buttons turn it off.
		GameInput.IsActive = true;

		FadeScreen.EventEndHiding += EvFadeScreenEndHiding;
		BillingManager.EventUnlockSecondStagePurchased += EvPurchaseSecondStageSuccess;

		//Init State Button Donate
		_BtnDonate.gameObject.SetActive(!BillingManager.singleton.IAPUnlockedSecondStage);

		//set visible btn services
		_BtnLogin.FindChild("On").gameObject.SetActive(IDGameCenterWrapper.singleton.IsLoggedIn);
		_BtnLogin.FindChild("Off").gameObject.SetActive(!IDGameCenterWrapper.singleton.IsLoggedIn);

		// A change in login state rebuilds the login button's On/Off children.
		IDGameCenterWrapper.EventLogInSuccess += EvLoginToGCSuccess;	
		IDGameCenterWrapper.EventLogOutSuccess += EvLogOutFromGCSuccess;
	}

	public override void OnDestroy()
	{
		// Removes every handler that Awake added, since the static events would otherwise keep
		// calling into this destroyed dialog.
		base.OnDestroy();

		DialogConfirm.EventButtonPressed -= EvQuitConfirmed;
		DialogConfirm.EventEndHiding -= EvQuitEndHiding;
		FadeScreen.EventEndHiding -= EvFadeScreenEndHiding;
		BillingManager.EventUnlockSecondStagePurchased -= EvPurchaseSecondStageSuccess;

		IDGameCenterWrapper.EventLogInSuccess -= EvLoginToGCSuccess;
		IDGameCenterWrapper.EventLogOutSuccess -= EvLogOutFromGCSuccess;
	}

	void Start()
	{
		IDCloudManager.singleton.SendDataToCloud();
		FadeScreen.singleton._FadeInOut.Visible = false;		
	}

	void Update()
	{
		// Polled every frame, so cloud data is consumed in the first frame after it arrives.
		if(IDCloudWrapper.HasDataFromCloud)
		{
			IDCloudManager.singleton.ConsumeCloudData();
		}
	}
	#endregion

	#region EV_BUTTONS
	protected override void ButtonPressed(string strName, int nTouchID, Vector3 vPos, Camera coCamera)
	{
		// Names are matched exactly; unknown names and BtnMoreGames do nothing.
		switch(strName)
		{
		case "ButtonStage1":
			EvBtnStage1Pressed();
			break;
		case "ButtonStage2":
			EvBtnStage2Pressed();
			break;
		case "BtnExit":
			EvBtnExitPressed();
			break;
		case "BtnMoreGames":
			break;
		case "BtnIDLogo":
			EvBtnIDLogoPressed();
			break;
		case "BtnCredits":
			EvBtnCreditsPressed();
			break;
		case "BtnRestore":
			EvBtnRestorePressed();
			break;
		case "BtnLogin":
			EvBtnLoginPressed();
			break;
		}
	}
	#endregion

	#region EV_FUNC_BUTTONS
	private void EvBtnStage1Pressed()
	{
        // Input stays locked through the delay before the stage starts.
        GameInput.IsActive = false;

		_StrStage1On.SetActive(true);

		// Raised at once with stage index 0 and the music name; DelayStartStage1 raises
		// EventStartStage with the same arguments after the delay.
		if(EventBtnStartStagePressed != null)
			EventBtnStartStagePressed(0, "Game_music01");
		
		GoogleAnalytics.instance.LogScreen("MainMenu -> BtnStage1Pressed");	
			
		StartCoroutine(DelayStartStage1());
	}	
	
	private void EvBtnStage2Pressed()
	{
		// An unlocked stage 2 follows the same path as stage 1, using index 1 and its own music.
		if(BillingManager.singleton.IAPUnlockedSecondStage == true)
		{
			GameInput.IsActive = false;
		
			_StrStage2On.SetActive(true);

			if(EventBtnStartStagePressed != null)
				EventBtnStartStagePressed(1, "Game_music02");
			
			GoogleAnalytics.instance.LogScreen("MainMenu -> BtnStage2Pressed");	
			
			StartCoroutine(DelayStartStage2());
		}
		else
		{
			GameInput.IsActive = false; //to lock input to stage 2 section

			_StrStage2On.SetActive(true);

			// The donate button's first child is shown during the delay, and DelayPurchaseStage2
			// hides it again.
			_BtnDonate.transform.GetChild(0).gameObject.SetActive(true);

			StartCoroutine(DelayPurchaseStage2());
		}
	}

	private IEnumerator DelayPurchaseStage2()
	{
		yield return new WaitForSeconds(_DelayTimeStartStage);

		// Input and the stage 2 label are restored before the purchase starts.
		GameInput.IsActive = true;

		_StrStage2On.SetActive(false);

		_BtnDonate.transform.GetChild(0).gameObject.SetActive(false);

		// A successful unlock comes back through EventUnlockSecondStagePurchased to
		// EvPurchaseSecondStageSuccess.
		BillingManager.singleton.PurchaseUnlockSecondStage();
	}

	private IEnumerator DelayStartStage1()
	{
		yield return new WaitForSeconds(_DelayTimeStartStage);

		if(EventStartStage != null)
			EventStartStage(0, "Game_music01");
	}

	private IEnumerator DelayStartStage2()
	{
		yield return new WaitForSeconds(_DelayTimeStartStage);

		if(EventStartStage != null)
			EventStartStage(1, "Game_music02");
	}
	
	private void EvBtnExitPressed()
	{
		//sfx
		_SfxBtnPressed.Play();
					
		//Dialog confirm quit game
		DialogConfirm coDialog = TSingleton<DialogManager>.singleton["DialogConfirm"] as DialogConfirm;
		// The quit text is set before ShowDialog so that the confirm dialog opens with it.
		coDialog.InitText(coDialog._TextQuitGame);	
		DialogManager.singleton.ShowDialog("DialogConfirm");
	}
	
	private void EvBtnIDLogoPressed()
	{
	}
	
	private void EvBtnCreditsPressed()
	{
		//play anim
		_BtnCredits.animation.Play();

		//sfx
		_SfxBtnPressed.Play();

		TSingleton<DialogManager>.singleton.ShowDialog("Credits");
	}
	
	private void EvBtnRestorePressed()
	{
		//play anim
		_BtnRestore.animation.Play();

		IDInAppManager.singleton.RestoreCompletedTransactions(false);
	}

	private void EvBtnLoginPressed()
	{
		// One button toggles login: it logs in when logged out and logs out otherwise.
		if(IDGameCenterWrapper.singleton.IsLoggedIn == false)
		{
			IDGameCenterWrapper.singleton.LogIn();
		}
		else
		{
			IDGameCenterWrapper.singleton.LogOut();
		}
		
		_BtnLogin.animation.Play();
	}
	#endregion

	#region EV_FUNC_EVENTS
	protected void EvQuitEndHiding()
	{
	}
	
	protected void EvQuitConfirmed(TDialog.EButtonType eButtonType)
	{
		// The handler is on DialogConfirm's static event, so a YES from that dialog quits while
		// this menu exists, whoever opened it.
		if(eButtonType == TDialog.EButtonType.YES)
		{
			Application.Quit();
		}
	}
	#endregion

	#region EV_IDWRAP
	//! Ev Login to IDGC
	private void EvLoginToGCSuccess()
	{
		StartCoroutine(DelayedInitBtnLogin());
	}

	//! Ev Logout IDGC
	private void EvLogOutFromGCSuccess()
	{
		StartCoroutine(DelayedInitBtnLogin());
	}
	
	private IEnumerator DelayedInitBtnLogin()
	{
		// Waits one frame, then reads IsLoggedIn and sets the On/Off children as Awake does.
		yield return null;
		_BtnLogin.FindChild("On").gameObject.SetActive(IDGameCenterWrapper.singleton.IsLoggedIn);
		_BtnLogin.FindChild("Off").gameObject.SetActive(!IDGameCenterWrapper.singleton.IsLoggedIn);		
	}
	#endregion

	#region EV_KEY
	//! ESC key event
	public override void EvKeyESCPressed()
	{
		// Same as the exit button, but without the sound.
		DialogConfirm coDialog = TSingleton<DialogManager>.singleton["DialogConfirm"] as DialogConfirm;
		coDialog.InitText(coDialog._TextQuitGame);	
		DialogManager.singleton.ShowDialog("DialogConfirm");
	}
	#endregion

	#region EV_BILLING_MANAGER
	private void EvPurchaseSecondStageSuccess()
	{
		// Fades the donate button out; DialogFadeInOut deactivates it when the fade ends.
		_BtnDonateFadeInOut.Visible = false;
	}
	#endregion

	#region EV_FADE_SCREEN
	private void EvFadeScreenEndHiding()
	{
	}
	#endregion

	#region EDITOR
	/// <summary>
	/// Allign positions of roll buttons.
	/// </summary>
	[ContextMenu("Allign Roll Btns")]
	public void AllignRollBtns()
	{
		// Places each button one roll distance behind the previous one along RollDir, where the
		// distance is NumRolls × 2πr. For example, 1 roll with a radius of 0.5 gives about 3.14
		// units.
		_BtnCredits.position = _BtnDonate.position - _BtnCreditsRollAnim._RollDir * _BtnCreditsRollAnim._NumRolls * 2.0f * Mathf.PI * _BtnCreditsRollAnim._BtnRadius;
		_BtnMoreGames.position = _BtnCredits.position - _BtnMoreGamesRollAnim._RollDir * _BtnMoreGamesRollAnim._NumRolls *2.0f * Mathf.PI * _BtnMoreGamesRollAnim._BtnRadius;
	}
	#endregion
}
