// The game's IMGUI collection panel (twin of UICollectionPanel): slides in with a collection's items, flies the new one to its slot, slides away.
using System;
using System.Collections;
using UnityEngine;

public class CollectionPanel : IColectionPanel
{
	const float restY = 40f;
	const float speed = 250f;

	Texture panelTex, fonTex, buttonTex, itemsTex;
	Hashtable frames;
	ArrayList collection;
	int collectionNumber, itemNumber;
	float heightPos = -200f;
	float startY;
	Vector2 itemPos, vel;
	bool isShow, isOverPos, isOnPlace, itsTask;
	double shotTime;

	public void Init()
	{
		fonTex = Core.loadTexture("GUI/panels/resfon");
		panelTex = Core.loadTexture("GUI/panels/formboost");
		buttonTex = Core.loadTexture("GUI/buttons/coll");
		itemsTex = Core.loadTexture("GUI/collections");
		TextAsset atlas = (TextAsset)Resources.Load("collections", typeof(TextAsset));
		frames = (Hashtable)((Hashtable)JSON.JsonDecode(atlas.text))["frames"];
	}

	public bool isPanelShowing()
	{
		return isShow;
	}

	// _pos is in screen pixels; a task reward is first tossed up before it flies to its slot.
	public void showPanel(int _collectionNumber, int _itemNumber, Vector2 _pos, bool _itsTask)
	{
		if (isShow)
			return;
		collectionNumber = _collectionNumber;
		itemNumber = _itemNumber;
		itsTask = _itsTask;
		collection = (ArrayList)((Hashtable)Core.hidenUserInfo["collection"])[collectionNumber.ToString()];
		itemPos = new Vector2(_pos.x * 1024 / Screen.width, _pos.y * 768 / Screen.height);
		startY = itemPos.y;
		vel = new Vector2(500, 500);
		heightPos = -200f;
		isShow = true;
		isOverPos = false;
		isOnPlace = false;
	}

	public void updateCP()
	{
		if (!isShow)
			return;
		float dt = Time.deltaTime;
		if (isOnPlace)
		{
			if (Core.getTime() - shotTime > 2000)
			{
				heightPos += dt * speed * 2;
				if (heightPos > 800)
				{
					heightPos = -200f;
					isShow = false;
				}
			}
			return;
		}
		// Down past the resting place, then back up to it.
		if (!isOverPos)
		{
			heightPos += dt * speed;
			if (heightPos >= restY + 20)
				isOverPos = true;
		}
		else if (heightPos > restY)
			heightPos = Mathf.Max(restY, heightPos - dt * speed);

		if (itsTask)
		{
			itemPos.x += vel.x * dt / 5;
			itemPos.y -= vel.y * dt;
			vel.y -= 1000f * dt;
			if (itemPos.y > startY)
				itsTask = false;
			return;
		}
		Rect slot = ItemRect(itemNumber);
		float dx = slot.x - itemPos.x, dy = slot.y - itemPos.y;
		float dist = Mathf.Sqrt(dx * dx + dy * dy);
		float step = 800f * dt;
		if (dist <= step)
		{
			itemPos = new Vector2(slot.x, slot.y);
			isOnPlace = true;
			shotTime = Core.getTime();
		}
		else
			itemPos = new Vector2(itemPos.x + dx * step / dist, itemPos.y + dy * step / dist);
	}

	public Rect getBtnRect()
	{
		return new Rect(Left() + panelTex.width * 5 - 9, heightPos + 1 + panelTex.height, buttonTex.width * 1.3f, buttonTex.height * 1.3f);
	}

	// Drawn in a 1024x768 space scaled to the screen height.
	public void drawPanel()
	{
		if (!isShow)
			return;
		float s = Screen.height / 768f;
		Matrix4x4 old = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3((Screen.width - 1024 * s) / 2, 0, 0), Quaternion.identity, new Vector3(s, s, 1));
		bool repaint = Event.current.type == EventType.Repaint;
		for (int i = 0; i < 5; i++)
		{
			Rect r = new Rect(Left() + panelTex.width * i, heightPos, panelTex.width, panelTex.height);
			// The new item's slot counts it only once it has landed.
			int count = Convert.ToInt32((string)collection[i]);
			if (i == itemNumber && !isOnPlace && count > 0)
				count--;
			GUI.DrawTexture(new Rect(r.x + 7, r.y + 7, r.width - 14, r.height - 14), fonTex);
			if (repaint)
				Graphics.DrawTexture(ItemRect(i), itemsTex, ItemUV(i), 0, 0, 0, 0, count == 0 ? new Color(0.1f, 0.1f, 0.1f, 0.1f) : new Color(0.5f, 0.5f, 0.5f, 0.5f));
			GUI.DrawTexture(r, panelTex);
			GUI.Label(new Rect(r.x + 70, r.y + 94, 50, 30), "x" + count);
		}
		if (!isOnPlace && repaint)
		{
			Rect r = ItemRect(itemNumber);
			Graphics.DrawTexture(new Rect(itemPos.x, itemPos.y, r.width, r.height), itemsTex, ItemUV(itemNumber), 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, 0.5f));
		}
		if (GUI.Button(getBtnRect(), buttonTex))
		{
			DialogController.ShowCollectionDialog();
			// Skips the two-second hold.
			shotTime -= 2000;
		}
		GUI.matrix = old;
	}

	float Left()
	{
		return (1024 - panelTex.width * 5) / 2f;
	}

	Hashtable Frame(int i)
	{
		return (Hashtable)((Hashtable)frames["colekcii" + (collectionNumber - 1) + "_0" + (i + 1) + ".png"])["frame"];
	}

	// Item i centred in its slot.
	Rect ItemRect(int i)
	{
		Hashtable f = Frame(i);
		float w = Convert.ToInt32(f["w"]), h = Convert.ToInt32(f["h"]);
		return new Rect(Left() + panelTex.width * (i + 0.5f) - w / 2, heightPos + panelTex.height / 2f - h / 2 - 15, w, h);
	}

	// The frame's texture coordinates; the sheet's y runs down from its top.
	Rect ItemUV(int i)
	{
		Hashtable f = Frame(i);
		float x = Convert.ToInt32(f["x"]), y = Convert.ToInt32(f["y"]), w = Convert.ToInt32(f["w"]), h = Convert.ToInt32(f["h"]);
		return new Rect(x / itemsTex.width, (itemsTex.height - y - h) / itemsTex.height, w / itemsTex.width, h / itemsTex.height);
	}
}
