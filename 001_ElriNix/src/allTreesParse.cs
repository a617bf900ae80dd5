/*
 * Builds tree sprites from exported scene XML and a JSON sprite atlas. Init reads each symbol
 * instance of allTrees as a group file name with a tx/ty offset and passes both to parseManyTree.
 * parseManyTree loads "trees/" plus that name and clones treePrefab for each symbol in it that has
 * an atlas frame. It sizes each clone to the frame, points its material at the frame's rectangle,
 * and places it by the group and symbol offsets.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;
using System.Globalization;

public class allTreesParse : MonoBehaviour
{
	/// <summary>
	/// Needs a renderer whose shared material has a main texture, because the atlas frame is
	/// converted to UV using that texture's size.
	/// </summary>
	public GameObject treePrefab;
	public float scale = 106.0f;

	// Use this for initialization
	void Start ()
	{
	}

	
	private void Init()
	{		
		StringReader sr = null;

		TextAsset t = (TextAsset)Resources.Load("allTrees", typeof(TextAsset));
		sr = new StringReader(t.text);
		
		ESDebug.Log("Loading allTrees");
		XmlReader reader = XmlReader.Create(sr);
		
		float tx = 0, ty=0;		
		string libraryItemName=string.Empty;
		
		while (reader.Read())
		{
			if(reader.NodeType == XmlNodeType.Element)
			if(reader.Name == "DOMSymbolInstance")
			{
				libraryItemName = reader.GetAttribute("libraryItemName", string.Empty);			
				reader.ReadToFollowing("Matrix");
				
				string _x = reader.GetAttribute("tx", string.Empty);			
				if (_x != null)
				{
					tx = float.Parse(_x, CultureInfo.InvariantCulture);
				}
				else
				 {
					tx = 0;
				}
				
				string _y = reader.GetAttribute("ty", string.Empty);
				if (_y != null)
				{
					ty = float.Parse(_y, CultureInfo.InvariantCulture);
				}
				else
				 {
						ty = 0;
				}
				// Skips instances that have no libraryItemName attribute.
				if(libraryItemName != null)
				{
					parseManyTree(libraryItemName, tx, ty);
				}
			}
		}
	}
	
	/// <summary>
	/// Logs and returns if the group file is missing. Otherwise every symbol in it is offset by the
	/// group's _tx/_ty as well as its own translation.
	/// </summary>
	private void parseManyTree(string nameFile, float _tx, float _ty)
	{	
		string sp = "trees/" + nameFile;
		TextAsset t_sp = (TextAsset)Resources.Load( sp , typeof(TextAsset));
		if(t_sp == null) 
		{
			ESDebug.Log("FUCK Loading "+sp);
			return;
		}
		StringReader srGroup_sp = new StringReader(t_sp.text);
		
		// The atlas is loaded and decoded again on every call, once per group file.
		TextAsset txtAtlas = (TextAsset)Resources.Load( "atlas" , typeof(TextAsset));
		Hashtable atlas = (Hashtable) JSON.JsonDecode(txtAtlas.text);
		// Frame data is keyed by sprite name plus ".png" and holds x, y, w and h in pixels.
		Hashtable ht_frames = (Hashtable)atlas["frames"];
		
		
		XmlReader reader_sp = XmlReader.Create(srGroup_sp);

		float tx = 0, ty=0;		
		string libraryItemName=string.Empty;
		
		while (reader_sp.Read())
		{
			
			if(reader_sp.NodeType == XmlNodeType.Element)
				if(reader_sp.Name == "DOMSymbolInstance")
			{
				libraryItemName = reader_sp.GetAttribute("libraryItemName", string.Empty);					
			
				

				reader_sp.ReadToFollowing("Matrix");		
				
				string _x = reader_sp.GetAttribute("tx", string.Empty);			
				if (_x != null)
				{
					tx = float.Parse(_x, CultureInfo.InvariantCulture);
				}
				else
				 {
					tx = 0;
				}
				
				string _y = reader_sp.GetAttribute("ty", string.Empty);
				if (_y != null)
				{
					ty = float.Parse(_y, CultureInfo.InvariantCulture);
				}
				else
				 {
						ty = 0;
				}				
				
				Vector3 pos;		
				pos.x = 0;
				pos.y = 0;
				pos.z = 0;
																			
				// A symbol with no atlas frame is logged and gets no tree.
				Hashtable ht_sprite_data = (Hashtable)ht_frames[ libraryItemName + ".png"];
				if(ht_sprite_data != null)
				{
					GameObject treeClone = (GameObject)Instantiate(treePrefab, pos, treePrefab.transform.rotation );		
					treeClone.name = libraryItemName;
					treeClone.transform.parent = this.transform;
			
					Hashtable ht_frame = (Hashtable)ht_sprite_data["frame"];
								
					// With _tx 100, tx 50 and the clone at x 0, pos.x is -1.5 + 12.2 = 10.7. pos.z
					// uses 7.1 as its shift.
					pos.x = -0.01f * ( _tx + tx ) - treeClone.transform.position.x + 14.3F - 2.1f;
					pos.z = -0.01f* ( _ty + ty ) - treeClone.transform.position.z + 8.3F - 1.2f;
					// Height falls by pos.z/100, so pos.z 5 lowers the tree by 0.05. A random
					// ±0.001 is also added.
					pos.y = 0 -treeClone.transform.position.y + 1.5f - pos.z/ 100.0f + Random.Range(-0.001f, 0.001f);
			
					treeClone.transform.Translate(pos.x, pos.z, pos.y);				
					// Pixel size divided by 100 sets the scale; a frame of 120 by 200 gives 1.2 by
					// 2.0.
					treeClone.transform.localScale = new Vector3( System.Convert.ToInt32( ht_frame["w"] ) / 100f, System.Convert.ToInt32( ht_frame["h"] ) / 100f, 1);											
			
					float tX = (float)System.Convert.ToInt32( ht_frame["x"] ) / (float)treeClone.renderer.sharedMaterial.mainTexture.width;
					// The atlas y counts from the top while UV v counts from the bottom, so tY is
					// the frame's top edge in UV. With a texture 1024 high, y 0 and h 256, tY is 1
					// and tyScale is 0.25, so the offset below is 0.75.
					float tY = 1.0f - (float)System.Convert.ToInt32( ht_frame["y"] ) / (float)treeClone.renderer.sharedMaterial.mainTexture.height;
					float txScale = (float)System.Convert.ToInt32( ht_frame["w"] ) / (float)treeClone.renderer.sharedMaterial.mainTexture.width;
					float tyScale = (float)System.Convert.ToInt32( ht_frame["h"] ) / (float)treeClone.renderer.sharedMaterial.mainTexture.height;
					
					// Renderer.material gives each tree its own material copy, so each can show a
					// different atlas rectangle.
					treeClone.renderer.material.SetTextureScale ("_MainTex", new Vector2(txScale,tyScale));
					treeClone.renderer.material.SetTextureOffset ("_MainTex", new Vector2(tX,tY - tyScale));

				}
				else
				{	
					ESDebug.Log("Error : "+libraryItemName);					
				}
			}		
		}	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
