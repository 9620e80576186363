/*
 * Android store back end for the EGame provider, loading InApp/EGame_json. IsShopReady returns
 * m_bBillingSupported, which nothing here sets to true, so every guarded operation does nothing.
 */
using UnityEngine;

public class IDInAppManagerAndroid_EGame : IDInAppManager
{
    private bool m_bBillingSupported = false;

    protected override string ProviderName
    {
        get { return "EGame"; }
    }

    protected override void Awake()
    {
        base.Awake();

        if (singleton == this)
        {
            
        }
    }

    protected override void OnDestroy()
    {
        if (singleton == this)
        {
            
        }

        base.OnDestroy();
    }

    public override void PurchaseProduct(string strProductID)
    {
        if (IsShopReady())
        {
            
        }
    }

    public override bool IsShopReady()
    {
        return m_bBillingSupported;
    }

    public override void RestoreCompletedTransactions(bool bSilent)
    {
        // Skips the request while a restore is already running.
        if (IsShopReady() && !m_bRestoringTransactions)
        {
            base.RestoreCompletedTransactions(bSilent);
        }
    }

    public override void RetrieveProductsList()
    {
        // Requests the product list at most once: skipped while a request is in flight and after
        // one has succeeded, while a failure resets the state so this can run again.
        if (IsShopReady() && !ProductsListRetrieved && !IsRetrievingProductsList)
        {
            base.RetrieveProductsList();
        }
    }
}
