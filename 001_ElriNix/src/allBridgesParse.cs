/*
 * Builds bridge geometry from exported scene XML. Init reads the allBridges resource and collects,
 * for each symbol instance, its 2x2 matrix and its offset (Matrix tx/ty plus Point x/y). It hands
 * both to parseBridge. parseBridge opens the resource named by that instance and clones the
 * matching child of bridges for each bitmap instance in it. Each clone's mesh is reshaped by the
 * product of the outer and inner matrices, and the clone is moved by the summed offsets.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Globalization;

public class allBridgesParse : MonoBehaviour
{
	/// <summary>
	/// Parent object whose direct children serve as templates, looked up by trimmed bitmap name in
	/// parseBridge.
	/// </summary>
	public GameObject bridges;
	public float scale = 106.0f;

	
	/// <summary>
	/// Nothing shown calls Init; Start and Update are empty. tx, ty, x, y and m start again from 0
	/// and the identity at each instance, so an absent attribute takes its default.
	/// </summary>
	private void Init()
	{		
		StringReader sr = null;
		
		// A TextAsset named allBridges must exist under a Resources folder.
		TextAsset t = (TextAsset)Resources.Load("allBridges", typeof(TextAsset));
		sr = new StringReader(t.text);
		
		ESDebug.Log("Loading allBridges");
		XmlReader reader = XmlReader.Create(sr);
		
		Matrix3x3 m = new Matrix3x3();
		float tx = 0, ty=0;		
		float x=0, y=0;
		string libraryItemName=string.Empty;
		
		while (reader.Read())
		{
			if(reader.NodeType == XmlNodeType.Element)
				if(reader.Name == "DOMSymbolInstance")
			{
				m = new Matrix3x3();
				tx = 0; ty = 0;
				x = 0; y = 0;
				libraryItemName = reader.GetAttribute("libraryItemName", string.Empty);			
				// The outer reader is kept so the loop can resume after this instance. Reading
				// through a subtree keeps the Matrix and Point searches inside this element.
				// Closing the subtree at the end leaves the outer reader on the instance's end
				// tag.
				XmlReader outer = reader;
				reader = reader.ReadSubtree();
				reader.ReadToFollowing("Matrix");		
				string _x = reader.GetAttribute("tx", string.Empty);			
				if (_x != null)
				{
					tx = float.Parse(_x, CultureInfo.InvariantCulture);
				}
				
				string _y = reader.GetAttribute("ty", string.Empty);
				if (_y != null)
				{
					ty = float.Parse(_y, CultureInfo.InvariantCulture);
				}
				
				
				string StrX = reader.GetAttribute("a", string.Empty);
				string StrY = reader.GetAttribute("b", string.Empty);
				string StrZ = reader.GetAttribute("c", string.Empty);
				string Str = reader.GetAttribute("d", string.Empty);
				
				// Read only when "a" is present; a missing b or c is 0 and a missing d is 1, as in
				// the identity.
				if (StrX != null)
				{
					m._a = float.Parse(StrX, CultureInfo.InvariantCulture);
					m._b = StrY != null ? float.Parse(StrY, CultureInfo.InvariantCulture) : 0f;
					m._c = StrZ != null ? float.Parse(StrZ, CultureInfo.InvariantCulture) : 0f;
					m._d = Str != null ? float.Parse(Str, CultureInfo.InvariantCulture) : 1f;
				}
				
				// The Point holds a further offset that is added to the Matrix translation below.
				reader.ReadToFollowing("Point");
				
				string StrXX = reader.GetAttribute("x", string.Empty);			
				if (StrXX != null)
				{
					x = float.Parse(StrXX, CultureInfo.InvariantCulture);
				}
				
				string StrYY = reader.GetAttribute("y", string.Empty);
				if (StrYY != null)
				{
					y = float.Parse(StrYY, CultureInfo.InvariantCulture);
				}
							
				reader.Close();
				reader = outer;
				// The two offsets are summed per axis before the call; tx 100 with x 20 passes
				// 120.
				parseBridge(libraryItemName, m, tx + x , ty + y);
			}		
		}
	}
	
	/// <summary>
	/// Loads the resource named by the instance and places one clone per DOMBitmapInstance in it.
	/// It logs and returns if that resource is absent. The matrix m and the offsets _tx/_ty apply
	/// to every bitmap in this resource.
	/// </summary>
	private void parseBridge(string _libraryItemName, Matrix3x3  m, float _tx, float _ty)
	{
			TextAsset t = (TextAsset)Resources.Load(_libraryItemName, typeof(TextAsset));
			if(t == null) 
			{
				ESDebug.Log("ERROR Loading " + _libraryItemName);
				return ;
			}
		
			StringReader srGroup = new StringReader(t.text);
			XmlReader reader = XmlReader.Create(srGroup);
			Matrix3x3 _m = new Matrix3x3();
		
			float tx = 0, ty=0;		
			float x=0, y=0;
			string libraryItemName=string.Empty;
		
			while (reader.Read())
			{
				if(reader.NodeType == XmlNodeType.Element)
				if(reader.Name == "DOMBitmapInstance")
				{							
					// Each bitmap starts again from the identity and zero offsets, so values from
					// the previous bitmap never carry over.
					_m = new Matrix3x3();
					tx = 0; ty = 0;
					x = 0; y = 0;
					libraryItemName = reader.GetAttribute("libraryItemName", string.Empty);			
					XmlReader outer = reader;
					reader = reader.ReadSubtree();
					reader.ReadToFollowing("Matrix");
					string strTx = reader.GetAttribute("tx", string.Empty);			
					if (strTx != null)
					{
						tx = float.Parse(strTx, CultureInfo.InvariantCulture);
					}
			
					string strTy = reader.GetAttribute("ty", string.Empty);
					if (strTy != null)
					{
						ty = float.Parse(strTy, CultureInfo.InvariantCulture);
					}

					string StrX = reader.GetAttribute("a", string.Empty);
					string StrY = reader.GetAttribute("b", string.Empty);
					string StrZ = reader.GetAttribute("c", string.Empty);
					string Str = reader.GetAttribute("d", string.Empty);
			
					if (StrX != null)
					{
						_m._a = float.Parse(StrX, CultureInfo.InvariantCulture);
						_m._b = StrY != null ? float.Parse(StrY, CultureInfo.InvariantCulture) : 0f;
						_m._c = StrZ != null ? float.Parse(StrZ, CultureInfo.InvariantCulture) : 0f;
						_m._d = Str != null ? float.Parse(Str, CultureInfo.InvariantCulture) : 1f;
					}
			
					reader.ReadToFollowing("Point");
			
					string StrXX = reader.GetAttribute("x", string.Empty);			
					if (StrXX != null)
					{
						x = float.Parse(StrXX, CultureInfo.InvariantCulture);
					}
			
					string StrYY = reader.GetAttribute("y", string.Empty);
					if (StrYY != null)
					{
						y = float.Parse(StrYY, CultureInfo.InvariantCulture);
					}
			
					reader.Close();
					reader = outer;
					Vector3 pos;
					pos.x = 0;
					pos.y = 0;
					pos.z = 0;

			
					// Strips 8 leading and 4 trailing characters to get the template's child name.
					// String.Remove throws ArgumentOutOfRangeException for names shorter than 12
					// characters.
					libraryItemName = libraryItemName.Remove(0,8);
					ESDebug.Log(libraryItemName);
					libraryItemName = libraryItemName.Remove(libraryItemName.Length - 4,4);
					ESDebug.Log(libraryItemName);
			
			
					// Transform.Find looks among the direct children of bridges by name. A bitmap
					// with no matching template is logged and skipped.
					Transform findPrefab = bridges.transform.Find(libraryItemName);
					if(findPrefab == null)
					{
						ESDebug.Log(" Bridges FUCK !!!!!  " + libraryItemName);
						continue;
					}
			
					// The clone is created at the origin with the template's rotation and then
					// parented under this object.
					Transform clone = (Transform)Instantiate(findPrefab, pos, findPrefab.rotation);
			
					clone.parent = this.transform;
			
					// Cancels the clone's current position and moves it to -0.01 times the summed
					// offsets plus a fixed shift. With the clone at x 0 and an offset sum of 200,
					// pos.x is -2 + 9.5 = 7.5.
					pos.x = 0 -clone.transform.position.x - 0.01f * (_tx + tx + x ) + 9.5f;
					pos.y = 0 -clone.transform.position.y + 0.4f;
					pos.z = 0 -clone.transform.position.z - 0.01f * (_ty + ty + y ) + 4.1f;
			
					// Reading MeshFilter.mesh gives this clone its own mesh copy, so reshaping it
					// leaves the template untouched.
					Mesh mesh = clone.GetComponent<MeshFilter>().mesh;							
					Vector3[] vertices = mesh.vertices;	
					Matrix3x3 myM = new Matrix3x3();
					// Combines the instance matrix m with this bitmap's _m through Matrix3x3.mul.
					myM.mul(m, _m);
			ESDebug.Log("__m = " + myM );
			// Applies the 2x2 part to each vertex's x and y and leaves z alone; with a 2, b 0, c
			// 0, d 1, x doubles. vx holds the old x because x is overwritten before y is computed.
			for(int i = 0; i < vertices.Length; i++) 
			{								
				float vx = vertices[i].x;
				vertices[i].x = vx * myM._a + vertices[i].y * myM._c;
				vertices[i].y = vx * myM._b + vertices[i].y * myM._d;
			}		
			mesh.vertices = vertices;				
					// pos.z goes in as the second argument and pos.y as the third, swapping the
					// file's y into the world's z.
					clone.transform.Translate(pos.x, pos.z, pos.y);
				}
			}
		
		
	}
	
	// Use this for initialization
	void Start ()
	{		
	}
	
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
