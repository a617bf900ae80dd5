/*
 * Places character objects from the allPers resource. For each symbol instance, Init reads tx/ty
 * from the next Matrix and x/y from the next Point, defaulting each missing attribute to 0. It
 * drops the first 7 characters of libraryItemName to find a child of pers, clones that child, and
 * moves the clone using the same offsets as the lake animation parser.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Globalization;

public class allPersParse : MonoBehaviour
{
	/// <summary>
	/// Parent object whose direct children serve as templates, found by the trimmed library name.
	/// </summary>
	public GameObject pers;
	public float scale = 106.0f;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	
	private void Init()
	{		
		StringReader sr = null;
		
		TextAsset t = (TextAsset)Resources.Load("allPers", typeof(TextAsset));
		sr = new StringReader(t.text);
		
		ESDebug.Log("Loading allPers");
		XmlReader reader = XmlReader.Create(sr);
		
		float tx = 0, ty=0;		
		float x=0, y=0;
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
				
				// The Point offset is added to the Matrix translation when the position is
				// computed.
				reader.ReadToFollowing("Point");
				
				string x_s = reader.GetAttribute("x", string.Empty);			
				if (x_s != null)
				{
					x = float.Parse(x_s, CultureInfo.InvariantCulture);
				}
				else
				 {
					x = 0;
				}
				
				string y_s = reader.GetAttribute("y", string.Empty);
				if (y_s != null)
				{
					y = float.Parse(y_s, CultureInfo.InvariantCulture);
				}
				else
				 {
						y = 0;
				}
				
				Vector3 pos;
				pos.x = 0;
				pos.y = 0;
				pos.z = 0;
				
					// String.Remove throws ArgumentOutOfRangeException if the name has fewer than
					// 7 characters.
					libraryItemName = libraryItemName.Remove(0,7);
					
					Transform findPrefab = pers.transform.Find(libraryItemName);
					if(findPrefab == null)
					{
						ESDebug.Log(" Pers FUCK !!!!!  " + libraryItemName);
						continue;
					}
					
					Transform clone = (Transform)Instantiate(findPrefab, pos, findPrefab.rotation);
					
					clone.parent = this.transform;
					
					// With tx 50, x 30 and the clone at x 0, pos.x is -0.8 + 4.2 = 3.4.
					pos.x = -0.01f * (tx + x ) - clone.transform.position.x +4.2f;
					pos.y = 0 - clone.transform.position.y + 1.5f;
					pos.z = -0.01f * (ty + y )  	- clone.transform.position.z +6.65f;
					
					// Translate GameObject - X-X, Y-Z, Z-Y
					clone.transform.Translate(pos.x, pos.z, pos.y);
			}
		}
	}
	
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
