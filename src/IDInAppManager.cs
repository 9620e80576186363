/*
 * Base class for store back ends. It loads a product catalogue from a JSON resource named after
 * the provider and answers lookups by product name or store ID. Derived classes override the
 * virtual purchase, restore and list methods and call the protected Fire methods when the store
 * answers. Those methods translate store IDs into catalogue names and drop unknown IDs. It also
 * tracks whether a product-list request is idle, in flight or done, and whether a restore is
 * running and was asked to be silent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class IDInAppManager : TSingleton<IDInAppManager>
{
    [Serializable]
    public class InAppData
    {
        public string Name;
        public string _InAppID;
        public bool _Consumable;
        public string _Price;
    }

    /// <summary>
    /// Idle before any request or after a failure, Requesting between RetrieveProductsList and a
    /// Fire result, and Retrieved after success.
    /// </summary>
    public enum RequestProductsListState
    {
        Idle,
        Requesting,
        Retrieved
    }

    public static event Action<string> EventPurchaseSuccesfull;
    public static event Action<string, string> EventPurchaseFailed;
    public static event Action<string> EventPurchaseRevokeSuccess;
    public static event Action<string, string> EventPurchaseRevokeFailed;
    public static event Action EventRetrieveProductsListSuccess;
    public static event Action<string> EventRetrieveProductsListFailed;
    public static event Action EventRestoreCompletedTransactionsSuccess;
    public static event Action<string> EventRestoreCompletedTransactionsFailed;

    /// <summary>
    /// Set by RestoreCompletedTransactions and cleared by either restore Fire method; derived
    /// classes read it to refuse a second restore.
    /// </summary>
    protected bool m_bRestoringTransactions = false;
    protected bool m_bSilentRestore = false;

    protected RequestProductsListState m_eStateRetrievingProductsList = RequestProductsListState.Idle;

    /// <summary>
    /// Maps name to entry. m_vInAppsInvDictionary maps store ID back to name, and both are filled
    /// together, so every ID key has a matching name key.
    /// </summary>
    protected Dictionary<string, InAppData> m_vInAppsDictionary = new Dictionary<string, InAppData>();
    protected Dictionary<string, string> m_vInAppsInvDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Holds every top-level key of the config JSON, InAppsData included.
    /// </summary>
    protected Dictionary<string, object> m_vInitParams = new Dictionary<string, object>();

    public static bool HasRestoredTransactions
    {
        // Kept in plain PlayerPrefs rather than the secure wrapper, and shared by all instances
        // because it is static.
        get { return PlayerPrefs.GetInt("RestoredTransactions", 0) == 1; }
        set { PlayerPrefs.SetInt("RestoredTransactions", value ? 1 : 0); }
    }
    
    public bool ProductsListRetrieved
    {
        get { return m_eStateRetrievingProductsList == RequestProductsListState.Retrieved; }
    }

    public bool IsRetrievingProductsList
    {
        get { return m_eStateRetrievingProductsList == RequestProductsListState.Requesting; }
    }

    /// <summary>
    /// Selects the config resource: the base value gives InApp/BASE_json, and an override returning
    /// AndGames gives InApp/AndGames_json.
    /// </summary>
    protected virtual string ProviderName
    {
        get { return "BASE"; }
    }

    protected override void Awake()
    {
        base.Awake();

        if (singleton == this)
        {
            // An instance that is not the singleton keeps empty dictionaries.
            LoadConfig(string.Format("InApp/{0}_json", ProviderName));
        }
    }
    
    protected override void OnDestroy()
    {
        if (singleton == this)
        {

        }

        base.OnDestroy();
    }

    public virtual void Initialize()
    {
    }

    protected virtual void LoadConfig(string strPath)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(strPath);

        // Any exception here lands in the catch, which discards everything parsed so far. Causes
        // include a missing resource leaving textAsset null, malformed JSON, or a duplicate Name
        // or _InAppID that makes Add throw.
        try
        {
            JsonObject jsonObject = (JsonObject)Json.decode(textAsset.text);

            foreach (string i in jsonObject.Keys)
            {
                m_vInitParams.Add(i, jsonObject[i]);
            }

            List<InAppData> tInAppsData = new List<InAppData>();

            if (m_vInitParams.ContainsKey("InAppsData"))
            {
                // The InAppsData value is turned back into a string and decoded a second time, now
                // into typed entries.
                tInAppsData = Json.decode<List<InAppData>>(m_vInitParams["InAppsData"].ToString());

                for (int i = 0; i < tInAppsData.Count; i++) 
                {
                    m_vInAppsDictionary.Add(tInAppsData[i].Name, tInAppsData[i]);
                    m_vInAppsInvDictionary.Add(tInAppsData[i]._InAppID, tInAppsData[i].Name);
                }
            }
        }
        catch (Exception e)
        {
            // Resetting all three maps keeps them consistent with each other, so a bad file yields
            // no products at all rather than names without IDs.
            m_vInitParams = new Dictionary<string, object>();
            m_vInAppsDictionary = new Dictionary<string, InAppData>();
            m_vInAppsInvDictionary = new Dictionary<string, string>();

            Debug.LogWarning(string.Format("/Resources/InApp/{0} - {1}!", strPath, e.Message));
        }
    }

    /// <summary>
    /// The base never reports a ready shop, and its PurchaseProduct does nothing; a derived class
    /// must override both to sell anything.
    /// </summary>
    public virtual bool IsShopReady()
    {
        return false;
    }

    public virtual void PurchaseProduct(string strProductName)
    {
    }

    public virtual void RestoreCompletedTransactions(bool bSilent = false)
    {
        m_bSilentRestore = bSilent;
        m_bRestoringTransactions = true;
    }
    
    public virtual void RetrieveProductsList()
    {
        // Only moves the state to Requesting. An override performs the request and must end in one
        // of the two list Fire methods, or IsRetrievingProductsList stays true.
        m_eStateRetrievingProductsList = RequestProductsListState.Requesting;
    }

    public bool HasProductByID(string strProductID)
    {
        return m_vInAppsInvDictionary.ContainsKey(strProductID);
    }

    public InAppData GetProductByID(string strProductID)
    {
        if(HasProductByID(strProductID))
        {
            // Two lookups: store ID to name through the inverse map, then name to entry; an
            // unknown ID gives null.
            return m_vInAppsDictionary[m_vInAppsInvDictionary[strProductID]];
        }

        return null;
    }
    
    public bool HasProductByName(string strProductName)
    {
        return m_vInAppsDictionary.ContainsKey(strProductName);
    }

    public InAppData GetProductByName(string strProductName)
    {
        if(HasProductByName(strProductName))
        {
            return m_vInAppsDictionary[strProductName];
        }

        return null;
    }

    public bool IsConsumableByID(string strProductID)
    {
        if (HasProductByID(strProductID))
        {
            return GetProductByID(strProductID)._Consumable;
        }

        return false;
    }

    public bool IsConsumableByName(string strProductName)
    {
        if (HasProductByName(strProductName))
        {
            return GetProductByName(strProductName)._Consumable;
        }

        return false;
    }

    public InAppData[] GetInAppsData(bool bConsumable)
    {
        List<InAppData> vInAppsData = new List<InAppData>();
        // Results follow the dictionary's enumeration order, which the dictionary does not
        // guarantee.
        var vInAppsDataEnum = m_vInAppsDictionary.GetEnumerator();

        while (vInAppsDataEnum.MoveNext())
        {
            if (vInAppsDataEnum.Current.Value._Consumable == bConsumable)
            {
                vInAppsData.Add(vInAppsDataEnum.Current.Value);
            }
        }

        return vInAppsData.ToArray();
    }

    public string[] GetInAppsID(bool bConsumable)
    {
        List<string> vInAppsID = new List<string>();
        var vInAppsDataEnum = m_vInAppsDictionary.GetEnumerator();

        while (vInAppsDataEnum.MoveNext())
        {
            if (vInAppsDataEnum.Current.Value._Consumable == bConsumable)
            {
                vInAppsID.Add(vInAppsDataEnum.Current.Value._InAppID);
            }
        }

        return vInAppsID.ToArray();
    }

    public string[] GetAllInAppsID()
    {
        List<string> vInAppsID = new List<string>(m_vInAppsInvDictionary.Keys);

        return vInAppsID.ToArray();
    }

    public string GetInAppPrice(string strProductName)
    {
        string strPrice = string.Empty;

        if (m_vInAppsDictionary.ContainsKey(strProductName))
        {
            strPrice = m_vInAppsDictionary[strProductName]._Price;
        }

        return strPrice;
    }

    protected void FireEventPurchaseSuccesfull(string strProductID)
    {
        // The store reports an ID, but listeners receive the catalogue name; IDs missing from the
        // catalogue are dropped without an event.
        if(m_vInAppsInvDictionary.ContainsKey(strProductID))
        {
            string strProductName = m_vInAppsInvDictionary[strProductID];

            if(EventPurchaseSuccesfull != null) 
            {
                EventPurchaseSuccesfull(strProductName);
            }
        }
    }

    protected void FireEventPurchaseFailed(string strProductName, string strError)
    {
        // Unlike its neighbours, this method takes a product name and checks it against the name
        // map.
        if(m_vInAppsDictionary.ContainsKey(strProductName))
        {
            if(EventPurchaseFailed != null)
            {
                EventPurchaseFailed(strProductName, strError);
            }
        }
    }

    protected void FireEventPurchaseRevokeSuccess(string strProductID)
    {
        if(m_vInAppsInvDictionary.ContainsKey(strProductID))
        {
            string strProductName = m_vInAppsInvDictionary[strProductID];

            if(EventPurchaseRevokeSuccess != null) 
            {
                EventPurchaseRevokeSuccess(strProductName);
            }
        }
    }

    protected void FireEventPurchaseRevokeFailed(string strProductID, string strError)
    {
        if(m_vInAppsInvDictionary.ContainsKey(strProductID))
        {
            string strProductName = m_vInAppsInvDictionary[strProductID];

            if(EventPurchaseRevokeFailed != null) 
            {
                EventPurchaseRevokeFailed(strProductName, strError);
            }
        }
    }

    protected void FireEventRetrieveProductsListSuccess()
    {
        m_eStateRetrievingProductsList = RequestProductsListState.Retrieved;

        if(EventRetrieveProductsListSuccess != null) 
        {
            EventRetrieveProductsListSuccess();
        }
    }

    protected void FireEventRetrieveProductsListFailed(string strError)
    {
        // Goes back to Idle rather than Retrieved, so a later RetrieveProductsList call may try
        // again.
        m_eStateRetrievingProductsList = RequestProductsListState.Idle;

        if(EventRetrieveProductsListFailed != null) 
        {
            EventRetrieveProductsListFailed(strError);
        }
    }

    protected void FireEventRestoreCompletedTransactionsSuccess()
    {
        m_bRestoringTransactions = false;

        if(EventRestoreCompletedTransactionsSuccess != null) 
        {
            EventRestoreCompletedTransactionsSuccess();
        }
    }

    protected void FireEventRestoreCompletedTransactionsFailed(string strError)
    {
        m_bRestoringTransactions = false;

        if(EventRestoreCompletedTransactionsFailed != null) 
        {
            EventRestoreCompletedTransactionsFailed(strError);
        }
    }

    /// <summary>
    /// Calls to this are removed at compile time unless DEBUG_IAP is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_IAP")]
    protected void Log(string msg)
    {
        Debug.Log(GetType() + " -> " + msg);
    }
}
