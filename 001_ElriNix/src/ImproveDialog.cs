/*
 * Lets the player raise one building of a city (store, academy, town hall or shop) by one level in
 * a Unity dialog. setParam must run before drawing. It reads the rows for the current and next
 * level from the shop table, builds the two effect texts, picks the price and currency, and loads
 * the before and after pictures. DialogInit draws both pictures in framed panels with an arrow
 * between them, plus the price with a gold or silver coin. OnOkBtnClicked re-reads the balance; if
 * it covers the cost, it raises the level, charges the player, saves the station and messages the
 * top dialog, otherwise it opens the shortfall dialog.
 */
using System;
using System.Collections;
using UnityEngine;

public class ImproveDialog : Dialog
{
	// Текстуры

	Texture PanelPic;		// Окошко на котором размещается объект

	// Позиции картинок объектов
	Rect PanelPicCoords1;
	Rect PanelPicCoords2;

	// Текстуры объектов
	Texture ObjectPic1;
	Texture ObjectPic2;

	Texture Arrow;			// Стрелка (больше-меньше)

	// Локальные переменные

	string Text_1;			// Особенности объекта
	string Text_21;			// Уровень объекта 1
	string Text_22;			// Уровень объекта 2

	string mCoinsValue; //Стоимость объекта

	/// <summary>
	/// Set again by setParam; picks which balance is compared and charged and which coin is drawn.
	/// </summary>
	bool isGold = true; //Какими коинами платить

	// Параметры
	Station city;			// Город в котором находимся
	Station.BuildType type;
	int cost;
	int money;


	int dlgWidth = 553;			// Ширина диалога
	int dlgHeight = 360;		// Высота диалога

	private void Awake()
	{
		LoadTextures();

		title = _("improveCityTitle");
		typeDialog = DialogTypes.DT_IMPROVE_DIALOG;
	
		LoadResources();
	
		width = dlgWidth;
		height = dlgHeight;
		
		BasicStart();

		// Price text shown until setParam writes the real cost.
		mCoinsValue = "8000";
	}

	private void LoadResources()
	{
		PanelPic = Core.loadTexture("GUI/panels/ramm003");
	
		Arrow = Core.loadTexture("GUI/task/arrow");
	
		PanelPicCoords1 = new Rect(80, 120, 192, 180);
		PanelPicCoords2 = new Rect(320, 120, 192, 180);
	}

	// Установка параметров диалога
	public void setParam(ArrayList _param)
	{
		isGold = true;

		// Номенклатуры и Таблицы картинок
		string p = string.Empty;
		int level = 0;

		// Keyed by building kind as a string ("1" shop, "2" store, "3" academy, "4" town hall);
		// each entry maps a level string to a row with bonus, votes and cost.
		Hashtable table = (Hashtable)((Hashtable)Core.getShopInfo())["shops"];

		Hashtable key1;
		Hashtable key;

		// Производим настройку диалога

		key = new Hashtable();

		// Склад
		city = (Station)_param[1];
		// Index 0 must hold the build type and index 1 the station, or the casts throw.
		type = (Station.BuildType)_param[0];
		if (type == Station.BuildType.STORE)
		{
			//Название диалога
			Text_1 = _("improveCityWarehouse");
			Text_21 = Text_22 = _("improveCityWarehouseEffect");

			//Номенклатура (именено она)
			p = "storehouse";

			//Таблица
			key1 = (Hashtable)table["2"];
			key = (Hashtable)key1[city.storeLevel.ToString()];
			// Store bonus is multiplied by 10 and shown without a percent sign, e.g. bonus "5"
			// shows 50.
			Text_21 += (Convert.ToInt32((string)key["bonus"]) * 10).ToString();
			// If the table has no row for the next level, key is null and the following indexer
			// throws.
			key = (Hashtable)key1[(city.storeLevel + 1).ToString()];
			Text_22 += (Convert.ToInt32((string)key["bonus"]) * 10).ToString();
			level = city.storeLevel;
		}
		// Academy
		else if (type == Station.BuildType.ACADEMY)
		{
			//Название диалога
			Text_1 = _("improveCityAcademy");
			Text_21 = Text_22 = _("improveCityAcademyEffect");

			//Номенклатура (именено она)
			p = "academy";

			//Таблица
			key1 = (Hashtable)table["3"];
			key = (Hashtable)key1[city.academyLevel.ToString()];
			// Other kinds append the raw bonus followed by "%".
			Text_21 += key["bonus"] + "%";
			key = (Hashtable)key1[(city.academyLevel + 1).ToString()];
			Text_22 += key["bonus"] + "%";
			level = city.academyLevel;
		}
		// Ratusha
		else if (type == Station.BuildType.TOWNHALL)
		{
			//Название диалога
			Text_1 = _("improveCityTownhall");
			Text_21 = Text_22 = _("improveCityTownhallEffect");

			//Номенклатура (именено она)
			p = "townhall";

			//Таблица
			key1 = (Hashtable)table["4"];
			key = (Hashtable)key1[city.townhallLevel.ToString()];
			Text_21 += key["bonus"] + "%";
			key = (Hashtable)key1[(city.townhallLevel + 1).ToString()];
			Text_22 += key["bonus"] + "%";
			level = city.townhallLevel;
		}
		// Магазин
		else if (type == Station.BuildType.SHOP)
		{
			
			//Название диалога
			Text_1 = _("improveCityShop");
			Text_21 = Text_22 = _("improveCityShopEffect");

			//Номенклатура (именено она)
			p = "shop";

			//Таблица
			key1 = (Hashtable)table["1"];
			key = (Hashtable)key1[city.shopLevel.ToString()];
			Text_21 += key["bonus"] + "%";
			key = (Hashtable)key1[(city.shopLevel + 1).ToString()];
			Text_22 += key["bonus"] + "%";
			level = city.shopLevel;
		}

		// After the branch, key holds the next-level row, so its price is the one charged.
		money = (int)Core.getGold();
		cost = Convert.ToInt32(key["votes"]);
		// A nonzero votes value means paying in gold; zero falls back to the cost field paid in
		// money. With no matching type, key is empty, both reads give 0 and the upgrade is free in
		// money.
		if (cost == 0)
		{
			cost = Convert.ToInt32(key["cost"]);
			money = (int)Core.getMoney();
			isGold = false;
		}

		mCoinsValue = cost.ToString();
	
		// Определяем ссылки на картинки
		ObjectPic1 = Core.loadTexture("GUI/CityBuildings/" + p + level);
		ObjectPic2 = Core.loadTexture("GUI/CityBuildings/" + p + (level + 1));
	}

	public override void DialogPreInit(int wnd)
	{
		// Centres the dialog on a 1024-wide layout: (1024 - 553) / 2 = 235 in integer division,
		// minus the left offset.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	/// <summary>
	/// Scales the texture to the rect width and shows a band of h texture pixels. The cropped
	/// excess th is split by tw and bw: tw = 1 and bw = 0 puts the whole excess at the band's
	/// offset. For a 200x400 texture in a 100x100 rect, f = 0.5, h = 200 and th = 200; tw = .2 and
	/// bw = .5 give an offset of about 57.
	/// </summary>
	public void DrawTextureFitWidth(Rect rc, Texture tex, float tw, float bw)
	{
		// Graphics.DrawTexture draws immediately, so it is only valid during Repaint events.
		if (!Event.current.type.Equals(EventType.Repaint)) return;
		float w = (float)tex.width;
		float f = ((float)rc.width) / w;
		float h = ((float)rc.height) / f;
		float th = ((float)tex.height) - h;
	
		Rect rr = new Rect(0, th * tw / (tw + bw), w, h);
	
		Graphics.DrawTexture(rc, tex, Functions.PixelsToUV(rr, tex), 0, 0, 0, 0);
	}

	// Инициализация диалога
	public override void DialogInit(int wnd)
	{
		int picX = 295;
		int picY = 200;

		//Описание объекта
		Rect lbl0 = new Rect(0, 20, 590, 100);
		GUI.Label(lbl0, Text_1);

		Rect lbl1 = new Rect(50, 50, 250, 100);
		GUI.Label(lbl1, Text_21);

		Rect lbl2 = new Rect(288, 50, 250, 100);
		GUI.Label(lbl2, Text_22);

		// Panels are 192x180. Store and shop keep the full width, so the centring term (192 - w) /
		// 2 is 0. Pictures are inset 9 px on each side.
		float w = (float)PanelPicCoords1.width;
		float h = (float)PanelPicCoords1.height;

		//Отрисовка панелей и объектов на панелях
		if (type == Station.BuildType.STORE)
		{
			//Панели с объектами
			DrawTextureFitWidth(new Rect(PanelPicCoords1.xMin + 9 + (192 - w) / 2, PanelPicCoords1.yMin + 9, w - 18, h - 18), ObjectPic1, 1, 0);
			DrawTextureFitWidth(new Rect(PanelPicCoords2.xMin + 9 + (192 - w) / 2, PanelPicCoords2.yMin + 9, w - 18, h - 18), ObjectPic2, 1, 0); 
		}

		// Ратуша
		if (type == Station.BuildType.TOWNHALL)
		{
			//Панели с объектами
			w = PanelPicCoords1.width / 2.5f;
			// Town hall narrows the panel to 192 / 2.5 = 76.8, centred at +57.6, leaving a
			// 58.8-wide picture.
			DrawTextureFitWidth(new Rect(PanelPicCoords1.xMin + 9 + (192 - w) / 2, PanelPicCoords1.yMin + 9, w - 18, h - 18), ObjectPic1, .2f, .5f);
			DrawTextureFitWidth(new Rect(PanelPicCoords2.xMin + 9 + (192 - w) / 2, PanelPicCoords2.yMin + 9, w - 18, h - 18), ObjectPic2, .2f, .5f); 
		}

		// Академия
		if (type == Station.BuildType.ACADEMY)
		{
			//Панели с объектами
			w = PanelPicCoords1.width / 1.67f;
			// Academy narrows to about 115, centred at about +38.5.
			DrawTextureFitWidth(new Rect(PanelPicCoords1.xMin + 9 + (192 - w) / 2, PanelPicCoords1.yMin + 9, w - 18, h - 18), ObjectPic1, .7f, .3f);
			DrawTextureFitWidth(new Rect(PanelPicCoords2.xMin + 9 + (192 - w) / 2, PanelPicCoords2.yMin + 9, w - 18, h - 18), ObjectPic2, .7f, .3f); 
		}

		// Магазин
		if (type == Station.BuildType.SHOP)
		{
			//Панели с объектами
			DrawTextureFitWidth(new Rect(PanelPicCoords1.xMin + 9 + (192 - w) / 2, PanelPicCoords1.yMin + 9, w - 18, h - 18), ObjectPic1, .5f, .2f);
			DrawTextureFitWidth(new Rect(PanelPicCoords2.xMin + 9 + (192 - w) / 2, PanelPicCoords2.yMin + 9, w - 18, h - 18), ObjectPic2, .5f, .2f);
		}

		//Панели с объектами
		DrawWindowBorder(PanelPic, new Rect(PanelPicCoords1.xMin + (192-w)/2, PanelPicCoords1.yMin, w, h), 24, 24, 24, 24);
		DrawWindowBorder(PanelPic, new Rect(PanelPicCoords2.xMin + (192 - w) / 2, PanelPicCoords2.yMin, w, h), 24, 24, 24, 24);
	
		// Отрисовка остальных объектов диалога
		GUI.DrawTexture(new Rect((picX - Arrow.width / 2), (picY - Arrow.height / 2), Arrow.width, Arrow.height), Arrow);

		// This is the shared skin style, so the alignment change reaches other labels until it is
		// set to MiddleCenter below.
		GUIStyle labels = GUI.skin.label;
		labels.alignment = TextAnchor.MiddleRight;
		Rect lc = new Rect(200, 300, 100, 50);
		GUI.Label(lc, mCoinsValue);

		labels.alignment = TextAnchor.MiddleCenter;

		// coinsGold and coinsSilver are not declared in this class.
		if (isGold)
		{
			Rect crc = new Rect(310, 305, coinsGold.width, coinsGold.height);
			GUI.DrawTexture(crc, coinsGold);
		}
		else
		{
			Rect crc = new Rect(310, 305, coinsSilver.width, coinsSilver.height);
			GUI.DrawTexture(crc, coinsSilver);
		}
	}

	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		SetArrowOnOk(false);
		// Re-read at click time, since the balance may have changed after setParam.
		if (isGold)
			money = (int)Core.getGold();
		else
			money = (int)Core.getMoney();

		// A balance equal to the cost is enough.
		if (cost <= money)
		{
			//Обновляем данные о статусе объекта
			if (type == Station.BuildType.STORE)
				city.storeLevel++;
			else if (type == Station.BuildType.TOWNHALL)
				city.townhallLevel++;
			else if (type == Station.BuildType.ACADEMY)
				city.academyLevel++;
			else if (type == Station.BuildType.SHOP)
				city.shopLevel++;

			// Обновляем город
			city.updateAnim();
			city.updateIcons();

			//Производим списание средств
			if (isGold)
			{
				// Cost is charged as a negative addition to the same currency that was checked.
				Core.addGold(-cost, true);
			}
			else
			{
				Core.addMoney(-cost, true);
			}
			Deactivate();

			//Записываем данные на сервер
			city.saveStationState();

			//Обновляем окна информации на экране
			GameObject obj = DialogController.TopDialog().gameObject;
			// SendMessage calls these methods by name on the top dialog object.
			obj.SendMessage("setInfoCity");
			obj.SendMessage("StartRain", type);

			city.updateResDevelop();

			TaskSignalReceiver.OnCityUpgraded(city.getDetailedLevel(), type, city.idOnServer);

			SoundManagerController.PlaySound(SoundType.onUpgrade);

			CollectionController.TryGetItem(city, new Vector2(Screen.width / 2, Screen.height / 2), 40, false);
		}
		else
		{
			// Passes the shortfall, e.g. cost 500 with 320 on hand gives 180.
			DialogController.ShowUpsDialog(isGold, cost - money);
		}
	}

	public override void Activate()
	{
		// Hides the resource arrow before the base activation runs.
		ArrowController.ShowArrowOnRes(false);
		onActivated();
	}

	public override void Deactivate()
	{
		onDeactivated();
	}
}
