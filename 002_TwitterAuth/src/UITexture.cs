/*
 * Describes one image for the UI: either a named region of a UIToolkit's packed sheet, or a whole
 * standalone Texture. width and height come from info.sourceSize, so they depend on info having
 * been set.
 */
using UnityEngine;
using System;

public class UITexture : System.Object
{
	public		string				name				{ get; private set; }
	public		UITextureInfo		info				{ get; private set; }
	public		int					width				{ get { return ( int )info.sourceSize.x; } }
	public		int					height				{ get { return ( int )info.sourceSize.y; } }
	public		Texture				texture				{ get; private set; }
	public		string				textureFilename		{ get; private set; }
	public		Vector2				textureSize			{ get; private set; }


	public UITexture( UIToolkit manager, string texName )
	{
		name = texName;
		
		// Save off the texture ref for convenience.
		textureFilename = manager.texturePackerConfigName;
		textureSize = manager.textureSize;
		
		// Trim the texture path for lookup.
		string trimmedTexName=texName;
		// Only the part after the last '/' is used for lookup, so "ui/coll" is looked up as
		// "coll".
		int trimSpot = texName.LastIndexOf( '/' );
		
		if( trimSpot >= 0 )
		{
			trimmedTexName = texName.Substring( trimSpot + 1 );
		}
		
		// Check for a whole-texture UI Texture.
		if( manager.texturePackerConfigName == texName )
		{
            info = new UITextureInfo { uvRect = new UIUVRect(0, 0, (int)manager.textureSize.x, (int)manager.textureSize.y, manager.textureSize),
									   frame = new Rect( 0.0f, 0.0f, manager.textureSize.x, manager.textureSize.y ),
									   spriteSourceSize = new Rect( 0.0f, 0.0f, manager.textureSize.x, manager.textureSize.y ),
									   sourceSize = manager.textureSize
			};
			
			return;
		}
		
		// Grab the texture from the texture packer sheet.
		info = manager.textureInfoForFilename( trimmedTexName );
	
		if( info != null )
		{
			return;
		}
		
		info = manager.textureInfoForFilename( trimmedTexName + ".png" );

		if( info != null )
		{
			return;
		}
		
		info = manager.textureInfoForFilename( trimmedTexName + ".jpg" );

		if( info != null )
		{
			return;
		}
	}
	
	/// <summary>
	/// The texture property is set only by this constructor, and the uvRect covers the full image.
	/// </summary>
	public UITexture(Texture tex)
	{
		name=tex.name;
		textureFilename=tex.name;
		textureSize=new Vector2(tex.width,tex.height);
		texture=tex;
		info=new UITextureInfo{ uvRect=new UIUVRect(0, 0, tex.width,tex.height,new Vector2(tex.width,tex.height)),
			frame = new Rect( 0.0f, 0.0f, tex.width, tex.height ),
			spriteSourceSize = new Rect( 0.0f, 0.0f, tex.width, tex.height ),
			sourceSize = new Vector2(tex.width,tex.height)
		};
	}
}
