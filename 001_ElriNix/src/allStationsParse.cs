/*
 * Assigns names and map areas to station objects that are already children of this object. DoParse
 * runs from Start and reads every symbol instance in allStations: its names, 3D center, map area,
 * Matrix translation and Point. It passes these to parseStationAndSetParam. That method reads
 * frame 0 of the station's own file, computes a position, and hands the parameters to the nearest
 * child's Station component.
 */
using UnityEngine;
using System.IO;
using System.Globalization;
using System.Xml;


public class allStationsParse : MonoBehaviour
{
	void Start ()
	{
        // Runs in Start, so the station children must already exist under this object.
        DoParse();

        ESDebug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! allStationsParse.Start", gameObject);
		
	}
	
	public void DoParse()
	{
        StringReader sr = null;
        TextAsset t = (TextAsset)Resources.Load("allStations", typeof(TextAsset));
        sr = new StringReader(t.text);

        ESDebug.Log("Loading allStations");
        XmlReader reader = XmlReader.Create(sr);

        float tx = 0, ty = 0;
        float cx = 0, cy = 0;
        float x = 0, y = 0;
        string name = string.Empty;
        string libraryItemName = string.Empty;
        int i = 0;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
                if (reader.Name == "DOMSymbolInstance")
                {
                    libraryItemName = reader.GetAttribute("libraryItemName", string.Empty);
                    name = reader.GetAttribute("name", string.Empty);


                    string _cx = reader.GetAttribute("centerPoint3DX", string.Empty);
                    string _cy = reader.GetAttribute("centerPoint3DY", string.Empty);

                    // No defaults here: float.Parse throws ArgumentNullException if any of these
                    // attributes is missing.
                    cx = float.Parse(_cx, CultureInfo.InvariantCulture);
                    cy = float.Parse(_cy, CultureInfo.InvariantCulture);

                    string mapArea = reader.GetAttribute("mapArea", string.Empty);

                    reader.ReadToFollowing("Matrix");
                    string _tx = reader.GetAttribute("tx", string.Empty);
                    string _ty = reader.GetAttribute("ty", string.Empty);

                    tx = float.Parse(_tx, CultureInfo.InvariantCulture);
                    ty = float.Parse(_ty, CultureInfo.InvariantCulture);

                    reader.ReadToFollowing("Point");

                    x = float.Parse(reader.GetAttribute("x", string.Empty), CultureInfo.InvariantCulture);
                    y = float.Parse(reader.GetAttribute("y", string.Empty), CultureInfo.InvariantCulture);

                    // Called once per instance, before the loop looks for the next
                    // DOMSymbolInstance.
                    parseStationAndSetParam(libraryItemName, name, mapArea, tx, ty, cx, cy, x, y);
                    i++;
                }
        }
	}
	
	
	
	
	
	/// <summary>
	/// Loads "stations/" plus the library name, and logs and returns if it is absent. Every
	/// DOMFrame whose index is "0" adds an offset to the passed values and sets the parameters on
	/// the chosen child.
	/// </summary>
	private void parseStationAndSetParam(string _libraryItemName, string _nameObj, string mapArea, float _tx, float _ty, float _cx, float _cy, float _px, float _py)
	{	
		string sp = "stations/" + _libraryItemName;
		TextAsset t_sp = (TextAsset)Resources.Load( sp , typeof(TextAsset));
		if(t_sp == null) 
		{
			ESDebug.Log("FUCK Loading "+sp);
			return;
		}
		StringReader srGroup_sp = new StringReader(t_sp.text);
		XmlReader reader_sp = XmlReader.Create(srGroup_sp);

		float tx = 0, ty=0;
		float x=0, y=0;
		
		while (reader_sp.Read())
		{
			if(reader_sp.NodeType == XmlNodeType.Element)
				if(reader_sp.Name == "DOMFrame")
				{
					string _index = reader_sp.GetAttribute("index", string.Empty);

					// Matches the index attribute as the exact string "0"; all other frames are
					// skipped.
					if(_index == "0") {

						// Takes the first symbol after the frame tag and the first Matrix and
						// Point after that symbol.
						reader_sp.ReadToFollowing("DOMSymbolInstance");		
						reader_sp.ReadToFollowing("Matrix");		
			
						string _x = reader_sp.GetAttribute("tx", string.Empty);
			
						if ( _x != null)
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
		
						reader_sp.ReadToFollowing("Point");
				
						string x_s = reader_sp.GetAttribute("x", string.Empty);			
						if (x_s != null)
						{
							x = float.Parse(x_s, CultureInfo.InvariantCulture);
						}
						else
						{
							x = 0;
						}
				
						string y_s = reader_sp.GetAttribute("y", string.Empty);
						if (y_s != null)
						{
							y = float.Parse(y_s, CultureInfo.InvariantCulture);
						}
						else
						{
							y = 0;
						}

				
						Vector3	pos;
						// The frame's tx is subtracted, not added. With _cx 100, _px 50, x 20 and
						// tx 70, the sum is 100 and pos.x is -1 + 4.1 = 3.1; pos.z uses 6.8 as its
						// shift.
						pos.x = -1f*(_cx + _px + x - tx) * 0.01F + 16.3f - 12.2f;
						pos.y = 0.5f;
						pos.z = -1f*(_cy + _py + y - ty) * 0.01F + 9.4f - 2.6f;
						
						// Only children whose _d is under 10000 can be chosen. Because the test is
						// strict, the earlier child wins a tie.
						float tmpDist = 10000f;
						GameObject tmpStation = null;
						
						foreach(Transform station in transform) 
						{
							float dx = station.position.x - pos.x;
							float dy = station.position.y - pos.y;
							float dz = station.position.z + pos.z;
							
							float _d = Mathf.Sqrt(dx*dx+dy*dy+dz*dz);
							
							if( _d < tmpDist)
							{
								tmpDist = _d;
								tmpStation = station.gameObject;
							}
						}
						
						// Reached when there are no children or all of them measure 10000 or more.
						if(tmpStation == null) {
							ESDebug.Log("tmpStation == null");
							return;
						}
						
						Station stationObj = tmpStation.GetComponent<Station>();
						// Convert.ToInt32 returns 0 for a null mapArea and throws FormatException
						// for non-numeric text.
						stationObj.setParam(_nameObj,_libraryItemName,System.Convert.ToInt32(mapArea));
					}
				}
		}	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
