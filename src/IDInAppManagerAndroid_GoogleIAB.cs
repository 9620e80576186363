/*
 * Connects the shared in-app manager to Google Play billing through the GoogleIAB plugin and its
 * GoogleIABManager events. Awake subscribes the singleton instance to those events and starts the
 * plugin with the configured public key. The billing-supported callback then marks the shop ready
 * and runs one inventory query that serves both the price refresh and a silent restore. Purchases
 * go out by store ID, and the product name is kept in m_strProductName until a success, failure or
 * consume callback reports the outcome and clears it. Consumable items are consumed before success
 * is reported, so their success comes from the consume callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Google Play billing integration.
/// </summary>
public class IDInAppManagerAndroid_GoogleIAB : IDInAppManager
{		
	// Use this for initialization
	public IDInAppManagerAndroid_GoogleIAB()
	{
		
	}

	protected override string ProviderName
	{ get { return "GoogleIAB"; } }

	protected override void Awake()
	{
		// Only the singleton instance subscribes to the static plugin events below, so a duplicate
		// manager adds no second set of handlers.
		base.Awake();

		// Check singleton.
		if(singleton == this)
		{
			// Wait for result.
			GoogleIABManager.purchaseSucceededEvent += EvPurchaseSuccesfull;
			GoogleIABManager.purchaseFailedEvent += EvPurchaseFailed;
			GoogleIABManager.billingSupportedEvent += EvBillingSupported;
			GoogleIABManager.billingNotSupportedEvent += EvBillingNotSupported;
			GoogleIABManager.queryInventorySucceededEvent += EvQueryInventorySucceeded;
			GoogleIABManager.queryInventoryFailedEvent += EvQueryInventoryFailed;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += EvPurchaseCompleteAwaitingVerification;
			GoogleIABManager.consumePurchaseSucceededEvent += EvConsumePurchaseSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent += EvConsumePurchaseFailed;
			
			// Initialize.
			Initialize();
		}
	}

	protected override void OnDestroy()
	{
		// Check singleton.
		if(singleton == this)
		{
			// Unregister.
			GoogleIABManager.purchaseSucceededEvent -= EvPurchaseSuccesfull;
			// Handlers are removed under the same singleton condition they were added under, and
			// before base.OnDestroy runs, so the static plugin events keep no reference to a
			// destroyed component.
			GoogleIABManager.purchaseFailedEvent -= EvPurchaseFailed;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= EvPurchaseCompleteAwaitingVerification;
			GoogleIABManager.billingSupportedEvent -= EvBillingSupported;
			GoogleIABManager.billingNotSupportedEvent -= EvBillingNotSupported;
			GoogleIABManager.queryInventorySucceededEvent -= EvQueryInventorySucceeded;
			GoogleIABManager.queryInventoryFailedEvent -= EvQueryInventoryFailed;
			GoogleIABManager.consumePurchaseSucceededEvent -= EvConsumePurchaseSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent -= EvConsumePurchaseFailed;
		}
		
		base.OnDestroy();
	}

	public override void Initialize ()
	{
		base.Initialize();

		// Get key.
		string strPublicKey = string.Empty;
		// A missing publicKey entry leaves the key empty, and init is still called with it.
		if(m_vInitParams.ContainsKey("publicKey") == true)
		{
			strPublicKey = m_vInitParams["publicKey"].ToString();
		}

		// Initialize.
		GoogleIAB.init(strPublicKey);
	}

	public override void PurchaseProduct(string strProductName)
	{
		// Check if shop is ready.
		if(IsShopReady() == true)
		{
			// Check if has key.
			if(HasProductByName(strProductName) == true)
			{
				// The name is remembered because the plugin's failure callbacks carry only an
				// error text. EvPurchaseFailed and EvConsumePurchaseFailed read it back to name
				// the failed product.
				m_strProductName = strProductName;
				// The plugin is given the store ID (_InAppID), not the game's product name.
				GoogleIAB.purchaseProduct(GetProductByName(strProductName)._InAppID);
			}
			else
			{
				FireEventPurchaseFailed(strProductName, "Unknown product name! -> " + strProductName);
			}
		}
		else
		{
			// Both rejections fire the failure event at once, without calling the plugin.
			FireEventPurchaseFailed(strProductName, "Shop Not Ready!");
		}
	}
	
	public override bool IsShopReady()
	{
		// Set true only in EvBillingSupported and set false again in EvBillingNotSupported.
		return m_bBillingSupported;
	}
	
	public override void RestoreCompletedTransactions(bool bSilent)
	{
		// Check if shop is ready.
		if(IsShopReady() == true && m_bRestoringTransactions == false)
		{
			base.RestoreCompletedTransactions(bSilent);
			// Restore and product-list refresh share QueryIventory, and the inventory handlers
			// tell them apart by m_bRestoringTransactions and IsRetrievingProductsList.
			QueryIventory();
		}
	}

	public override void RetrieveProductsList()
	{
		// Check if shop is ready.
		if(IsShopReady() == true && ProductsListRetrieved == false && IsRetrievingProductsList == false)
		{
			base.RetrieveProductsList();
			QueryIventory();
		}
	}

	private void QueryIventory()
	{
		// Get all ID's from products.
		string[] strAllID = GetAllInAppsID();
		// With no IDs the plugin is not queried, so neither inventory handler runs.
		if(strAllID != null && strAllID.Length > 0)
		{
			// Query invenotry.
			GoogleIAB.queryInventory(strAllID);
		}
	}

	// Events.
	void EvPurchaseSuccesfull(GooglePurchase purchase)
	{		
		// Check if consumable.
		if(IsConsumableByID(purchase.productId) == true)
		{
			// Consume.
			GoogleIAB.consumeProduct(purchase.productId);
		}
		else
		{
			// Non-consumables report success right away. Consumables report it later, through
			// EvConsumePurchaseSucceeded on success or EvConsumePurchaseFailed on failure.
			FireEventPurchaseSuccesfull(purchase.productId);
			m_strProductName = string.Empty;
		}
	}

	void EvBillingSupported()
	{
		m_bBillingSupported = true;
		// The base versions are called instead of the overrides. The single QueryIventory below
		// then answers both the price refresh and a silent restore (true), so both branches of
		// EvQueryInventorySucceeded handle its result.
		base.RetrieveProductsList();
		base.RestoreCompletedTransactions(true);

		// Update invenotry.
		QueryIventory();
	}

	void EvBillingNotSupported(string error)
	{
		m_bBillingSupported = false;
	}

	void EvQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		// Both branches can run for one result, as after EvBillingSupported. Prices are matched
		// through m_vInAppsInvDictionary, which maps a store ID to a product name, and skus with
		// unknown IDs are skipped.
		if(IsRetrievingProductsList == true)
		{
			// Check count.
			if(skus.Count > 0)
			{
				// Update prices.
				foreach(GoogleSkuInfo sku in skus)
				{
					// Check if has key.
					if(m_vInAppsInvDictionary.ContainsKey(sku.productId) == true)
					{
						// Get Name.
						string strProductName = m_vInAppsInvDictionary[sku.productId];

						// Update price.
						m_vInAppsDictionary[strProductName]._Price = sku.price;
					}
				}
				// Success fires even when no returned sku matched a known ID; only an empty sku
				// list counts as failure.
				FireEventRetrieveProductsListSuccess();
			}
			else
			{
				FireEventRetrieveProductsListFailed("List is empty!");
			}
		}
		if(m_bRestoringTransactions == true)
		{
			bool bSuccess = false;
			// Each owned consumable is consumed, which later fires purchase success through
			// EvConsumePurchaseSucceeded, while non-consumables fire success directly. bSuccess
			// tracks only non-consumables, so a restore that finds only consumables shows the
			// nothing-to-restore toast.
			foreach(GooglePurchase purchase in purchases)
			{
				// Check if consumable.
				if(IsConsumableByID(purchase.productId) == true)
				{
					// Consume.
					GoogleIAB.consumeProduct(purchase.productId);
				}
				else
				{
					FireEventPurchaseSuccesfull(purchase.productId);
					bSuccess = true;
				}
			}

			// Check silent restore.
			if(m_bSilentRestore == false)
			{
				if(bSuccess == true)
				{
					EtceteraAndroid.showToast("Restore Purchases succeeded.", true);
				}
				else
				{
					EtceteraAndroid.showToast("Nothing to restore.", true);
				}
			}

			// Handle.
			FireEventRestoreCompletedTransactionsSuccess();
		}
	}

	void EvQueryInventoryFailed(string error)
	{
		// One failed query fails whichever of the product-list and restore operations is pending,
		// possibly both, just as the success handler serves both.
		if(IsRetrievingProductsList == true)
		{
			FireEventRetrieveProductsListFailed(error);
		}
		if(m_bRestoringTransactions == true)
		{
			// Check silent restore.
			if(m_bSilentRestore == false)
			{
				EtceteraAndroid.showToast("Restore Purchases failed.\nPlease try again later.", true);
			}

			// Handle.
			FireEventRestoreCompletedTransactionsFailed(error);
		}
	}

	void EvPurchaseCompleteAwaitingVerification(string purchaseData, string signature)
	{
		// IGNORE:
	}
	
	void EvPurchaseFailed(string error, int val)
	{
		// The toast only adds a hint; failure is still reported for every error text.
		if(error.Contains("Item Already Owned"))
		{
			EtceteraAndroid.showToast("Item already owned. Try to restore purchases in options menu.", true);
		}
		FireEventPurchaseFailed(m_strProductName, error);
		m_strProductName = string.Empty;
	}

	void EvConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		// Reached for consumables from both a purchase and a restore, and m_strProductName is
		// cleared in either case.
		FireEventPurchaseSuccesfull(purchase.productId);
		m_strProductName = string.Empty;
	}
	
	void EvConsumePurchaseFailed(string error)
	{
		FireEventPurchaseFailed(m_strProductName, error);
		m_strProductName = string.Empty;
	}

	// ** PRIVATE VARIABLES.
	private bool m_bBillingSupported = false;
	/// <summary>
	/// Empty means no purchase is waiting for a plugin result.
	/// </summary>
	private string m_strProductName = string.Empty;
	// --------------------------------------------------------------------------
}
