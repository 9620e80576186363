using UnityEngine;

/// <summary>
/// MobileMarket billing integration.
/// </summary>
public class IDInAppManagerAndroid_MobileMarket : IDInAppManager
{	
	/// <summary>
	/// The name this provider reports to the base manager.
	/// </summary>
	protected override string ProviderName
	{ get { return "MobileMarket"; } }

	// Use this for initialization
	public IDInAppManagerAndroid_MobileMarket()
	{	

	}

	/// <summary>
	/// Only the instance that is the singleton after base.Awake would do any setup here.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Check singleton.
		if(singleton == this)
		{
		}
	}
	
	protected override void OnDestroy()
	{
		// Check singleton.
		if(singleton == this)
		{
		}
		
		base.OnDestroy();
	}

	public override void PurchaseProduct(string strProductID)
	{
		// Check if shop is ready.
		if(IsShopReady() == true)
		{
		}
	}
	
	public override bool IsShopReady()
	{
		return m_bBillingSupported;
	}
	
	/// <summary>
	/// A second restore is skipped while one is running.
	/// </summary>
	public override void RestoreCompletedTransactions(bool bSilent)
	{
		// Check if shop is ready.
		if(IsShopReady() == true && m_bRestoringTransactions == false)
		{
			base.RestoreCompletedTransactions(bSilent);
		}
	}
	
	/// <summary>
	/// Skipped once the list is retrieved or while retrieval is in progress.
	/// </summary>
	public override void RetrieveProductsList()
	{
		// Check if shop is ready.
		if(IsShopReady() == true && ProductsListRetrieved == false && IsRetrievingProductsList == false)
		{
			base.RetrieveProductsList();
		}
	}

	// ** PRIVATE VARIABLES.
	private bool m_bBillingSupported = false;
	// --------------------------------------------------------------------------
}
