/*
 * Shows an item icon that rises from the screen position of a world point, arcs to the left and
 * fades. tryStartItem shows it on a percentage roll; the int overload also registers the item
 * through DataServerCS.addItemForChargeCollection, while the string overload only shows a texture.
 * Only one icon exists at a time, since each start destroys the previous one.
 */
using System;
using UnityEngine;

public class ItemForChargeVisualizer : UIDialog
{
	public static ItemForChargeVisualizer instance = null;
	private UISprite newItemSprite;
	
	private Vector3 startPos;
	
	private float dt;
	
	private int moveState;
	
	private bool movePresent;
	
	public void Start(){
		instance = this;
	}
	
	public void tryStartItem(Vector3 obstaclePos, float chanse){
		// chanse is a percentage, so 15 shows the item about 15% of the time.
		if(UnityEngine.Random.Range(0f, 99.99f) < chanse)
			startItem(obstaclePos);
	}
	
	public void tryStartItem(Vector3 obstaclePos){
		if(UnityEngine.Random.Range(0f, 99.99f) < 15f)
			startItem(obstaclePos);
	}
	
	public void startItem(Vector3 obstaclePos){
		// Casting the range gives ids 0 to 6.
		int idItem = (int)UnityEngine.Random.Range(0f, 6.99f);
		// Goes through the static instance, not this object.
		instance.startItem(idItem, obstaclePos);
	}
	
	public void startItem(int idItem, Vector3 obstaclePos){
		if(newItemSprite != null){
			newItemSprite.destroy();
			newItemSprite = null;
		}
		string name = Core.getStrConstant( "itemTextureName" + idItem.ToString() ).ToString();
		UITexture texture = UILoadTexture( name );
		if (texture == null)
		{
			ESDebug.Log("can't load texture: "+name);
			return;
		}
		newItemSprite = GUIDrawTexture(new Rect(0, 0, texture.width*0.4f, texture.height*0.4f), texture, -9);
		
		Vector2 currentPosition = Camera.main.WorldToScreenPoint(obstaclePos);
		// Centres the 40% sized icon on the point; the screen y, counted up from the bottom, has
		// Screen.height subtracted to give the vertical position the sprite uses.
		newItemSprite.position = new Vector3(currentPosition.x - texture.width * 0.4f / 2,
											-Screen.height + currentPosition.y + texture.height * 0.4f / 2,
											0f);
		
		dt = 0;
		
		startPos = newItemSprite.position;
		
		
		DataServerCS.addItemForChargeCollection(idItem);
		
		moveState = 0;
		
	}	
	
	public void startItem(string name, Vector3 obstaclePos){
		
		if(newItemSprite != null){
			newItemSprite.destroy();
			newItemSprite = null;
		}
		
		UITexture texture = UILoadTexture( name );
		newItemSprite = GUIDrawTexture(new Rect(0, 0, texture.width*0.4f, texture.height*0.4f), texture, 20);
		
		Vector2 currentPosition = Camera.main.WorldToScreenPoint(obstaclePos);
		newItemSprite.position = new Vector3(currentPosition.x - texture.width * 0.4f / 2,
											-Screen.height + currentPosition.y + texture.height * 0.4f / 2,
											0f);
		
		dt = 0;
		
		startPos = newItemSprite.position;
			
		moveState = 0;
		
	}

	public void Update()
	{
		if(newItemSprite != null){
			dt += Time.deltaTime;
			if(moveState == 0){
				// dt is held at 0 during the arc, so the later 1 s and 1.5 s checks count from the
				// end of the arc.
				dt = 0; 
				// With x moving 100 per second, y moves 500t(1 − t) above the start, so it peaks
				// 125 higher at 0.5 s and falls back below the start after about 1 s, 100 to the
				// left.
				newItemSprite.position = new Vector3(newItemSprite.position.x - 100*Time.deltaTime, newItemSprite.position.y + 10*Time.deltaTime * (newItemSprite.position.x - startPos.x + 50), 0f);
				if(newItemSprite.position.y < startPos.y){
					moveState = 1;
					movePresent = true;
				}
			}
			else{
				if(dt > 1 && !movePresent)
					newItemSprite.position = new Vector3(newItemSprite.position.x, newItemSprite.position.y + 1.5f, 0f);
				
				if(dt > 1.5){					
					// Alpha falls by 2.2 per second, so from 1 it drops below 0.1 in about 0.41 s
					// while the colour darkens.
					newItemSprite.color = new Color(newItemSprite.color.r - Time.deltaTime*0.9f, newItemSprite.color.g - Time.deltaTime*0.9f, newItemSprite.color.b - Time.deltaTime*0.9f, newItemSprite.color.a - Time.deltaTime*2.2f);
				}
			}
			if(newItemSprite.color.a < 0.1f){
				newItemSprite.destroy();
				newItemSprite = null;
			}
		}
	}
}
