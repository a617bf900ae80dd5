/*
 * Builds bridge-top geometry from the bridgetops resource. Init reads each symbol instance's 2x2
 * matrix and its summed offset from Matrix and Point, and passes them to parseBridge. parseBridge
 * opens the resource named by the instance and clones the child of bridges matching each trimmed
 * bitmap name. It reshapes the clone's mesh by the product of both matrices and moves the clone by
 * the total offset.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Globalization;

public class allTopBridgesParse : MonoBehaviour
{
	/// <summary>
	/// Parent object whose direct children serve as templates for the trimmed bitmap names.
	/// </summary>
	public GameObject bridges;
	public float scale = 106.0f;

	
	/// <summary>
	/// Nothing shown calls Init. Matrix fields are parsed one by one here, from the identity and 0
	/// at each instance, so a missing component takes its default.
	/// </summary>
	private void Init()
	{		
		StringReader sr = null;
		
		TextAsset t = (TextAsset)Resources.Load("bridgetops", typeof(TextAsset));
		sr = new StringReader(t.text);
		
		ESDebug.Log("Loading bridgetops");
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
				// ReadToFollowing searches forward through the whole document from this start tag,
				// so the next Matrix, and then the next Point, are read.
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
				
				if (StrX != null)
				{
					m._a = float.Parse(StrX, CultureInfo.InvariantCulture);
				}
				
				if (StrY != null)
				{
					m._b = float.Parse(StrY, CultureInfo.InvariantCulture);
				}
				
				if (StrZ != null)
				{
					m._c = float.Parse(StrZ, CultureInfo.InvariantCulture);
				}
				
				if (Str != null)
				{
					m._d = float.Parse(Str, CultureInfo.InvariantCulture);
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
				
							
				// tx and x are summed before the call, as are ty and y: tx 40 with x 10 passes 50.
				parseBridge(libraryItemName, m, tx + x , ty + y);
		
			}		
		}
	}
	
	/// <summary>
	/// Loads the resource named by the instance, and logs and returns if it is absent. Each
	/// DOMBitmapInstance in it becomes one clone, shaped by m and offset by _tx/_ty.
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
				// Resets to the identity and zero for each bitmap so nothing from the previous one
				// carries over.
				_m = new Matrix3x3();
				tx = 0; ty = 0;
				x = 0; y = 0;
				libraryItemName = reader.GetAttribute("libraryItemName", string.Empty);			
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
				
				// Read when "a" is present; a missing b or c is taken as zero and a missing d as one,
				// as in the identity.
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
				
				Vector3 pos;
				pos.x = 0;
				pos.y = 0;
				pos.z = 0;
				
				
				// Drops 8 leading and 4 trailing characters. Names shorter than 12 characters make
				// String.Remove throw.
				libraryItemName = libraryItemName.Remove(0,8);
				ESDebug.Log(libraryItemName);
				libraryItemName = libraryItemName.Remove(libraryItemName.Length - 4,4);
				ESDebug.Log(libraryItemName);
				
				
				// A missing template is logged and the bitmap is skipped with continue.
				Transform findPrefab = bridges.transform.Find(libraryItemName);
				if(findPrefab == null)
				{
					ESDebug.Log(" Bridges FUCK !!!!!  " + libraryItemName);
					continue;
				}
				
				Transform clone = (Transform)Instantiate(findPrefab, pos, findPrefab.rotation);
				
				clone.parent = this.transform;
				
				// Cancels the clone's position and moves it to -0.01 times the three summed
				// offsets plus 9.5 on x and 4.1 on z. An offset sum of 300 with the clone at x 0
				// gives pos.x 6.5.
				pos.x = 0 -clone.transform.position.x - 0.01f * (_tx + tx + x ) + 9.5f;
				pos.y = 0 -clone.transform.position.y + 0.4f;
				pos.z = 0 -clone.transform.position.z - 0.01f * (_ty + ty + y ) + 4.1f;
				
				// MeshFilter.mesh gives the clone its own mesh copy, so the template's mesh keeps
				// its shape.
				Mesh mesh = clone.GetComponent<MeshFilter>().mesh;							
				Vector3[] vertices = mesh.vertices;	
				Matrix3x3 myM = new Matrix3x3();
				// Matrix3x3.mul combines the instance matrix m with the bitmap's _m into myM.
				myM.mul(m, _m);
				ESDebug.Log("__m = " + myM );
				// Each vertex's x and y go through the 2x2 part; z is unchanged. The old x is held
				// in vx because x is overwritten first.
				for(int i = 0; i < vertices.Length; i++) 
				{								
					float vx = vertices[i].x;
					vertices[i].x = vx * myM._a + vertices[i].y * myM._c;
					vertices[i].y = vx * myM._b + vertices[i].y * myM._d;
				}		
				mesh.vertices = vertices;				
				
				// pos.z is passed as the second argument and pos.y as the third.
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
