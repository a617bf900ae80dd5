/*
 * Buys an in-app item through a static Java method reached by Unity's Android bridge, then logs
 * success, shows a localized dialog or logs failure depending on the returned string.
 */
using System;
using UnityEngine;

public class InAppPurchaseFacade : IDisposable
{
	bool  calledInit;
	
	
	/// <summary>
	/// Created with each instance and held until Dispose.
	/// </summary>
	AndroidJavaClass cls_InAppPurchaseFacade = new AndroidJavaClass("com.unity3d.Plugin.InAppPurchaseFacade");
	
	public InAppPurchaseFacade () {
	}
	public void changeCoins(string itemId)
	{
		ESDebug.Log("InitPurchaseFacade : changeCoins : itemId = " + itemId);
		string result = cls_InAppPurchaseFacade.CallStatic<string>("BuyItem",itemId);
		ESDebug.Log("InitPurchaseFacade : changeCoins : result = " + result);
		// Any other result, including null, falls through to the failure branch.
		if(result == "OK")
		{
			ESDebug.Log("InitPurchaseFacade : changeCoins : Purchase succeeded");
		}
		else if(result == "hasFreedomPack")
		{
			DialogController.ShowSpecialContractInfoDialog(
	    		Initializer.Localize("youAreCheaterInAppFreedom"), 
	    		"deta4ca02vamp", 
				Initializer.Localize("youAreCheaterTitle"));
		}
		else
		{
			ESDebug.LogError("InitPurchaseFacade : changeCoins : Purchase failed");
		}
	}
	//some helper functions for caller(checking field value)

	public  bool  isInitialized()
    {
        return    calledInit;
    }

	public  void  Dispose () {
		// Releases the Java class handle, so changeCoins should not be called afterwards.
		cls_InAppPurchaseFacade.Dispose();
	}
}
