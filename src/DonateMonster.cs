/*
 * Shows a monster and hat textured from one of _MonstersSet, in a poor or rich variant depending
 * on whether a donation is recorded in PlayerPrefs. Tapping its collider starts the purchase of
 * _PurchaseProductID through GoogleIAB. A succeeded purchase with the handled product id stores
 * the donation time, switches to the rich variant and raises EventDonateBought. A donation older
 * than _NumDaysResetDonation days is dropped at Awake, and the next set is chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class DonateMonster : MonoBehaviour 
{
	[System.Serializable]
	public class MonsterSet
	{
		public Texture2D _Poor;
		public Texture2D _PoorHat;
		public Texture2D _Rich;
		public Texture2D _RichHat;
	}
	
	public static event System.Action EventDonateBought;
	
	public Collider _Collider;
	public string _PurchaseProductID;
	public int _NumDaysResetDonation;
	public Renderer _MonsterRenderer;
	public Renderer _HatRenderer;
	public MonsterSet[] _MonstersSet;
	
	int m_nLastSetIndex;
	bool m_bWasDonation;
	
	void Awake () 
	{
		GameInput.EventTouchDown += new System.Action<int>(EvTouchDown);
		
		m_nLastSetIndex = PlayerPrefs.GetInt("LastSetIndex", 0);
		m_bWasDonation = (PlayerPrefs.GetInt("Zakupiono", 0) == 0) ? false : true;
		
		// With 3 sets, a saved index of 2 and at least 7 days since "LastDonation" under a limit
		// of 7, the index wraps to 0 and the poor textures return. A limit of 0 or less never
		// resets.
		if (m_bWasDonation && _NumDaysResetDonation > 0)
		{
			if(Util.GetPassedTimeSinceLastTime("LastDonation").TotalDays >= _NumDaysResetDonation)
			{
				m_nLastSetIndex++;
				if (m_nLastSetIndex >= _MonstersSet.Length)
				{
					m_nLastSetIndex = 0;
				}
				m_bWasDonation = false;
				PlayerPrefs.SetInt("Zakupiono", 0);
			}
		}
		
		InitMonsterSet(m_nLastSetIndex, m_bWasDonation);
		
		GoogleIABManager.purchaseSucceededEvent += new System.Action<GooglePurchase>(EvPurchaseSuccesfull);
	}
	
	void OnDestroy()
	{
		GameInput.EventTouchDown -= new System.Action<int>(EvTouchDown);
		GoogleIABManager.purchaseSucceededEvent -= new System.Action<GooglePurchase>(EvPurchaseSuccesfull);

	}
	
	void InitMonsterSet(int nSetIndex, bool bWasDonation)
	{
		_MonsterRenderer.material.mainTexture = bWasDonation ? _MonstersSet[nSetIndex]._Rich : _MonstersSet[nSetIndex]._Poor;
		_HatRenderer.material.mainTexture = bWasDonation ? _MonstersSet[nSetIndex]._RichHat : _MonstersSet[nSetIndex]._PoorHat;
		// The chosen index is saved so the next launch starts from it.
		PlayerPrefs.SetInt("LastSetIndex", nSetIndex);
	}
	
	void EvTouchDown(int nID)
	{
		Ray coRay = Camera.main.ScreenPointToRay(GameInput.GetPosition(nID));
		RaycastHit coHit;
		
		if (_Collider.Raycast(coRay, out coHit, Mathf.Infinity))
		{
			EvInAppPressed();
		}
	}
	
	void EvInAppPressed()
	{
		GoogleIAB.purchaseProduct(_PurchaseProductID);
	}
	
	void EvPlayerDonatedSucces(string strPurchaseID)
	{
		Debug.Log("Zakupilem produkt "+strPurchaseID);
		// The time is stored on every purchase, restarting the reset countdown even when the rich
		// textures are already shown.
		Util.SaveTime("LastDonation", System.DateTime.Now);
		
		if (!m_bWasDonation)
		{
			m_bWasDonation = true;
			PlayerPrefs.SetInt("Zakupiono", 1);
			InitMonsterSet(m_nLastSetIndex, m_bWasDonation);
		}
		if (EventDonateBought != null)
		{
			EventDonateBought();
		}
	}
	
	void EvPurchaseSuccesfull(GooglePurchase purchase)
	{
		// Only the product id in the case is handled; any other purchase is ignored.
		switch(purchase.productId)
		{
			case "pl.lorlarix.JellyBand.Donation":
			EvPlayerDonatedSucces(purchase.productId);
			break;
		}		
	}
	
	/// <summary>
	/// This and the following handlers only log what they receive.
	/// </summary>
	void billingSupportedEvent()
	{
		Debug.Log("billingSupportedEvent");	
	}


	void billingNotSupportedEvent( string error )
	{
		Debug.Log("billingNotSupportedEvent: " + error);
	}


	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log("queryInventorySucceededEvent");
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);
	}


	void queryInventoryFailedEvent( string error )
	{
		Debug.Log("queryInventoryFailedEvent: " + error);
	}


	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}


	void purchaseFailedEvent( string error )
	{
		Debug.Log("purchaseFailedEvent: " + error);
	}


	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
	}


	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log("consumePurchaseFailedEvent: " + error);
	}
}
