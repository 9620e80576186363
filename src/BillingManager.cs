/*
 * Tracks whether the player owns the second-stage unlock and keeps that flag in secure player
 * prefs. The singleton instance subscribes to store and cloud events in Awake and unsubscribes in
 * OnDestroy. Every success or revoke goes through SetPurchase, which updates the flag and raises
 * the matching static event, and then SaveConfig writes the flag again. Awake also runs a one-time
 * step that grants the unlock to anyone with recorded play time.
 */
using UnityEngine;
using System;

public class BillingManager : TSingleton<BillingManager>
{
    private const string IAP_NAME_UNLOCK_SECOND_STAGE = "UnlockSecondStage";

    public static event Action EventUnlockSecondStagePurchased;
    public static event Action EventUnlockSecondStageRevoked;

    private bool m_bIAPUnlockedSecondStage;
    public bool IAPUnlockedSecondStage
    {
        set
        {
            if (m_bIAPUnlockedSecondStage != value)
            {
                m_bIAPUnlockedSecondStage = value;
                PlayerPrefsWrapper.SetIntSecure("IAP_SecondStageUnlocked", value ? 1 : 0);
            }
        }

        get { return m_bIAPUnlockedSecondStage; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Subscribes only when this object is the singleton; OnDestroy checks the same condition,
        // so every add has a matching remove.
        if (singleton == this)
        {
            IDInAppManager.EventPurchaseSuccesfull += EvPurchaseSuccesfull;
            IDInAppManager.EventPurchaseRevokeSuccess += EvPurchaseRevoked;
            IDCloudManager.EventIAPFromCloud += EvIAPFromCloud;

            //<__ RESTORE IAP FOR EXISTING PLAYERS _____
            if (PlayerPrefsWrapper.GetIntSecure("IAP_INITIALIZED", 0) == 0)
            {
                // Runs once, guarded by IAP_INITIALIZED: a player with PlayedTime above zero is
                // treated as an existing owner and granted the unlock, while a fresh install keeps
                // the default of 0.
                if (PlayerPrefs.GetFloat("PlayedTime", 0.0f) > 0)
                    PlayerPrefsWrapper.SetIntSecure("IAP_SecondStageUnlocked", 1);

                PlayerPrefsWrapper.SetIntSecure("IAP_INITIALIZED", 1);
            }

            // Reads into the backing field directly, so the setter does not write the value
            // straight back.
            m_bIAPUnlockedSecondStage = (PlayerPrefsWrapper.GetIntSecure("IAP_SecondStageUnlocked", 0) != 0) ? true : false;
        }
    }

    protected override void OnDestroy()
    {
        if (singleton == this)
        {
            IDInAppManager.EventPurchaseSuccesfull -= EvPurchaseSuccesfull;
            IDInAppManager.EventPurchaseRevokeSuccess -= EvPurchaseRevoked;
            IDCloudManager.EventIAPFromCloud -= EvIAPFromCloud;
        }

        base.OnDestroy();
    }
        
    public void PurchaseUnlockSecondStage()
    {
        GoogleAnalytics.instance.LogScreen("BillingManager -> PurchaseUnlockSecondStage");
        // When the unlock is already owned, the store is skipped and the purchased event fires at
        // once, so callers get the same notification either way.
        if(!IAPUnlockedSecondStage)
        {
            IDInAppManager.singleton.PurchaseProduct(IAP_NAME_UNLOCK_SECOND_STAGE);
        }
        else
        {
            if(EventUnlockSecondStagePurchased != null) EventUnlockSecondStagePurchased();
        }
    }
    
    private void EvIAPFromCloud() 
    {
        // A cloud notice is handled as a purchase of the unlock.
        EvPurchaseSuccesfull(IAP_NAME_UNLOCK_SECOND_STAGE);
    }

    private void EvPurchaseSuccesfull(string strProductName)
    {
        SetPurchase(strProductName, true);
        SaveConfig();
    }
    
    private void EvPurchaseRevoked(string strProductName)
    {
        SetPurchase(strProductName, false);
        SaveConfig();
    }
    
    private void SetPurchase(string strProductName, bool bValue)
    {
        // Names other than the unlock are ignored.
        if (strProductName == IAP_NAME_UNLOCK_SECOND_STAGE)
        {
            IAPUnlockedSecondStage = bValue;
            
            if(bValue)
            {
                if(EventUnlockSecondStagePurchased != null) EventUnlockSecondStagePurchased();
            }
            else
            {
                if(EventUnlockSecondStageRevoked != null) EventUnlockSecondStageRevoked();
            }
        }
    }
       
    public void SaveConfig()
    {
        PlayerPrefsWrapper.SetIntSecure("IAP_SecondStageUnlocked", m_bIAPUnlockedSecondStage ? 1 : 0);
    }

    [System.Diagnostics.Conditional("DEBUG_IAP")]
    private void Log(string msg)
    {
        Debug.Log(GetType().Name + " -> " + msg);
    }
    
    public void DebugIAP(string strProductName, bool bValue)
    {
        if(bValue)
        {
           EvPurchaseSuccesfull(strProductName);
        }
        else
        {
            EvPurchaseRevoked(strProductName); 
        }
    }
}
