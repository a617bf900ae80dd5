/*
 * Places decoration objects from the allDecors resource. For each symbol instance, Init reads
 * tx/ty from the following Matrix, takes an id and a child name from the instance's name
 * attribute, and clones that child of decors. It then moves the clone and stores the id on its
 * Decoration component.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Globalization;

public class allDecorsParse : MonoBehaviour
{
	public GameObject decors;
	public float scale = 106.0f;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	
	private void Init()
	{		
		StringReader sr = null;
		
		TextAsset t = (TextAsset)Resources.Load("allDecors", typeof(TextAsset));
		sr = new StringReader(t.text);
		
		ESDebug.Log("Loading allDecors");
		XmlReader reader = XmlReader.Create(sr);
		
		float tx = 0, ty=0;		
		float x=0, y=0;
		string name=string.Empty;
		
		while (reader.Read())
		{
			if(reader.NodeType == XmlNodeType.Element)
			if(reader.Name == "DOMSymbolInstance")
			{
				// Uses the instance's name attribute, not its libraryItemName.
				name = reader.GetAttribute("name", string.Empty);			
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
				
				// Shifts tx by -3000 before scaling, which moves the clone +30 on x, because -0.01
				// × -3000 = 30.
				tx -= 3000;
				
				
				Vector3 pos;
				pos.x = 0;
				pos.y = 0;
				pos.z = 0;
				
				// Only names longer than 8 characters are used. Characters 5 and 6 are the id, and
				// everything after index 8 is the template name: "deco_07_tree" gives id 7 and
				// child "tree". Convert.ToInt32 throws FormatException if those two characters are
				// not a number.
				if(name.Length > 8) {
					string s1 = name.Remove(0, 5) ;
					s1 = s1.Remove(2, s1.Length - 2) ;
					int decorDID = System.Convert.ToInt32(s1);
					
					name = name.Remove(0,8);
					
					Transform findPrefab = decors.transform.Find(name);
					if(findPrefab == null)
					{
						ESDebug.Log(" Decors fuck!!!!!  " + name);
						continue;
					}
					
					Transform clone = (Transform)Instantiate(findPrefab, pos, findPrefab.rotation);
					
					clone.parent = this.transform;
					
					// x and y keep 0 in this method, so only tx and ty set the offset.
					pos.x = -0.01f * (tx + x )  - clone.transform.position.x;
					pos.y = 0 - clone.transform.position.y + 1.5f;
					pos.z = -0.01f * (ty + y )  	- clone.transform.position.z + 6.65f;
					
					// Translate GameObject - X-X, Y-Z, Z-Y
					clone.transform.Translate(pos.x, pos.z, pos.y);
					Decoration dec = clone.GetComponentInChildren<Decoration>();
					
					dec.placeid = decorDID ;
					
					// Instantiate names the clone "tree(Clone)", so the id suffix makes it
					// "tree(Clone)_7".
					clone.name = clone.name + "_" + decorDID;
					
				}
			}
		}
	}
}
