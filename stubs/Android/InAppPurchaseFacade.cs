// Stands in for the Java class com.unity3d.Plugin.InAppPurchaseFacade (billing): no purchase is paid, unless a test pays for it with PayNextPurchase.
using UnityEngine;

public static class JavaInAppPurchaseFacade
{
	internal static int paidPurchases;

	// Test only: the next purchase is paid, so BuyItem answers "OK" and the billing callback follows in a later frame.
	public static void PayNextPurchase()
	{
		paidPurchases++;
	}

	public static string BuyItem(string itemId)
	{
		if (paidPurchases <= 0) return "NOT_PAID";
		paidPurchases--;
		AndroidStandIns.Answer("OnAddMoneyFromInAppPurchase", itemId);
		return "OK";
	}
}
