/*
 * Static registry of stations and product data, shared by all callers. Init clears the tables and
 * builds a product list for each type from the shop info. It then loads the icon textures, maps
 * each resource index to its atlas rectangle and sprite name, and fills allProd. Stations are
 * stored by server id in allStations and also in the fabrics and citys lists, which are browsed by
 * index with wrap-around. The query methods filter allStations, or a station's railways, by opened
 * area, connection and city flag.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class AllStationsInfo : MonoBehaviour {
	/// <summary>
	/// These lists keep insertion order; the index returned by addFabric or addCity is the one
	/// getFabric, getCity and the next/prev helpers take.
	/// </summary>
	public static ArrayList fabrics = new ArrayList();
	public static ArrayList citys = new ArrayList();
	public static Hashtable factProd = new Hashtable();
	public static Hashtable allProd = new Hashtable();
	public static Hashtable allStations = new Hashtable();
	
	public static Hashtable imageNameOfResourse = new Hashtable();
	public static Hashtable RealImageNameOfResourse = new Hashtable();
	
	public static Texture resTexture;
	public static Texture railIconForStations;
	public static Texture citysStoreIsFull;
	public static Material restartFactory;
	public static Texture question;
	public static Texture exclamation;
	
	public static Texture specialCargo;
	public static Texture tresurer;
	
	public static Texture characterHat;
	public static Texture presentHat;
	public static Texture artistsHat;
	public static Texture valentineHat;
	
	public static void init2(){
		// Without shop info, factProd stays empty and Init fills no products.
		if(Core.shopInfo == null)
			return;
		Hashtable fabricTypeProducts = (Hashtable)Core.shopInfo["fabricTypeProducts"];
		
		IDictionaryEnumerator ide = fabricTypeProducts.GetEnumerator();
		while (ide.MoveNext()){
			string typeName = (string)ide.Entry.Key;
			ArrayList productResourcesList = (ArrayList)ide.Entry.Value;
			ArrayList tmpList = new ArrayList();
			for(int i = 0; i<productResourcesList.Count; i++){
				Hashtable r = (Hashtable)productResourcesList[i];
				tmpList.Add(new ResourseInfo(r));
			}
			// Hashtable.Add throws if the same type name appears twice.
			factProd.Add(typeName, tmpList);
		}
	}
	
	public static void Init(){
		ESDebug.Log("AllStationsInfo.Init");
		Reset();
		init2();
		parceResourse();
		foreach(DictionaryEntry de in factProd){
			// Only the first 10 products of each type, or 5 for City, go into allProd, so each
			// list must hold at least that many.
			int prodCount = 10;
			if(de.Key.ToString() == "City")
				prodCount = 5;
			for(int i = 0; i<prodCount; i++){
				// allProd is keyed by typeID, so a later entry with the same typeID overwrites the
				// earlier one.
				allProd[((ResourseInfo)((ArrayList)de.Value)[i]).typeID] = (ResourseInfo)((ArrayList)de.Value)[i];
			}
		}
	}
	
	public static void Reset(){
		fabrics.Clear();
		citys.Clear();
		factProd.Clear();
		allStations.Clear();
		
		listOpenedTypeStations.Clear();
		
		imageNameOfResourse.Clear();
		RealImageNameOfResourse.Clear();
		factProd.Clear();
	}
	
	
	private static void parceResourse(){
		StringReader reader = null;
        TextAsset resUp = (TextAsset)Resources.Load("productsInfo", typeof(TextAsset));
        reader = new StringReader(resUp.text);
		resTexture = Core.loadTexture("products");
		railIconForStations = Core.loadTexture("GUI/buttons/railIconForStations");
		citysStoreIsFull = Core.loadTexture("GUI/buttons/citysStoreIsFull"); 
		restartFactory = (Material)Resources.Load("GUI/buttons/Materials/restartfactory");
		question = Core.loadTexture("GUI/buttons/question");
		exclamation = Core.loadTexture("GUI/buttons/exclamation");
		specialCargo = Core.loadTexture("GUI/buttons/SpecialCargo");
		tresurer = Core.loadTexture("GUI/shopkeeper/smallscroodge");
		
		presentHat = Core.loadTexture("GUI/buttons/Present");
		characterHat = Core.loadTexture("GUI/buttons/hat_partygirl");
		artistsHat = Core.loadTexture("GUI/buttons/Sun");
		valentineHat = Core.loadTexture("GUI/task/ActValentinesDay/WingHeart");
		
		TextAsset Allimg = (TextAsset)Resources.Load("products", typeof(TextAsset));
		Hashtable array= (Hashtable)JSON.JsonDecode(Allimg.text);
		Hashtable spriteFrames = (Hashtable)array["frames"];
		
		
		// Each DOMFrame's index attribute is paired with the libraryItemName of the
		// DOMBitmapInstance that follows it.
		XmlReader xml = XmlReader.Create(reader);
		string itemName="";
		string resourceId="";
        while (xml.Read())
        {
			
            if (xml.NodeType == XmlNodeType.Element)
				
			{
				
				if((xml.Name == "DOMFrame"))
				{
					resourceId = xml.GetAttribute("index");
					xml.ReadToFollowing("DOMBitmapInstance");
					itemName = xml.GetAttribute("libraryItemName");
					// The item name must exist among the products atlas frames; its rectangle is
					// stored in pixels as given there.
					Hashtable ht = (Hashtable)spriteFrames[itemName];
					Hashtable frameRect = (Hashtable)ht["frame"];
					Rect r = new Rect(Convert.ToInt32(frameRect["x"]), Convert.ToInt32(frameRect["y"]), Convert.ToInt32(frameRect["w"]), Convert.ToInt32(frameRect["h"]));
					// A repeated index makes Add throw.
					imageNameOfResourse.Add(Convert.ToInt32(resourceId), r);
					RealImageNameOfResourse.Add(Convert.ToInt32(resourceId), itemName);
				}
				
			}
       }
	}
	
	public static Hashtable listOpenedTypeStations = new Hashtable();
	
	public static void addTypeOpenedStation(string typeName){
		if(! listOpenedTypeStations.Contains(typeName)){
			// Used as a set; the stored value 1 is never read here.
			listOpenedTypeStations.Add(typeName, 1);
		}
	}
	
	public static bool isItTypeStationOpened(string typeName){
		return listOpenedTypeStations.Contains(typeName);
	}
	
	public static void connectStations(Hashtable param){
		int id = Convert.ToInt32((string)param["parentid"]);
		Station st = getStation(id);
		if(st != null)
			st.connectWithParam(param);
		else
			ESDebug.Log("Error not found station : " + ((string)param["parentid"]));
	}
	
	public static int getCitiesMinLevel(){
		// Returns 0 as soon as any city lies outside the opened area. Otherwise it returns the
		// lowest city level, capped at 4, so levels 3 and 2 give 2 and no cities give 4.
		int minLevel = 4; // Min city level;
		foreach(DictionaryEntry de in allStations){
			if(! ((Station)de.Value).isOnOpenedArea() && ((Station)de.Value).isCity){
				return 0;
			}
			
			if(((Station)de.Value).isOnOpenedArea() && ((Station)de.Value).isCity){
				if(((Station)de.Value).getLevel() < minLevel){
					minLevel = ((Station)de.Value).getLevel();
				}
			}
		}
		ESDebug.Log("getCitiesMinLevel : minLevel = " + minLevel);
		return minLevel;
	}
	
	/// <summary>
	/// With opened true it returns connected non-city stations on the opened area; with false, the
	/// unconnected ones.
	/// </summary>
	public static List<Station> getFabrics(bool opened){
		List<Station> fabs  = new List<Station>();
		foreach(DictionaryEntry de in allStations){
			if(opened){
				if(((Station)de.Value).isOnOpenedArea() && (! ((Station)de.Value).isCity) && ((Station)de.Value).isConnected){
					fabs.Add((Station)de.Value);
				}
			}else{
				if(((Station)de.Value).isOnOpenedArea() && (! ((Station)de.Value).isCity) && (! ((Station)de.Value).isConnected)){
					fabs.Add((Station)de.Value);
				}
			}
		}
		return fabs;
	}
	
	/// <summary>
	/// Unlike getClosedFabrics, this includes cities.
	/// </summary>
	public static List<Station> getClosedStations(){
		
		List<Station> fabs  = new List<Station>();
		foreach(DictionaryEntry de in allStations){
			if(((Station)de.Value).isOnOpenedArea() && (! ((Station)de.Value).isConnected)){
				fabs.Add((Station)de.Value);
			}
		}
		return fabs;
	}
	
	public static List<Station> getClosedFabrics(){
		List<Station> fabs  = new List<Station>();
		foreach(DictionaryEntry de in allStations){
			if(((Station)de.Value).isOnOpenedArea() && (! ((Station)de.Value).isConnected) && (! ((Station)de.Value).isCity)){
				fabs.Add((Station)de.Value);
			}
		}
		return fabs;
	}
	public static List<Station> getAllFabrics(){
		List<Station> fabs  = new List<Station>();
		foreach(DictionaryEntry de in allStations){
			if(((Station)de.Value).isOnOpenedArea() && (! ((Station)de.Value).isCity)){
				fabs.Add((Station)de.Value);
			}
		}
		return fabs;
	}
	
	/// <summary>
	/// There is no opened-area check here, unlike the fabric queries.
	/// </summary>
	public static List<Station> getConnectedCities(){
		List<Station> citys  = new List<Station>();
		foreach(DictionaryEntry de in allStations){
			if(((Station)de.Value).isConnected && ((Station)de.Value).isCity){
				citys.Add((Station)de.Value);
			}
		}
		return citys;
	}
	
	public static void addStation(Station station){
		// A second station with the same server id is ignored, and the first one stays registered.
		if(!allStations.ContainsKey(station.getServerId()))
			allStations.Add(station.getServerId(), station);
	}
	
	public static Station getStation(int id){
		if(allStations.Contains(id))
			return (Station)allStations[id];
		else
			return null;
	}
	
	/// <summary>
	/// Looks only at built railways (level above 0) that have a train. It prefers the first
	/// neighbouring city whose treasurer is inactive, otherwise falls back to the first city found,
	/// and returns null if there is none.
	/// </summary>
	public static Station getDeliveryCity(Station st){
		if (st == null)
			return null;
		Station deliveryCity = null;
		foreach(RailWay rw in st.railWays){
			RailWay item = (RailWay) rw;
			if(item.level > 0 && item.GetTrain() != null){
				Station aSt = (st == item.station1 ? item.station2 : item.station1);
				if(aSt.isCity){
					if (!aSt.IsTreasurerActive()){
						deliveryCity = aSt;
						break;
					}
					if (deliveryCity == null){
						deliveryCity = aSt;
					}
				}
			}
		}
		return deliveryCity;		
	}
	
	/// <summary>
	/// Unlike getDeliveryCity, the railway does not need a train.
	/// </summary>
	public static List<Station> getDeliveryCities(Station st){
		if(st == null)
			return null;
		List<Station> dcl = new List<Station>();
		foreach(RailWay rw in st.railWays){
			RailWay item = (RailWay)rw;
			if(item.level > 0){
				Station aSt = (st == item.station1 ? item.station2 : item.station1);
				if(aSt.isCity)
					dcl.Add(aSt);
			}
		}
		return dcl;
	}
	
	public static List<Station> getDeliveryFabrics(Station city){
		if(city == null)
			return null;
		List<Station> dcl = new List<Station>();
		foreach(RailWay rw in city.railWays){
			RailWay item = (RailWay)rw;
			if(item.level > 0){
				Station aSt = (city == item.station1 ? item.station2 : item.station1);
				if( ! aSt.isCity)
					dcl.Add(aSt);
			}
		}
		return dcl;
	}
	
	
	/// <summary>
	/// Scans every RailWay under "RailView" and returns the one with the fewest rails that joins st
	/// to a connected station. Ties keep the first one found, and null means none.
	/// </summary>
	public static RailWay getConnectionRailWay(Station st){
		if(st == null)
			return null;
		RailWay returnedRailway = null;
		int maxRail = int.MaxValue;
		GameObject rv = GameObject.Find("RailView");
		foreach(Transform railway in rv.transform){
			RailWay item = (RailWay)railway.GetComponent(typeof(RailWay));
			if(st == item.station1 || st == item.station2){
				Station aSt = (st == item.station1 ? item.station2 : item.station1);
				if(aSt != null && aSt.isConnected && item.rails.Count<maxRail){
					returnedRailway = item;
					maxRail = item.rails.Count;
				}
			}
		}
		return returnedRailway;
	}
	
	public static int addFabric(Station station){
		fabrics.Add(station);
		return fabrics.Count-1;
	}
	
	public static int addCity(Station station){
		citys.Add(station);
		return citys.Count-1;
	}
	
	public static Station getFabric(int id){
		return (Station) fabrics[id];
	}
	
	public static Station getCity(int id){
		return (Station) citys[id];
	}
	
	public static int getFabricCount(){
		return fabrics.Count;
	}
	
	/// <summary>
	/// Wraps around: with 3 fabrics, next of 2 is 0 and prev of 0 is 2; with none, prev returns -1
	/// and next returns 0.
	/// </summary>
	public static int getNextFabricId(int id){
		int nextId = id + 1;
		if(nextId>fabrics.Count-1)
			nextId = 0;
		return nextId;
	}
	
	public static int getPrevFabricId(int id){
		int prevId = id - 1;
		if(prevId<0)
			prevId = fabrics.Count-1;
		return prevId;
	}
	
	public static int getCityCount(){
		return citys.Count;
	}
	
	/// <summary>
	/// Same wrap-around as the fabric helpers, over citys.
	/// </summary>
	public static int getNextCityId(int id){
		int nextId = id + 1;
		if(nextId>citys.Count-1)
			nextId = 0;
		return nextId;
	}
	
	public static int getPrevCityId(int id){
		int prevId = id - 1;
		if(prevId<0)
			prevId = citys.Count-1;
		return prevId;
	}
	
}
