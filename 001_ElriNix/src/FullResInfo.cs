/*
 * Reads a resource's sale cost, experience and conversion time from the shop tables for one
 * factory. With no factory only convTime is set, to 1. When shop data is missing, the fields keep
 * their defaults of 0.
 */
using System;
using System.Collections;
using UnityEngine;

public class FullResInfo
{
	public int resId;
	public int fullExp;
	public int cost;
	public int convTime;
	
	Station fabric;
	
	public FullResInfo(int _resId, Station _fabric)
	{			
		resId = _resId;
		fabric = _fabric;
		
		if(fabric == null)
		{
			convTime = 1;
			return;
		}
		
		if(Core.getShopInfo() == null)
		{
			return;
		}
		
		Hashtable tradeShop =  (Hashtable)Core.getShopInfo()["trade"];
		if(tradeShop == null)
		{
			return;
		}
		
		// The trade table is indexed by the integer resId - 1, not by a string.
		Hashtable tradeShopRes =  (Hashtable)tradeShop[resId - 1];
		if(tradeShopRes == null)
		{
			return;
		}
			
		Hashtable tradeConvList =  (Hashtable)((Hashtable)Core.getShopItems("stat_upgr"))[fabric.idOnServer.ToString()];
		
		int idResInFactory = ((ResourseInfo) AllStationsInfo.allProd[resId]).pos + 1;
		Hashtable tradeConvListForPos =  (Hashtable)tradeConvList[idResInFactory.ToString()];
		
		cost = Convert.ToInt32((string)tradeShopRes["cost"]);
		fullExp = Convert.ToInt32((string)tradeShopRes["exp"]);
		// Positions above 5 reuse the upgrade entry five slots lower: pos 6 gives position 7,
		// which is read from entry "2".
		if(idResInFactory > 5)
		{
			tradeConvListForPos =  (Hashtable)tradeConvList[(idResInFactory-5).ToString()];
		}
		// A non-empty convers_time in the upgrade entry wins; otherwise the trade entry's value is
		// used.
		if(((string)tradeConvListForPos["convers_time"]).Length != 0)
		{
			convTime = Convert.ToInt32((string)tradeConvListForPos["convers_time"]);
		}
		else
		{
			convTime = Convert.ToInt32((string)tradeShopRes["convers_time"]);	
		}
	}
}
