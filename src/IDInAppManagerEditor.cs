/*
 * Stands in for a store during editor runs by forwarding purchases to IDInAppBindingEditor and
 * turning its purchase and revoke events into the manager's own events. Readiness comes straight
 * from the binding. The singleton instance subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Billing manager editor.
/// </summary>
public class IDInAppManagerEditor : IDInAppManager
{
	// Use this for initialization
	public IDInAppManagerEditor()
	{
		
	}

	public override bool IsShopReady()
	{
		return IDInAppBindingEditor.IsShopReady;
	}

	protected override void Awake()
	{
		base.Awake();

		// Check singleton.
		if(singleton == this)
		{
			IDInAppBindingEditor.EventPurchaseSuccess += EvPurchaseSuccess;
			IDInAppBindingEditor.EventPurchaseFailed += EvPurchaseFailed;
			IDInAppBindingEditor.EventRevokeSuccess += EvRevokeSuccess;
			IDInAppBindingEditor.EventRevokeFailed += EvRevokeFailed;
		}
	}

	protected override void OnDestroy()
	{
		// Check singleton.
		if(singleton == this)
		{
			IDInAppBindingEditor.EventPurchaseSuccess -= EvPurchaseSuccess;
			IDInAppBindingEditor.EventPurchaseFailed -= EvPurchaseFailed;
			IDInAppBindingEditor.EventRevokeSuccess -= EvRevokeSuccess;
			IDInAppBindingEditor.EventRevokeFailed -= EvRevokeFailed;
		}

		base.OnDestroy();
	}

	public override void PurchaseProduct(string strProductName)
	{
		// The name is mapped to its _InAppID with no readiness or name check, unlike the Google
		// Play manager.
		IDInAppBindingEditor.Purchase(GetProductByName(strProductName)._InAppID);
	}

	private void EvPurchaseSuccess(string strProductID)
	{
		FireEventPurchaseSuccesfull(strProductID);
	}

	private void EvPurchaseFailed(string strProductID, string strError)
	{
		// The product is looked up in m_vInAppsDictionary by the ID received, and its Name is
		// reported.
		FireEventPurchaseFailed(m_vInAppsDictionary[strProductID].Name, strError);
	}

	private void EvRevokeSuccess(string strProductID)
	{
		FireEventPurchaseRevokeSuccess(strProductID);
	}
	
	private void EvRevokeFailed(string strProductID, string strError)
	{
		FireEventPurchaseRevokeFailed(strProductID, strError);
	}
}
