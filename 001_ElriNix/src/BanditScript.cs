/*
 * Keeps a bandit obstacle's name and stolen money in step with the server. LoadComplete applies
 * the loaded state, and when no name was stored it picks one at random and sends it back. AddMoney
 * is called with a passing train: it closes the train's conversion interval, values the resource
 * carried over that interval, adds it to the stolen sum and reports the new total. It removes the
 * bandit once that sum exceeds half of a threshold that grows with the player level, and a train
 * whose convers_resource is -10 sets the sum to zero instead.
 */
using UnityEngine;
using System.Collections;

public class BanditScript : MonoBehaviour
{
	public int stolenMoney;
	public string name;
	
	//Вызывается, когда загружен ответ сервера
	public void LoadComplete(string _railwayName, int _money, string _name)
	{
		// An empty stored name means none was chosen yet; the name is drawn from a space-separated
		// localized list and saved to the server so later loads reuse it.
		if(_name == string.Empty)
		{
			string names = Initializer.Localize("BanditsNames");
			string[] splitedNames = names.Split(new char[] {' '});
			int n = Random.Range(0, splitedNames.Length);
			name = splitedNames[n];
			
			System.Collections.Hashtable obj = new System.Collections.Hashtable();
			obj["railway"] = _railwayName;
			obj["type"] = 1;
							
			DataServerCS.ChangeBanditName(obj, name);
		}
		else
		name = _name;
		
		stolenMoney = _money;
	}
	
	public void AddMoney(Train _train)
	{
		if(_train.convers_resource == -10)
		{
			stolenMoney = 0;
						
			Obstacle obst = gameObject.GetComponent<Obstacle>();
		
			System.Collections.Hashtable obstObj = new System.Collections.Hashtable();
			obstObj["type"] = obst.type;
			obstObj["railway"] = obst.railway.name;
								
			DataServerCS.ChangeBanditMoney(obstObj, stolenMoney);
						
			return;
		}
		
		Station from, to;
		// When directionOfMotion is true the train runs from station1 to station2; from is the end
		// it loads at.
		if(_train.directionOfMotion)
		{
			from = _train.railWay.station1;
			to = _train.railWay.station2;
		}
		else
		{
			from = _train.railWay.station2;
			to = _train.railWay.station1;
		}
		
		float count;
		double currentTime = Core.getTime();
		//Расчитываем, сколько было загружено ресурса
		int convRes;
		
		// From a city the city's convers_resource is valued; the old conv_time is kept as the
		// interval start before being replaced by now and saved.
		if(from.isCity)
		{
			double lastTime = _train.conv_time;
			_train.conv_time = currentTime;
			//Сохраняем состояние поезда
			_train.saveTrainState();
			
			if(_train.convers_resource != -10)
			{
				count = ResGetterForCitys.updateResCount(to, from, _train.railWay, from.convers_resource, currentTime, lastTime, false);
				convRes = from.convers_resource;
			}
			else
			{
				count = 0;
				convRes = 0;
			}	
		}
		else
		{
			// Otherwise the train's own resource is valued from its last conv_time to now, after
			// which conv_time moves to now and is saved.
			count = ResGetterForCitys.updateResCount(to, from, _train.railWay, _train.convers_resource, currentTime, _train.conv_time, false);
			_train.conv_time = currentTime;
			//Сохраняем состояние поезда
			_train.saveTrainState();
			convRes = _train.convers_resource;
		}
	
		// Types below 5 are tied to the destination station, and any type that appears among the
		// source station's factProd products is tied to the source instead.
		Station store = null;
		if(convRes < 5)
		{
			store = to;
		}
											
		string station_name = from.getLibraryName();
		// factProd must hold a list under the source's library name, or the loop below has nothing
		// to read.
		System.Collections.ArrayList products = (System.Collections.ArrayList)AllStationsInfo.factProd[station_name];
				
		for(int i = 0; i < products.Count; i++)
		{
			ResourseInfo prod = (ResourseInfo)products[i];
			
			if(prod.typeID == convRes)
			{
				store = from;
			}
		}
		
		// The bonus arrives in percent, so 20 becomes 0.2 and is added below as a fifth of the
		// base value.
		float totalDecorationBonusOnResource = Decorations.GetTotalBonusOnResource(convRes) / 100.0f;
	
		// Each collection in use whose convRes range matches multiplies the factor; the ranges
		// overlap, so 66 to 75 can be hit twice, giving 2 × 1.8 = 3.6.
		float collectionFactor = 1.0f;
		if(DataServerCS.isCollectionUsed(1) && convRes < 5)
		{
			collectionFactor *= 2;//Раздел "Ресурсы"
		}
		if(DataServerCS.isCollectionUsed(2) && convRes >= 5)
		{
			collectionFactor *= 1.1f;//Раздел "Изделия"
		}
		
		//АСнования
		if(DataServerCS.isCollectionUsed(6) && convRes <= 15 && convRes >= 6)
		{
			collectionFactor *= 1.7f;//Раздел "Основания"
		}
		//ОЦ 1 уровня
		if(DataServerCS.isCollectionUsed(8) && convRes <= 75 && convRes >= 66)
		{
			collectionFactor *= 2f;//Питомники
		}
		//ОЦ 2 уровня
		if(DataServerCS.isCollectionUsed(9) && convRes <= 55 && convRes >= 46)
		{
			collectionFactor *= 2f;//Бамбуки
		}
		//ОЦ 3 уровня
		if(DataServerCS.isCollectionUsed(10) && convRes <= 35 && convRes >= 26)
		{
			collectionFactor *= 1.8f;//Перья
		}
		//Орехфурт
		if(DataServerCS.isCollectionUsed(11) && convRes <= 75 && convRes >= 66)
		{
			collectionFactor *= 1.8f;//Ручки
		}
		//Антарктида
		if(DataServerCS.isCollectionUsed(13) && convRes <= 95 && convRes >= 86)
		{
			collectionFactor *= 1.5f;//Раздел "Лес"
		}
		//Большой Пат
		if(DataServerCS.isCollectionUsed(14) && convRes <= 25 && convRes >= 16)
		{
			collectionFactor *= 1.75f;//Раздел "Фермы"
		}
		//Индия
		if(DataServerCS.isCollectionUsed(15) && convRes <= 85 && convRes >= 76)
		{
			collectionFactor *= 1.75f;//Раздел "База"
		}
		//Африка 1
		if(DataServerCS.isCollectionUsed(16) && convRes <= 105 && convRes >= 96)
		{
			collectionFactor *= 1.7f;//Раздел "Шахты"
		}
		//Африка 2
		if(DataServerCS.isCollectionUsed(17) && convRes <= 115 && convRes >= 106)
		{
			collectionFactor *= 2f;//Раздел "Заводы"
		}
	
		if(convRes > 0)
		{
			FullResInfo info = new FullResInfo(convRes, store);
			// Value per unit of conversion time: count 10, cost 6 and convTime 3 give 60 / 6 = 10,
			// which a 0.2 bonus raises to 12 before rounding up.
			float st = (count * info.cost) / (2 * info.convTime);
			st += st * totalDecorationBonusOnResource;
	
			float sex = (count * info.fullExp) / (2 * info.convTime);
			sex += sex * totalDecorationBonusOnResource;
	
			int money = Mathf.CeilToInt(st);
		
			stolenMoney += money;
		
			Obstacle obst = gameObject.GetComponent<Obstacle>();
		
			System.Collections.Hashtable obstObj = new System.Collections.Hashtable();
			obstObj["type"] = obst.type;
			obstObj["railway"] = obst.railway.name;
								
			DataServerCS.ChangeBanditMoney(obstObj, stolenMoney);
		
			// Removal threshold: level 5 gives 5·5·40 = 1000 before rounding to a step of 100; up
			// to level 10 it is halved, then divided by 1.8, raised to at least 100 and rounded
			// again.
			int level = Core.getLevel();
			int deltaMoney = Functions.Round(level*level*40, 100);
						
			if(Core.getLevel() <= 10)
			{
				deltaMoney = (int)(deltaMoney * 0.5f);
			}
			//Обезвреженные воришки дают меньше монет
			deltaMoney = (int)(deltaMoney / 1.8f);
			if(deltaMoney < 100)
			{
				deltaMoney = 100;
			}
			deltaMoney = Functions.Round(deltaMoney, 100);
		
			// Uses integer halving, so a threshold of 300 removes the bandit once more than 150
			// has been stolen.
			if(stolenMoney > deltaMoney / 2)
			{
				//Убираем воришку
				obst.RemoveChanges(obst.railway.name, false);
			}
		}
	}
}
