// Stand-in control for Prime31's Google IAB plugin: only tests call these; nothing in the game or the start marks a product paid.
using System.Collections.Generic;

public static class GoogleIABStandIn
{
	internal static bool m_bInitialized;
	internal static Dictionary<string, int> m_vPayments = new Dictionary<string, int>();
	internal static HashSet<string> m_vOwned = new HashSet<string>();
	internal static Dictionary<string, string> m_vPrices = new Dictionary<string, string>();
	static int m_nOrders;

	// Pays for one purchase of the product.
	public static void MarkPaid(string _Sku)
	{
		int nCount;
		m_vPayments.TryGetValue(_Sku, out nCount);
		m_vPayments[_Sku] = nCount + 1;
	}

	public static void MarkOwned(string _Sku) { m_vOwned.Add(_Sku); }

	// Puts the product in the catalogue with its price.
	public static void SetPrice(string _Sku, string _Price) { m_vPrices[_Sku] = _Price; }

	public static void Reset()
	{
		m_bInitialized = false;
		m_vPayments.Clear();
		m_vOwned.Clear();
		m_vPrices.Clear();
		m_nOrders = 0;
	}

	internal static bool TakePayment(string _Sku)
	{
		int nCount;
		if (_Sku == null || !m_vPayments.TryGetValue(_Sku, out nCount) || nCount <= 0) return false;
		if (nCount == 1) m_vPayments.Remove(_Sku);
		else m_vPayments[_Sku] = nCount - 1;
		return true;
	}

	internal static GooglePurchase MakePurchase(string _Sku)
	{
		m_nOrders++;
		return new GooglePurchase { productId = _Sku, orderId = "standin." + m_nOrders, purchaseToken = "token." + _Sku };
	}
}
