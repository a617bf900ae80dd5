/*
 * Holds one rail piece's placement, direction code and active railways, and maps a travel
 * direction on that piece to one of 24 orientation steps whose cosine and sine come from a lazily
 * built shared table.
 */
using UnityEngine;

class Rail { 	
	public Color color = Color.white;
	public Transform railPart;
	public int lvlRailPart;

	public Vector3 pos;
	public int dir;
    
	public bool visible;	
	
	public RailWay activeCommonRailWay;
	public RailWay activeCrossingRailWay;

	// rail directrix loop with 24 frames;
	// frame 0 is the same as frame 24 so total is 24 frames to work with;
	public int GetTrainOrientation(Vector2 look)
	{ 
		// Each dir code maps to one of two opposite steps, 12 apart, chosen by the sign of look;
		// steps are 15 degrees, so 6 is 90 and 18 is 270.
		switch(dir) { 
    		case 0: 
    			if(look.x > 0.05f) return 0;
    			else return 12;
    		case 1: 
    			if(look.y > 0.05f) return 18;
    			else return 6;
    		case 2: 
    			if(look.x > 0.05f) return 21;
    			else return 9;
    		case 3: 
    			if(look.x > 0.05f) return 3;
    			else return 15;
    		case 4: 
    			if(look.x > 0.05f) return 2;
    			else return 14; 
    		case 5: 
    			if(look.x > 0.05f) return 22;
    			else return 10;
    		case 6: 
    			if(look.x > 0.05f) return 2;
    			else return 14;
    		case 7: 
    			if(look.x > 0.05f) return 22;
    			else return 10; 
    		case 8: 
    			if(look.x > 0.05f || look.y < 0) return 3;
    			else return 15;
    		case 9: 
    			if(look.x < 0 || look.y < 0) return 9;
    			else return 21;
    		case 10: 
    			if(look.x > 0.05f || look.y > 0.05f) return 21;
    			else return 9; 
    		case 11: 
    			if(look.x > 0.05f || look.y < 0) return 3;
    			else return 15;
    		// Unknown dir codes are logged and fall through to step 0.
    		default:
    			ESDebug.Log("FUUUUUUCK!!!!!!!! " + dir);
    			break;
    	}  
      return 0;
	}	

 	private static float[] orientationCos;
  	private static float[] orientationSin;
  	
 	/// <summary>
 	/// Entry i holds the cosine or sine of i * 15 degrees, so index 6 gives a cosine near 0 and a
 	/// sine of 1.
 	/// </summary>
 	private static void InitTrigTable(){ 
 		orientationCos = new float[24];
 		orientationSin = new float[24];
 		for(int i = 0; i < 24; ++i) {
 			orientationCos[i] = Mathf.Cos(i * Mathf.PI / 12f);
 			orientationSin[i] = Mathf.Sin(i * Mathf.PI / 12f);
 		}
 	}
	   
 	/// <summary>
 	/// Builds both tables on first use; index must be 0 to 23.
 	/// </summary>
 	public static float OrientationCos(int index)
 	{
 		if(orientationCos == null) {
 			InitTrigTable();
 		} 
 		return orientationCos[index];
 	}
 	
 	public static float OrientationSin(int index)
 	{
 		if(orientationSin == null) { 
 			InitTrigTable();
 		} 
 		return orientationSin[index];
 	}
}
