/*
 * Simulates a store for testing. Each Purchase or Revoke call creates a throwaway GameObject
 * carrying this component, which waits a random 0.1 to 0.5 seconds. It then reports success about
 * 80% of the time, or failure otherwise, through static events, and destroys itself. Product IDs
 * are passed back unchanged.
 */
using UnityEngine;
using System.Collections;

public class IDInAppBindingEditor : MonoBehaviour
{
    /// <summary>
    /// Only a failed purchase writes this, setting it to false; nothing in this class sets it back
    /// to true.
    /// </summary>
    private static bool m_bIsShopReady = true;

    public static event System.Action<string> EventPurchaseSuccess;
    public static event System.Action<string, string> EventPurchaseFailed;
    public static event System.Action<string> EventRevokeSuccess;
    public static event System.Action<string, string> EventRevokeFailed;

    public static bool IsShopReady { get { return m_bIsShopReady; } }

    public static void Purchase(string strProductID)
    {
        // A new object per request gives each request its own coroutine, and each object is
        // cleaned up on its own.
        GameObject tInAppManagerObject = new GameObject();

        IDInAppBindingEditor tInAppManagerEditor = tInAppManagerObject.AddComponent<IDInAppBindingEditor>();
        tInAppManagerEditor.ObjPurchase(strProductID);
    }

    private void ObjPurchase(string strProductID)
    {
        StartCoroutine(PurchaseCoroutine(strProductID));
    }

    private IEnumerator PurchaseCoroutine(string strProductID)
    {
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));

        // Random.value lies between 0 and 1, so values below 0.8 succeed; a failed revoke leaves
        // shop readiness unchanged.
        if(Random.value < 0.8f)
        {
            if (EventPurchaseSuccess != null) EventPurchaseSuccess(strProductID);
        }
        else
        {
            m_bIsShopReady = false;
            if (EventPurchaseFailed != null) EventPurchaseFailed(strProductID, "IDInAppBindingEditor -> Purchase -> Failed!");
        }

        Destroy(gameObject);
    }

    public static void Revoke(string strProductID)
    {
        GameObject tInAppManagerObject = new GameObject();

        IDInAppBindingEditor tInAppManagerEditor = tInAppManagerObject.AddComponent<IDInAppBindingEditor>();
        tInAppManagerEditor.ObjRevoke(strProductID);
    }

    private void ObjRevoke(string strProductID)
    {
        StartCoroutine(RevokeCoroutine(strProductID));
    }

    private IEnumerator RevokeCoroutine(string strProductID)
    {
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));

        if(Random.value < 0.8f)
        {
            if (EventRevokeSuccess != null) EventRevokeSuccess(strProductID);
        }
        else
        {
            if (EventRevokeFailed != null) EventRevokeFailed(strProductID, "IDInAppBindingEditor -> Revoke -> Failed!");
        }
        
        Destroy(gameObject);
    }
}
