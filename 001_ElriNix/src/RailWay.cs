/*
 * Manages one railway segment between two stations in a Unity scene. Child tile objects become an
 * ordered list of Rail records, and those records are drawn as one combined mesh with one quad per
 * rail, where the UV tile and vertex colour encode each rail's level and transparency. Static
 * properties shared by all instances track which railway is selected for building, which owns the
 * two shared build buttons, and which is highlighted as the drop target for a dragged train. Awake
 * registers the object with Initializer, and Update does nothing until Initialize has run. After
 * that, Update polls the menu through handleMouse and then handles train dragging, while
 * SetPartBuilt and build turn per-rail levels into the railway level and register the railway with
 * both stations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RailWay : MonoBehaviour, IInitializable {
	
	/// <summary>
	/// Vertex alpha values; inactiveAlpha marks unbuilt rails and is also reused in UpdateRailsMesh
	/// as the 0.25 row step of the UV atlas.
	/// </summary>
	public const float activeAlpha = 0.5f;
	public const float inactiveAlpha = 0.25f;
	
	private const float maxHitTestDist = 50f;
	/// <summary>
	/// Tile heights used by setVertexColor: the highlight colour lifts a tile to upHeightOfRoad and
	/// white puts it back at defaultHeightOfRoad.
	/// </summary>
	private const float defaultHeightOfRoad = -2.1f;
	private const float upHeightOfRoad = -2f;
	private const float iconZOrder = 0.9f;
	
	/// <summary>
	/// Always returns false, so every testRails branch below is skipped and tiles follow their real
	/// build state.
	/// </summary>
	private static bool testRails { get { return false; } }
	
	private static int testLevel = 1;
	
	/// <summary>
	/// These selections are static, so every RailWay instance shares one drop target, one build
	/// target and the last non-null build target.
	/// </summary>
	private static RailWay selectedForDrop = null;
	private static RailWay _selectedForBuild = null;
	public static RailWay lastSelectedForBuild = null;
	
	public Texture FallenTreeTexture;
	public Vector3 BanditOffset;
	public Shader oldShader = new Shader();
	
	private Vector3 obstaclePosition = Vector3.zero;
	
	private bool wasVisible = false;
	
	public bool toot = false;
	
	public bool withObstacle = false; 
	public GameObject obstacle = null;
	
	/// <summary>
	/// setVertexColor compares against these exact colours to choose a shader, so a colour that
	/// differs even slightly only recolours and leaves the shader unchanged.
	/// </summary>
	private static readonly Color HighlightColor = new Color(1f, 1f, 0f);
	private static readonly Color HighlightForDropColor = new Color(0f, 0.5f, 0f);
	/// <summary>
	/// Upper bound for setMaterial levels and the number of railsOrder entries that getRailPosForId
	/// scans.
	/// </summary>
	public static int maxRailsLevel = 8;
	
	/// <summary>
	/// Reports the synchronous initialization path; InitializeAsync yields once and does no work.
	/// </summary>
	public bool IsAsync() {
		return false;
	}
	
	private Renderer _myRenderer;
	/// <summary>
	/// Caches the renderer on first access. It is null when the object has no renderer, and
	/// Initialize uses that to decide whether to build rails from child tiles.
	/// </summary>
	public Renderer myRenderer {
		get {
			if (_myRenderer == null) {
				_myRenderer = renderer;
			}
			return _myRenderer;
		}
	}
	
	private Animation _animation;
	/// <summary>
	/// Returns only the cached field, which is set in Awake and set again when SetStateIconEnabled
	/// adds an Animation component.
	/// </summary>
	private Animation myAnimation {
		get {return _animation;}
	}
	
	/// <summary>
	/// Snapshot of the combined mesh, taken the first time UpdateRailsMesh runs with a visible
	/// rail. UpdateRailsMesh reads four vertices per rail at index 4*i, so the mesh must hold
	/// exactly one quad per rail, in rails order.
	/// </summary>
	private Vector3[] meshVertices = null;
	private Vector2[] meshUV = null;
	private Bounds meshBounds;
	
	/// <summary>
	/// Ordered Rail records along the track; when InitRails builds them, rails[0] is the end
	/// nearest station1.
	/// </summary>
	public ArrayList rails = new ArrayList();

	/// <summary>
	/// Setting a new value clears the highlight of the previous target and applies the green drop
	/// highlight to the new one; assigning the same railway again resets it and then highlights it
	/// again.
	/// </summary>
	public static RailWay SelectedForDrop {
		get {
			return selectedForDrop;
		}
		set {
			if (selectedForDrop != null) {
				selectedForDrop.ResetHighlight();
			}
			selectedForDrop = value;
			if (selectedForDrop != null) {
				selectedForDrop.HighlightForDrop();
			}
		}
	}
	
	/// <summary>
	/// The previous railway hides the shared buttons only when a different railway is assigned. A
	/// non-null value is remembered in lastSelectedForBuild; if no rail type is chosen (railsID
	/// -1), the menu re-clicks the last type, and the buttons appear only while the menu panel is
	/// not animating.
	/// </summary>
	public static RailWay SelectedForBuild {
		get {
			return _selectedForBuild;
		}
		private set {
			if (_selectedForBuild != null && _selectedForBuild != value) {
				_selectedForBuild.hideBuildButtons ();
			}
			if (value != null) {
				lastSelectedForBuild = value;
			}
			_selectedForBuild = value;
			if (_selectedForBuild != null) {
				if (MenuPanel.Instance.railsID == -1) {
					MenuPanel.Instance.clickOnLastRailType ();	
				}
			    if (!MenuPanel.Instance.IsAnimating ()) {
					_selectedForBuild.showBuildButtons ();
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the railsOrder entry at pos minus one, or -1 when shop info is missing. For example,
	/// if railsOrder[2] is "5", position 2 yields 4.
	/// </summary>
	public static int getRailIdForPos(int pos) {
	    if (Core.shopInfo == null) return -1;
		ArrayList rails = (ArrayList)Core.shopInfo["railsOrder"];
		return System.Convert.ToInt32(rails[pos].ToString()) - 1;
	}
	
	/// <summary>
	/// Reverse lookup giving a 1-based position in railsOrder. -1 and 0 pass through unchanged, and
	/// an id not found among the first maxRailsLevel entries gives 1. For example, with railsOrder
	/// ["3","1",...], id 1 returns 2.
	/// </summary>
	public static int getRailPosForId(int id) {
		if (id == -1) return id;
		if (id == 0) return 0;
		ArrayList rails = (ArrayList)Core.shopInfo["railsOrder"];
		for (int i = 0; i < maxRailsLevel; i++) {
			if (id == System.Convert.ToInt32(rails[i].ToString())) {
				return i + 1;
			}
		}
		return 1;
	}
	
	/// <summary>
	/// Last requested visibility, so setRailsMeshVisible can skip repeated calls with the same
	/// value.
	/// </summary>
	private bool isRailsMeshVisible = false;
	
	/// <summary>
	/// Serialized copies of rail positions and directions written by InitRails; Initialize rebuilds
	/// rails from them when the object already has a renderer.
	/// </summary>
	public Vector3[] railsPos;
	public int[] railsDir;
	
	/// <summary>
	/// Resting position of the railway. Highlights and build selection lift the transform a little
	/// above it, resets return to it, and each level gained raises it by 0.01.
	/// </summary>
	private Vector3 initialPos;
	
	/// <summary>
	/// World-space box around all rails (y from -1 to 1) for a quick reject in HitTest; the center
	/// and size are serialized so Initialize can rebuild it.
	/// </summary>
	private Bounds hitTestBounds;
	public Vector3 hitTestCenter;
	public Vector3 hitTestSize;
	
	private static GameObject _stateIconPrefab = null;
	/// <summary>
	/// Found by scene object name once and cached statically; its rotation also orients every
	/// obstacle created here.
	/// </summary>
	private static GameObject stateIconPrefab {
		get {
			if (_stateIconPrefab == null) {
				_stateIconPrefab = GameObject.Find ("noTrain");
			}
			return _stateIconPrefab;
		}
	}
	private GameObject stateIconObj = null;
	/// <summary>
	/// Replacing the icon object clears the cached transform and material so they are looked up
	/// again for the new object.
	/// </summary>
	public GameObject stateIcon {
		get {
			return stateIconObj;
		} set {
			stateIconObj = value; _stateIconMaterial = null; _stateIconTransform = null;
		}
	}
	
	private Transform _stateIconTransform = null;
	private Transform stateIconTransform {
		get {
			if (_stateIconTransform == null && stateIcon != null) {
				_stateIconTransform = stateIcon.transform;
			}
			return _stateIconTransform;
		}
	}
	
	private Material _stateIconMaterial = null;
	private Material stateIconMaterial {
		get {
			if (_stateIconMaterial == null && stateIcon != null) {
				_stateIconMaterial = stateIcon.renderer.material;
			}
			return _stateIconMaterial;
		}
	}
	
	/// <summary>
	/// Set once the railway has a level above 0; it gates train-drop handling in Update and the
	/// no-train icon.
	/// </summary>
	public bool railWayComplete = false;
	
	public GameObject trainObj;
	public Train train;
	public GameObject intersectRailWayObj;
	public RailWay intersectRailWay;
	public GameObject crossingRailWayObj;
	public RailWay crossingRailWay;
	
	private GameObject _railPartBuildButton = null;
	public static GameObject railPartButton1 = null;
	public static GameObject railPartButton2 = null;
	public static BuildButtonToRailWayConnector buttonScript1 = null;
	public static BuildButtonToRailWayConnector buttonScript2 = null;

	/// <summary>
	/// When a bridge is drawn, this many rails collapse to nothing. They are counted from the
	/// rails[0] end when itLeftIntersect is true, and from the far end otherwise.
	/// </summary>
	public int countCommonPart = 0;
	public int indexCrossingPart = 0;
	public bool itLeftIntersect = false;
	
	
	/// <summary>
	/// Indexes passed to PeronController.setVisiblePart to reveal the platform piece at each end;
	/// the visibility flags make each reveal happen once.
	/// </summary>
	public int leftPeronMeshShift = 0;
	public int rightPeronMeshShift = 0;
	
	
	public bool leftPeronVisibility = false;
	public bool rightPeronVisibility = false;
	
	public Vector3 leftPeronPos;
	public Vector3 rightPeronPos;
	
	public Station station1 = null;
	public Station station2 = null;

	/// <summary>
	/// True while the Highlight or HighlightForDrop tint is applied. UpdateRailsMesh reads it on
	/// both railways of a crossing to decide which one draws the bridge.
	/// </summary>
	public bool isRailWayPainted = false;

	/// <summary>
	/// True while UpdateBuildSelection has this railway in build mode; it also feeds the bridge
	/// decision.
	/// </summary>
	public bool isRailWayBuilt = false;
	
	/// <summary>
	/// Last bridge decision. A change forces the intersecting railway to rebuild its mesh so both
	/// sides stay in step.
	/// </summary>
	private bool wasBuiltLater = false;
	
	/// <summary>
	/// Whether the drag pointer was over this railway in the previous Update; changes in this value
	/// drive drop-selection changes.
	/// </summary>
	private bool isDragedTrainOnOver = false;
	
	public GameObject[] bridges;
	
	/// <summary>
	/// After SetPartBuilt or build, this is the 1-based shop position of the lowest rail, and 0
	/// while any rail is unbuilt.
	/// </summary>
	public int level {
		get {
			return internalLvl;
		} set {
			internalLvl = value;
		}
	}
	public int internalLvl = 0;
	
	/// <summary>
	/// Shared icon textures, loaded once by the first Awake.
	/// </summary>
	private static Texture noTrain;
	private static Texture buildRailWay;
	
	/// <summary>
	/// Offset added to the icon while its animation plays: x/100 and y/200 in world units.
	/// </summary>
	public Vector2 stateIconCoord;
	
	public int TrainId = 0;

	private bool isInited = false;
	private double initializationTime = 0;
	
	/// <summary>
	/// Re-entrancy guard. UpdateRailsMesh can call the intersecting railway's UpdateRailsMesh,
	/// which can call back here; the guard stops that loop.
	/// </summary>
	private bool isUpdatingRailsMesh = false;
	
	/// <summary>
	/// Shared across instances while the Rails menu is open. On opening, each eligible railway
	/// compares its icon's squared distance from the screen centre with minSqrDist, and the closest
	/// becomes SelectedForBuild unless a railway was chosen explicitly. Both reset when the menu
	/// closes.
	/// </summary>
	static bool isRailWayChosen = false;
	public static float minSqrDist = 10000000f;
	/// <summary>
	/// Taps select this railway only while this is true. Showing the build icon or refreshStateIcon
	/// sets it, and leaving the Rails menu clears it.
	/// </summary>
	private bool buildingEnabled = true;
	/// <summary>
	/// Rail type id seen at the last refresh; handleMouse re-evaluates icon and buttons only when
	/// the menu has just opened, this is -1, or the type has changed.
	/// </summary>
	private int prevMenuPanelRailsId = -1;
	/// <summary>
	/// Pointer positions used to tell a tap from a drag in handleMouse.
	/// </summary>
	private Vector2 _mouseUpPos = new Vector2 (0, 0);
    private Vector2 _mouseDownPos = new Vector2 (0, 0);
	/// <summary>
	/// Menu state from the previous frame, used to detect entering and leaving the Rails menu.
	/// </summary>
	private menuStates prevStateMenuPanel = menuStates.Closed;

    /// <summary>
    /// Index into rails where a fallen tree is placed; it must be below rails.Count.
    /// </summary>
    public int idFallenTreeRail = 5;
    /// <summary>
    /// Index into rails for the centre point; -1 means the middle rail is used.
    /// </summary>
    public int idCenterOfRailRoad = -1;

	private bool isInOpenedMap () {
		return station1.isOnOpenedArea () && station2.isOnOpenedArea ();
	}

	public bool getInited (){
		return this.isInited;
	}

	/// <summary>
	/// Reads the shop "rails" entry for _level - 1 and turns its "power" percentage into a
	/// multiplier. For example, power "25" gives 1.25. _level must be at least 1.
	/// </summary>
	public static float getBoostCoef(int _level) {
		ArrayList hour = (ArrayList)Core.getShopInfo ()["rails"];
		Hashtable hash = (Hashtable)hour [_level - 1];
		return 1 + int.Parse ((string)hash ["power"])/100f;
	}

	/// <summary>
	/// Hides the child tiles, registers with Initializer, loads the shared icon textures once, and
	/// stores the current shader so highlights can restore it later.
	/// </summary>
	private void Awake() {
		_animation = animation;
		initialPos = transform.position;
		Transform tile;
		foreach (Transform child in transform) {
			tile = child;
			tile.gameObject.renderer.enabled = testRails;
		}
		
		Initializer.setObjectToInit (this, 100);

		if (noTrain == null) {
			noTrain = Core.loadTexture("GUI/buttons/noTrain");
		}
		if (buildRailWay == null) {
			buildRailWay = Core.loadTexture("GUI/buttons/buildRailWay");
		}
	    if (myRenderer != null) {
		    oldShader = myRenderer.material.shader;		
	    }
	}

	/// <summary>
	/// Runs only once. Without a renderer, rails come from the child tiles through InitRails. With
	/// a renderer, rails are rebuilt from the serialized arrays at level 0 with no tile objects.
	/// Each rail then gets inactive alpha and the material for the current level.
	/// </summary>
	public void Initialize () {
		if (isInited) {
			return;
		} 
		isInited = true;
		
		_railPartBuildButton = (GameObject)Resources.Load ("railPartBuildButton");
		
		if (myRenderer == null) {
			InitRails ();
		} else {
			for (int i = 0; i < railsPos.Length; i++) {
				Rail rail = new Rail ();
				rail.lvlRailPart = 0;
				rail.pos = railsPos[i];
				rail.dir = railsDir[i];
				rails.Add(rail);
			}
			
			hitTestBounds = new Bounds(hitTestCenter, hitTestSize);
		}
		
		for (int i=0;i<rails.Count;i++){
			setVertexTransparency(i, inactiveAlpha);
			setMaterial(i, level);
		}
		
		// The build buttons are static, so the first railway to initialize creates both and parks
		// them at x 1000 until showBuildButtons enables them.
		if (railPartButton1 == null) {
			railPartButton1 = (GameObject)Instantiate(_railPartBuildButton, new Vector3(1000, 0, 0), _railPartBuildButton.transform.rotation);
			buttonScript1 = railPartButton1.GetComponent<BuildButtonToRailWayConnector>();
		}
		if (railPartButton2 == null) {
			railPartButton2 = (GameObject)Instantiate(_railPartBuildButton, new Vector3(1000, 0, 0), _railPartBuildButton.transform.rotation);
			buttonScript2 = railPartButton2.GetComponent<BuildButtonToRailWayConnector>();
		}
		// Links are resolved here only if they are not already set, because InitRails may have
		// filled them.
		if (intersectRailWayObj != null && intersectRailWay == null) {
			intersectRailWay = (RailWay)intersectRailWayObj.GetComponent("RailWay");
		}
		if (crossingRailWayObj != null && crossingRailWay == null) {
			crossingRailWay = (RailWay)crossingRailWayObj.GetComponent("RailWay");
		}
		
		initializationTime = Core.getTime ();
	}
	
	public IEnumerator InitializeAsync () {
		yield return false;
	}

	/// <summary>
	/// Turns each child tile into a Rail, orders the rails into a chain, stores the serialized
	/// arrays and hit box, and resolves the two stations from the object name.
	/// </summary>
	public void InitRails () {
		Rail tmpRail;
		ArrayList tmpR = new ArrayList ();
		Transform tile;
		foreach (Transform child in transform) {
			tmpRail = new Rail ();
			tile = child;
			tmpRail.pos.x = tile.position.x;
			tmpRail.pos.y = tile.position.y;
			tmpRail.pos.z = tile.position.z;
			tmpRail.lvlRailPart = 0;
			tmpRail.railPart = tile;
			// Everything after the first six characters of the tile's material name must parse as
			// an integer, which becomes the rail direction. A shorter name makes Remove throw.
			string str = tmpRail.railPart.renderer.sharedMaterial.name.Remove(0, 6);
			tmpRail.dir = int.Parse(str);
			tmpR.Add (tmpRail);
		}
		
		// The starting tile is the one with the largest total XZ distance to all others, which is
		// an end of the chain. For three tiles at x 0, 1 and 2 the totals are 3, 2 and 3; the
		// strict comparison keeps the first, index 0.
		if (tmpR.Count > 0) {
			int index1 = 0;
			float maxSumRailDist = 0f;
			float railDist, sumRailDist;
			for (int i=0;i<tmpR.Count;i++){
				sumRailDist = 0f;
				for (int j=0;j<tmpR.Count;j++){
					if (i!=j){
						railDist = ((Rail)tmpR[i]).pos.x - ((Rail)tmpR[j]).pos.x;
						float railDist2 = ((Rail)tmpR[i]).pos.z - ((Rail)tmpR[j]).pos.z;
						sumRailDist += Mathf.Sqrt(railDist*railDist + railDist2*railDist2);
					}
				}
				if (maxSumRailDist < sumRailDist){
					maxSumRailDist = sumRailDist;
					index1 = i;
				}
			}
			rails.Add(tmpR[index1]);
			tmpR.RemoveAt(index1);
			
			// rails grows by one each pass, so rails[i] is always the newest tile and the nearest
			// remaining tile is appended next. If every remaining tile is 10000 or more away,
			// tmpR[0] is appended anyway.
			for (int i=0; i<rails.Count;i++){
				float minDist = 10000f;
				int rrrr = 0;
				for (int j=0;j<tmpR.Count;j++){
					railDist = ((Rail)rails[i]).pos.x - ((Rail)tmpR[j]).pos.x;
					float railDist2 = ((Rail)rails[i]).pos.z - ((Rail)tmpR[j]).pos.z;
					float dist = Mathf.Sqrt(railDist*railDist + railDist2*railDist2);
					if (dist < minDist){
						minDist = dist;
						rrrr = j;
					}
				}
				if (tmpR.Count > 0) {
					int rrrr_ = rrrr;
					rails.Add(tmpR[rrrr_]);
					tmpR.RemoveAt(rrrr_);
				}
			}
			railsPos = new Vector3[rails.Count];
			railsDir = new int[rails.Count];
			for (int i=0;i<rails.Count;i++){
				railsPos[i] = ((Rail)rails[i]).pos;
				railsDir[i] = ((Rail)rails[i]).dir;
			}
			// Each tile adds a 2x2 XZ square around its position. The box starts as a zero-size
			// box at the origin, so the origin is always inside it.
			hitTestBounds = new Bounds();
			for (int i=0;i<rails.Count;i++){
				hitTestBounds.Encapsulate(new Vector3(((Rail)rails[i]).pos.x - 1, -1, ((Rail)rails[i]).pos.z - 1));
				hitTestBounds.Encapsulate(new Vector3(((Rail)rails[i]).pos.x + 1, 1, ((Rail)rails[i]).pos.z + 1));
			}
			
			hitTestCenter = hitTestBounds.center;
			hitTestSize = hitTestBounds.size;
			
			// The second and third '-'-separated parts of the object name are station server ids.
			// A missing station leaves st1 or st2 null and the distance comparison below throws.
			// The station nearer rails[0] becomes station1.
			GameObject obj = GameObject.Find("AllStations");
			GameObject st1 = null, st2 = null;
			ESDebug.Log("Initializing " + name);
			int id1 = System.Convert.ToInt32(name.Split('-')[1]);
			int id2 = System.Convert.ToInt32(name.Split('-')[2]);
			foreach (Transform item in obj.transform) {
				if (item.GetComponent<Station>().idOnServer == id1) st1 = item.gameObject;
				if (item.GetComponent<Station>().idOnServer == id2) st2 = item.gameObject;
			}
			if (Vector2.Distance(new Vector2(st1.transform.position.x, st1.transform.position.z), new Vector2(((Rail)rails[0]).pos.x, ((Rail)rails[0]).pos.z)) < 
				Vector2.Distance(new Vector2(st2.transform.position.x, st2.transform.position.z), new Vector2(((Rail)rails[0]).pos.x, ((Rail)rails[0]).pos.z))) {
				station1 = st1.GetComponent<Station>();
				station2 = st2.GetComponent<Station>();
			} else {
				station1 = st2.GetComponent<Station>();
				station2 = st1.GetComponent<Station>();
			}
			// The ids are sorted to build the expected name, and a differing actual name is logged
			// together with the expected one.
			if (id1 > id2) {
				int id3 = id1;
				id1 = id2;
				id2 = id3;
			}
			string newName = "railviews/railview-" + id1 + "-" + id2;
			if (newName != name) {
				ESDebug.Log("1234567890-=-098765432123456789098765432134567890987654323456789098765432345678io90p98765432");
				ESDebug.Log("real name = " + name + " newName = " + newName);
			}
			if (station1 == null || station2 == null)
				ESDebug.Log("1234567890-=-098765432123456789098765432134567890987654323456789098765432345678io90p98765432 name = " + name);
		}
		
		// Every bridge is told about this railway.
		for (int id = 0; id < bridges.Length; id++) {
			bridges[id].GetComponent<Bridge>().addRailWay(this);
		}
		
		if (intersectRailWayObj != null) {
			intersectRailWay = (RailWay)intersectRailWayObj.GetComponent("RailWay");
		}
		if (crossingRailWayObj != null) {
			crossingRailWay = (RailWay)crossingRailWayObj.GetComponent("RailWay");
		}
	}
	
	/// <summary>
	/// Showing reveals every tile. Hiding hides only unbuilt tiles, so built rails stay visible. rr
	/// stays true only if a level-0 railway has no built rails; in that case, once the railway has
	/// been shown before, only the renderer is toggled instead of rebuilding the mesh.
	/// </summary>
	public void setRailsMeshVisible (bool visible) {
		if (this.isRailsMeshVisible == visible && !testRails) {
			return;
		}
		bool rr = true;
		for (int i=0;i<rails.Count;i++){
		    if (((Rail)rails[i]).railPart != null) {
    			if (visible || testRails) {
					((Rail)rails[i]).railPart.gameObject.renderer.enabled = true;
    			} else if (((Rail)rails[i]).lvlRailPart == 0) {
					((Rail)rails[i]).railPart.gameObject.renderer.enabled = false;	
				}
		    }	
			if (visible || testRails) {
				((Rail)rails[i]).visible = true;
			} else if (((Rail)rails[i]).lvlRailPart == 0) {	
				((Rail)rails[i]).visible = visible || testRails;	
			}
			if (level == 0 && ((Rail)rails[i]).lvlRailPart != 0) {
				rr = false;
			}
		}
		this.isRailsMeshVisible = visible;
		if (level != 0 || !rr || !wasVisible){
			UpdateRailsMesh ();
		} else {
			renderer.enabled = visible;
		}
		if (visible) {
			wasVisible = visible;
		}
	}
	/// <summary>
	/// Must run while every rail still has its tile object. It adds the mesh components, decides
	/// itLeftIntersect from whether station1 is shared with the intersecting railway, merges all
	/// tiles into one mesh in this object's local space, then destroys the tiles, after which the
	/// null checks on railPart skip them.
	/// </summary>
	public void CreateRailsMesh () {
		if (this.gameObject.GetComponent<MeshFilter> () == null) {
			this.gameObject.AddComponent<MeshFilter> ();
		}
		if (this.gameObject.GetComponent<MeshRenderer> () == null) {
			this.gameObject.AddComponent<MeshRenderer> ();
		}
		MeshFilter mf = this.gameObject.GetComponent<MeshFilter>();

		if (intersectRailWay != null) {
			if (station1.idOnServer == intersectRailWay.station1.idOnServer || 
			    station1.idOnServer == intersectRailWay.station2.idOnServer) {
				this.itLeftIntersect = true;
			} else {
				this.itLeftIntersect = false;
			}
		}		
		
		Material mat = (Material)Resources.Load("RailPartMaterial/rails");
		
		ArrayList combineList = new ArrayList ();
		for (int i = 0; i < rails.Count; i ++) {
			Mesh partMesh = ((Rail)rails[i]).railPart.gameObject.GetComponent<MeshFilter>().sharedMesh;
			Renderer partRender = ((Rail)rails[i]).railPart.renderer;
			Vector2 offset = partRender.sharedMaterial.GetTextureOffset ("_MainTex");
			Vector2 scale = partRender.sharedMaterial.GetTextureScale ("_MainTex");
			Vector2[] partUV = partMesh.uv;
			for (int x = 0; x < partUV.Length; x ++) {
				// Bakes the tile material's tiling into the UVs as uv*scale + offset, so all tiles
				// can share one material. For example, scale (0.5,1), offset (0.5,0) and uv (1,1)
				// give (1,1).
				partUV[x].Scale(scale);
				partUV[x] += offset;
			}
			
			Mesh rm = new Mesh();
			rm.vertices = partMesh.vertices;
			rm.uv = partUV;
			rm.normals = partMesh.normals;
			rm.colors = partMesh.colors;
			rm.triangles = partMesh.triangles;
			rm.bounds = partMesh.bounds;
			
			CombineInstance cmbi = new CombineInstance();
			cmbi.mesh = rm;
			// Maps tile-local coordinates to world space and then into this railway's local space.
			cmbi.transform = transform.worldToLocalMatrix * ((Rail)rails[i]).railPart.transform.localToWorldMatrix;
			cmbi.subMeshIndex = 0;
			combineList.Add (cmbi);
			DestroyImmediate(((Rail)rails[i]).railPart.gameObject);
		}
		
		Mesh bigMesh = new Mesh();
		// Merges everything into one submesh and applies each tile's matrix.
		bigMesh.CombineMeshes((CombineInstance[])combineList.ToArray(typeof(CombineInstance)), true, true);

		mf.mesh = bigMesh;
		myRenderer.sharedMaterial = mat;
	}

	/// <summary>
	/// Rebuilds the combined mesh from the snapshot with one quad per visible rail, packed in order
	/// by sk, and turns the renderer off when no rail is visible. Near a crossing it first decides
	/// whether this side draws the bridge.
	/// </summary>
	public void UpdateRailsMesh () {
		if (myRenderer == null || isUpdatingRailsMesh) {
			return;
		}
		isUpdatingRailsMesh = true;
		int count = 0;
		for (int i = 0; i < rails.Count; i ++) {
			if (((Rail)rails[i]).visible || testRails) {
				count ++;
			}
		}
		
		myRenderer.enabled = (count > 0) || testRails;
		
		if (count > 0) {
		    Vector3[] vertices = new Vector3[count * 4];
		    Vector2[] uv       = new Vector2[count * 4];
		    Vector3[] normals  = new Vector3[count * 4];
		    Color[] colors     = new Color[count * 4];
		    int[] triangles    = new int[count * 6];
		    
			// The first guess comes from the station ids: this railway shares a station with the
			// intersecting one and its other station id is higher. Paint and build state then
			// override that guess: if this side is built or painted, it bridges only while the
			// other side is painted and is the drop target; otherwise a built or painted other
			// side makes this one bridge.
			bool bBridge = false;
		    if (intersectRailWay != null) {
		    	if (station1.idOnServer == intersectRailWay.station1.idOnServer && station2.idOnServer > intersectRailWay.station2.idOnServer) {
		    		bBridge = true;
		    	}
		    	if (station2.idOnServer == intersectRailWay.station2.idOnServer && station1.idOnServer > intersectRailWay.station1.idOnServer) {
		    		bBridge = true;
		    	}
		    	if (station1.idOnServer == intersectRailWay.station2.idOnServer && station2.idOnServer > intersectRailWay.station1.idOnServer) {
		    		bBridge = true;
		    	}
		    	if (station2.idOnServer == intersectRailWay.station1.idOnServer && station1.idOnServer > intersectRailWay.station2.idOnServer) {
		    		bBridge = true;
		    	}
		    	
		    	if (this.isRailWayBuilt || this.isRailWayPainted) {
					if (intersectRailWay.isRailWayPainted && SelectedForDrop == intersectRailWay) {
						bBridge = true;
					} else {
						bBridge = false;
					}
				} else if (intersectRailWay.isRailWayBuilt || intersectRailWay.isRailWayPainted) {
					bBridge = true;
				} 
				
				// Only a change in the decision triggers the other railway's rebuild; the
				// isUpdatingRailsMesh guard stops the return call from recursing.
				if (bBridge != wasBuiltLater) {
					wasBuiltLater = bBridge;
					intersectRailWay.UpdateRailsMesh();	
				}
		    }
		    		    
		    MeshFilter mf = this.gameObject.GetComponent<MeshFilter> ();
		    // Taken once, because later rebuilds overwrite mf.mesh and the snapshot is the only
		    // full copy of every quad.
		    if (meshVertices == null) {
		    	meshVertices = mf.mesh.vertices;
		    	meshUV = mf.mesh.uv;
		    	meshBounds = mf.mesh.bounds;
		    }

		    int sk = 0;
		    for (int i = 0; i < rails.Count; i ++) {
				if (((Rail)rails[i]).visible || testRails) {
					if (this.intersectRailWay != null && bBridge) {
						int geti = i;
						if (!this.itLeftIntersect) {
							geti = (rails.Count - 1) - sk;
						}
						
					    // Setting all four corners to their average gives a zero-area quad, hiding
					    // rails under the crossing. For example, corners (0,0,0), (2,0,0), (0,0,2)
					    // and (2,0,2) all become (1,0,1).
					    if (geti < this.countCommonPart) {
							Vector3 cv = new Vector3 ();
							cv += meshVertices[4 * i];
							cv += meshVertices[4 * i + 1];
							cv += meshVertices[4 * i + 2];
							cv += meshVertices[4 * i + 3];
							cv /= 4;
							vertices[4 * sk] = cv;
							vertices[4 * sk + 1] = cv;
							vertices[4 * sk + 2] = cv;
							vertices[4 * sk + 3] = cv;
						} else {
							vertices[4 * sk] = meshVertices[4 * i];
							vertices[4 * sk + 1] = meshVertices[4 * i + 1];
							vertices[4 * sk + 2] = meshVertices[4 * i + 2];
							vertices[4 * sk + 3] = meshVertices[4 * i + 3];
						}
					} else {
						vertices[4 * sk] = meshVertices[4 * i];
						vertices[4 * sk + 1] = meshVertices[4 * i + 1];
						vertices[4 * sk + 2] = meshVertices[4 * i + 2];
						vertices[4 * sk + 3] = meshVertices[4 * i + 3];
					}
						
				    // Built rails use atlas tile lvl-1 and unbuilt rails use tile 0; alpha tells
				    // them apart.
				    int colorIndex = ((Rail)rails[i]).lvlRailPart;
				    if (colorIndex > 0) {
				    	colorIndex --;
				    }
				    if (testRails) {
				    	colorIndex = testLevel - 1;
				    }					
				    // The atlas has two columns 0.5 wide and four rows 0.25 high: colorIndex/4
				    // picks the column and colorIndex%4 counts rows from the top. For example,
				    // colorIndex 5 shifts u by 0.5 and v by 0.00390625 + 0.25*2 = 0.50390625.
				    Vector2 scale = new Vector2(0.45898438f, 0.24609375f);
				    Vector2 shift = new Vector2(0.5f * (colorIndex / 4), 0.00390625f + inactiveAlpha * (3 - (colorIndex % 4)));
				    uv[4 * sk] = Vector2.Scale(meshUV[4 * i], scale) + shift;
				    uv[4 * sk + 1] = Vector2.Scale(meshUV[4 * i + 1], scale) + shift;
				    uv[4 * sk + 2] = Vector2.Scale(meshUV[4 * i + 2], scale) + shift;
				    uv[4 * sk + 3] = Vector2.Scale(meshUV[4 * i + 3], scale) + shift;
				    normals[4 * sk] = Vector3.up;
				    normals[4 * sk + 1] = Vector3.up;
				    normals[4 * sk + 2] = Vector3.up;
				    normals[4 * sk + 3] = Vector3.up;
				    colors[4 * sk] = ((Rail)rails[i]).color;
				    colors[4 * sk + 1] = ((Rail)rails[i]).color;
				    colors[4 * sk + 2] = ((Rail)rails[i]).color;
				    colors[4 * sk + 3] = ((Rail)rails[i]).color;
				    // Two triangles per quad, (1,0,3) and (3,0,2), over the quad's four vertices.
				    triangles[6 * sk] = 4 * sk + 1;
				    triangles[6 * sk + 1] = 4 * sk;
				    triangles[6 * sk + 2] = 4 * sk + 3;
				    triangles[6 * sk + 3] = 4 * sk + 3;
				    triangles[6 * sk + 4] = 4 * sk;
				    triangles[6 * sk + 5] = 4 * sk + 2;
				    sk++;
				}
		    }
		    
		    // The mesh is cleared before new arrays are assigned so the vertex count can shrink
		    // without old triangles indexing missing vertices; the bounds come from the snapshot.
		    if (mf.mesh == null) {
		    	mf.mesh = new Mesh();
		    } else {
		    	mf.mesh.Clear();
		    }
		    Mesh mesh = mf.mesh;
		    mesh.vertices = vertices;
		    mesh.uv = uv;
		    mesh.normals = normals;
		    mesh.colors = colors;
		    mesh.triangles = triangles;
		    mesh.bounds = meshBounds;
		}
		isUpdatingRailsMesh = false;
	}
	
	/// <summary>
	/// Loads material RailPartMaterial/rail{level}_{dir}. Levels of maxRailsLevel or more, and
	/// rails without a tile object, are ignored.
	/// </summary>
	public void setMaterial (int index, int _level) {
		if (_level >= maxRailsLevel) {
			return;
		}
		if (((Rail)rails[index]).railPart != null){	
			ESDebug.Log("setMaterial(" + index + ", " + _level + ")");
			((Rail)rails[index]).railPart.renderer.sharedMaterial = (Material)Resources.Load ("RailPartMaterial/rail" + _level + "_" + ((Rail)rails[index]).dir);
		}
	}

	/// <summary>
	/// Paints the tile mesh white with alpha a and stores the same colour on the Rail. The combined
	/// mesh picks up that colour only on the next UpdateRailsMesh.
	/// </summary>
	public void setVertexTransparency(int index, float a) {
	    if (testRails) a = 1f;
		if (((Rail)rails[index]).railPart != null) {
		    Mesh mesh = ((Rail)rails[index]).railPart.gameObject.GetComponent<MeshFilter>().mesh;
		    Vector3[] vertices = mesh.vertices;
		    Color[] colors = new Color[vertices.Length];
		    for (int j = 0; j < vertices.Length; j ++) {
		    	colors[j] = new Color(1, 1, 1, a);
		    }
		    mesh.colors = colors;
		}
	    ((Rail)rails[index]).color = new Color(1, 1, 1, a);
	}
	/// <summary>
	/// Recolours the tile and stores the colour for UpdateRailsMesh. An exact match with one of
	/// three colours also switches shaders: yellow highlight uses additive, or alpha-blended for a
	/// tile when level is above 0, and lifts the tile; white restores oldShader and lowers the
	/// tile; green uses additive.
	/// </summary>
	public void setVertexColor(int index, Color cl) {
		if (((Rail)rails[index]).railPart != null) {
		    Mesh mesh = ((Rail)rails[index]).railPart.gameObject.GetComponent<MeshFilter>().mesh;
		    Vector3[] vertices = mesh.vertices;
		    Color[] colors = new Color[vertices.Length];
		    for (int j = 0; j < vertices.Length; j ++) {
		    	colors[j] = cl;
		    }
		    mesh.colors = colors;
		}
		
		
		if (cl == HighlightColor) {
			if (myRenderer != null){
			    myRenderer.material.shader = Shader.Find("Mobile/Particles/Additive");
		    }
			if (((Rail)rails[index]).railPart != null) {
			    if (level > 0) ((Rail)rails[index]).railPart.gameObject.renderer.material.shader = Shader.Find("Mobile/Particles/Alpha Blended");
			    else ((Rail)rails[index]).railPart.gameObject.renderer.material.shader = Shader.Find("Mobile/Particles/Additive");
			    Vector3 newPos = new Vector3(((Rail)rails[index]).railPart.gameObject.transform.position.x,
			    							upHeightOfRoad,
			    							((Rail)rails[index]).railPart.gameObject.transform.position.z);
			    ((Rail)rails[index]).railPart.gameObject.transform.position = newPos;
		    }
		}
		if (cl == Color.white) {
			if (myRenderer != null){
			    myRenderer.material.shader = oldShader;
		    }
			if (((Rail)rails[index]).railPart != null) {
				((Rail)rails[index]).railPart.gameObject.renderer.material.shader = oldShader;	
				Vector3 newPos = new Vector3(((Rail)rails[index]).railPart.gameObject.transform.position.x,
											defaultHeightOfRoad,
											((Rail)rails[index]).railPart.gameObject.transform.position.z);
				((Rail)rails[index]).railPart.gameObject.transform.position = newPos;
		    }
		}
		if (cl == HighlightForDropColor) {
			if (myRenderer != null){
			    myRenderer.material.shader = Shader.Find("Mobile/Particles/Additive");
		    }
			if (((Rail)rails[index]).railPart != null) {
				((Rail)rails[index]).railPart.gameObject.renderer.material.shader = Shader.Find("Mobile/Particles/Additive");	
		    }
	    }
	    ((Rail)rails[index]).color = cl;
	}
	
	/// <summary>
	/// Sets isRailWayBuilt and tints the combined renderer, which must exist. Unbuilt rails get
	/// alpha 0.5 when active and inactiveAlpha otherwise; built rails stay opaque.
	/// </summary>
	public void UpdateBuildSelection(bool active) {
		isRailWayBuilt = active;
		if (active) {
			myRenderer.material.shader = Shader.Find ("Particles/Alpha Blended");
			myRenderer.material.SetColor("_TintColor", new Color(0.75f, 0.75f, 0.75f, 0.5f));
		} else {
			myRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
			myRenderer.material.shader = oldShader;
		}
		
		float a = active ? 0.5f : inactiveAlpha;
		for (int i=0;i<rails.Count;i++){
			if(((Rail)rails[i]).lvlRailPart==0){
				setVertexTransparency (i, a);
			}
			else {
				setVertexTransparency(i, 1);
			}
		}
	}
	
	public Train GetTrain () {
		return train;
	}
	
	public void SetToot (bool t){
		toot = t;
	}
	
	public void SetTrain (int _trainId) {
		SetTrain (_trainId, 0);	
	}
	
	/// <summary>
	/// Replaces any existing train. If TrainFactory returns null, nothing else changes.
	/// </summary>
	public void SetTrain (int _trainId, double _conv_time) {
		if (trainObj != null) {
			DeleteTrain ();
		}
		if (trainObj == null) {
			trainObj = TrainFactory.CreateTrain(_trainId);	
			if (trainObj != null) {
				TrainId = _trainId;
				// The train runs from rail 0 to rail 1, or from the last rail to the one before it
				// when station1 is a city.
				int s = 0, e = 1;
				if (station1.isCity) {
					s = rails.Count-1;
					e = s-1;
				}
				train = trainObj.GetComponent<Train>();
				// Scales the sprite to one frame at 100 pixels per unit, compensating for the
				// railway's scale. For example, a 400-pixel-wide texture with 4 columns and x
				// scale 1 gives 1.
				train.myTransform.transform.localScale = new Vector3(train.myRenderer.material.mainTexture.width / (train.colCount * 100f * transform.localScale.x),
			                                 train.myRenderer.material.mainTexture.height / (train.rowCount * 100f * transform.localScale.y),
			                                 1);
				train.setRailWay(this, _trainId);
				train.stop ();
				train.myRenderer.enabled = true;
				train.animTrain (s, e);
				train.conv_time = _conv_time;
			        // A pending toot is handed to this train once and then cleared.
			        if (toot){
					train.tootSmokeUp = true;
					toot = false;
				}
				SetStateIconEnabled (false);
				
				// A bandit on this railway is told to stay when a train arrives.
				if (withObstacle){
					Obstacle sc = obstacle.GetComponent<Obstacle>();
					if (sc.type == ObstacleType.bandit){
						sc.stayOnThisRailWay();
					}
				}
			} 
		}
	}
	
	/// <summary>
	/// Clears GameInfo's current train if it is this one, removes the wagons, destroys the object
	/// and resets the fields. A complete railway shows the no-train icon again, and a bandit moves
	/// on.
	/// </summary>
	public void DeleteTrain() {
		if (trainObj != null) {
			
			if (trainObj == GameInfo.GetCurrentTrain()) {
				GameInfo.ResetCurrentTrain();
			}
		
			Functions.activator(trainObj, false);
			train.deleteAllWagon ();
		
			Destroy(trainObj);
			
			trainObj = null;
			train = null;
			TrainId = 0;
			if (railWayComplete)
				SetStateIconEnabled (true);
			
			station1.updateIcons();
			station2.updateIcons();
			
        	if (withObstacle){
        		Obstacle sc = obstacle.GetComponent<Obstacle>();
        		if (sc.type == ObstacleType.bandit){
        			sc.changePositionForFuture();
        		}
        	}
		}
	}
	
	/// <summary>
	/// Reveals the platform at each end once: the left one when rails[0] is built or the railway
	/// has a level, the right one for the last rail. rails must not be empty.
	/// </summary>
	private void UpdatePeron() {
		if (((Rail)this.rails[0]).lvlRailPart > 0 || this.level > 0) {
			if (!this.leftPeronVisibility) {
				PeronController.setVisiblePart(this.leftPeronMeshShift, true);
				this.leftPeronVisibility = true;	
			}	
		}
		if (((Rail)this.rails[this.rails.Count - 1]).lvlRailPart > 0 || this.level > 0) {
			if (!this.rightPeronVisibility) {
				this.rightPeronVisibility = true;
				PeronController.setVisiblePart(this.rightPeronMeshShift, true);
			}
		}
	}
	
	/// <summary>
	/// levels holds one numeric string per rail and must be at least as long as rails. Each rail
	/// gets material lvl-1, is opaque when built and faint when not, and built tiles are shown.
	/// </summary>
	public void SetPartBuilt(ArrayList levels, int station1Id, int station2Id) {
	    if (rails.Count == 0) {
	    	return;
	    }
		level = System.Convert.ToInt32 ((string)levels[0]);
		int minLvl = -1;
		for (int i=0;i<rails.Count;i++){
			((Rail)rails[i]).lvlRailPart = int.Parse((string)levels[i]);
			int mat = ((Rail)rails[i]).lvlRailPart;
			if (((Rail)rails[i]).lvlRailPart > 0) mat = ((Rail)rails[i]).lvlRailPart - 1;
			setMaterial(i, mat);
			if (((Rail)rails[i]).lvlRailPart == 0) {			
				setVertexTransparency (i, inactiveAlpha);
			} else {
				setVertexTransparency(i, 1);
			}
			if (((Rail)rails[i]).lvlRailPart > 0){
				if (((Rail)rails[i]).railPart != null) {
				    ((Rail)rails[i]).railPart.gameObject.renderer.enabled = true;
				}
				((Rail)rails[i]).visible = true;
			}
			int s1 = minLvl;
			int s2 = getRailPosForId(((Rail)rails[i]).lvlRailPart);
			if (s1 > s2 || s1 == -1){
				minLvl = s2;
			}
			if (this.level > ((Rail)rails[i]).lvlRailPart) {
				this.level = ((Rail)rails[i]).lvlRailPart;
			}
		}
		
		// level ends as minLvl, the lowest shop position among the rails. For example, levels
		// ["3","3","0"] give 0, because getRailPosForId(0) is 0.
		level = minLvl;
		UpdateRailsMesh();
		// Raises the current initialPos by 0.01 per level, so repeated calls add up.
		initialPos = new Vector3 (initialPos.x, initialPos.y + 0.01f * this.level, initialPos.z);
		transform.position = initialPos;
		// Stations register the railway only once it has a level.
		if (level > 0) {
			railWayComplete = true;
			station1.addRailWay(this);
			station2.addRailWay(this);
		}
		UpdatePeron ();
		SetStateIconEnabled (true);
	}
	
	/// <summary>
	/// Swaps the stations if needed so station1 is the one nearer leftPeronPos in XZ; a tie keeps
	/// the current order.
	/// </summary>
	public void FixStations12() {
		float dist1, dist2, dx, dy;
		dx = leftPeronPos.x - station1.transform.position.x;
		dy = leftPeronPos.z - station1.transform.position.z;
		dist1 = Mathf.Sqrt (dx*dx + dy*dy);
		dx = leftPeronPos.x - station2.transform.position.x;
		dy = leftPeronPos.z - station2.transform.position.z;
		dist2 = Mathf.Sqrt (dx*dx + dy*dy);
		if (dist1 > dist2) {
			Station st = station1;
			station1 = station2;
			station2 = st;
		}
	}

	/// <summary>
	/// Builds the rail's footprint from its texture pixels times tiling at 100 pixels per unit, or
	/// 0.5x0.5 units without a tile; for example, a 64-pixel texture at scale 1 spans 0.64. Returns
	/// the index of the first bridge whose footprint overlaps, or -1.
	/// </summary>
	public int isBridgeIntersect(int i) {
		float scaleW;
		float scaleH;
		float picW;
		float picH;
		if (((Rail)rails[i]).railPart != null) {
			scaleW = ((Rail)rails[i]).railPart.renderer.sharedMaterial.mainTextureScale.x;
			scaleH = ((Rail)rails[i]).railPart.renderer.sharedMaterial.mainTextureScale.y;
			picW = ((Rail)rails[i]).railPart.renderer.sharedMaterial.mainTexture.width;
			picH = ((Rail)rails[i]).railPart.renderer.sharedMaterial.mainTexture.height;
		} else {
			scaleW = 1.0f;
			scaleH = 1.0f;
			picW = 50.0f;
			picH = 50.0f;
		}
		Bounds tmp = new Bounds(new Vector3(((Rail)rails[i]).pos.x, 1, ((Rail)rails[i]).pos.z), new Vector3(picW * scaleW / 100F, 1, picH * scaleH / 100F));
		for (int j = 0; j < bridges.Length; j ++) {
			scaleW = bridges[j].renderer.sharedMaterial.mainTextureScale.x;
			scaleH = bridges[j].renderer.sharedMaterial.mainTextureScale.y;
			picW = bridges[j].renderer.sharedMaterial.mainTexture.width;
			picH = bridges[j].renderer.sharedMaterial.mainTexture.height;
			Bounds bridge = new Bounds(new Vector3(bridges[j].transform.position.x, 1, bridges[j].transform.position.z), new Vector3(picW * scaleW / 100F, 1, picH * scaleH / 100F));
			if (tmp.Intersects(bridge)) {
				return j;	
			}
		}
		return -1;
	}
	
	public Vector3 GetRailsCenter() {
		// For the station pair 5 and 8, in either order, the rail after the middle is used.
		// Otherwise a valid idCenterOfRailRoad is used, and failing that rails[Count/2]; with 7
		// rails that is index 3.
		if ((station1.idOnServer == 5 && station2.idOnServer == 8) || (station1.idOnServer == 8 & station2.idOnServer == 5)){
			return (Vector3)((Rail)rails[rails.Count / 2 + 1]).pos;	
		}
		if (idCenterOfRailRoad > -1 && idCenterOfRailRoad < rails.Count) {
			return (Vector3)((Rail)rails[idCenterOfRailRoad]).pos;		
		}		
		return (Vector3)((Rail)rails[rails.Count / 2]).pos;
	}
	
	public Vector3 GetFallenTreePos() {
        return (Vector3)((Rail)rails[idFallenTreeRail]).pos;
	}
	
	/// <summary>
	/// Trolls stand at the first bridge, or at the origin when there are no bridges.
	/// </summary>
	public Vector3 GetTrollPos() {	
		if (bridges.Length > 0) {
			return bridges[0].transform.position;
		} else {
			return Vector3.zero; 
		}
	}
	
	public ObstacleType GetObstacleType() {
		if (obstacle == null) return ObstacleType.noObstacle;
		Obstacle obs =  obstacle.GetComponent<Obstacle>();
		if (obs == null) return ObstacleType.noObstacle;
		return obs.type;
	}
	
	public Vector3 getObstaclePosition () {
		return obstaclePosition;		
	}
	
	/// <summary>
	/// Parents the obstacle to this railway and moves it by the offset from its current position to
	/// the target, using Translate with (x, -z, y), the same mapping as the state icon. Dividing by
	/// the railway scale keeps the world size fixed; for example, at scale 2 a local 0.6 gives 1.2.
	/// </summary>
	private void SetObstaclePosition (GameObject obstacle) {
		Obstacle obs =  obstacle.GetComponent<Obstacle>();
		Vector3 obsPos = Vector3.zero;
		
		obstacle.transform.parent = transform;
		
		if (obs.type == ObstacleType.bandit){
			obsPos = GetRailsCenter();
			obsPos.x = obsPos.x - obstacle.transform.position.x - 0.1f + BanditOffset.x;
			obsPos.y = 2;
			obsPos.z = obsPos.z - obstacle.transform.position.z - 0.3f + BanditOffset.z;
			obstacle.transform.localScale = new Vector3(1.2f / transform.localScale.x, 
														1.2f / transform.localScale.y, 
														1.2f / transform.localScale.z);
		}
		if (obs.type == ObstacleType.fallenTree){
			obsPos = GetFallenTreePos();
			obsPos.x = obsPos.x - obstacle.transform.position.x;
			obsPos.y = 2;
			obsPos.z = obsPos.z - obstacle.transform.position.z;
			obstacle.transform.localScale = new Vector3(0.65f / transform.localScale.x, 
														0.65f / transform.localScale.y, 
														0.65f / transform.localScale.z);
			obstacle.transform.renderer.material.mainTexture = FallenTreeTexture;
		}
		if (obs.type == ObstacleType.troll){
			obsPos = GetTrollPos();
			obsPos.x = obsPos.x - obstacle.transform.position.x + BanditOffset.x;
			obsPos.y = 2;
			obsPos.z = obsPos.z - obstacle.transform.position.z - 0.3f + BanditOffset.z;
			obstacle.transform.localScale = new Vector3(1f / transform.localScale.x, 
														1f / transform.localScale.y, 
														1f / transform.localScale.z);
		} 
		obstacle.transform.Translate(obsPos.x, -obsPos.z, obsPos.y);
		
		// Stores the final world position for getObstaclePosition.
		obstaclePosition = obstacle.transform.position;
	}
		
	 /// <summary>
	 /// Spawns a new obstacle, places it, shows its type indicator, and starts its script with
	 /// defaults: a bandit with 0 money and no name, or a troll starting at the current time
	 /// divided by 1000.
	 /// </summary>
	 public void CreateObstacle (ObstacleType type) {
		Quaternion q = stateIconPrefab.transform.rotation;		
		obstacle = ObstaclesController.CreateObstacle(type, Vector3.zero, q, this, train);
		SetObstaclePosition (obstacle);
		Obstacle obs =  obstacle.GetComponent<Obstacle>();
		if (obs.type == ObstacleType.bandit) {
			obs.ShowRevolver ();
		}
		if (obs.type == ObstacleType.fallenTree) {
		    obs.ShowWoodWorker();
		}
		if (obs.type == ObstacleType.troll) {
			obs.ShowTrollFlag ();
		}
		switch (type) {
			case ObstacleType.bandit:
			   	BanditScript sc1 = obstacle.GetComponent<BanditScript>(); 
			   	sc1.LoadComplete (this.name, 0, string.Empty);
			   	break;
		    case ObstacleType.fallenTree:
			   	FallenTreeScript sc2 = obstacle.GetComponent<FallenTreeScript>();
			   	sc2.LoadComplete(this.name);
			   	break;
		    case ObstacleType.troll:
			    TrollScript sc3 = obstacle.GetComponent<TrollScript>();
			    sc3.LoadComplete(this.name, (int)(Core.getTime() / 1000), 0);
				break;
			}
		
		withObstacle = true;
	}
	
	/// <summary>
	/// Same flow as CreateObstacle, but shows an existing obstacle and restores its money, name,
	/// start time and troll state.
	/// </summary>
	public void InvokeObstacle (ObstacleType type, int money, string banditName, int startTime, int trollState) {
		Quaternion q = stateIconPrefab.transform.rotation;		
		obstacle = ObstaclesController.ShowObstacle(type, Vector3.zero, q, this, train);
		SetObstaclePosition (obstacle);
		Obstacle obs =  obstacle.GetComponent<Obstacle>();
		if (obs.type == ObstacleType.bandit) {
			obs.ShowRevolver ();
		}
		if (obs.type == ObstacleType.fallenTree) {
		    obs.ShowWoodWorker();
		}
		if (obs.type == ObstacleType.troll) {
			obs.ShowTrollFlag ();
		}
		switch (type) {
			case ObstacleType.bandit:
			   	BanditScript sc1 = obstacle.GetComponent<BanditScript>(); 
			   	sc1.LoadComplete (this.name, money, banditName);
			   	break;
			case ObstacleType.fallenTree:
			   	FallenTreeScript sc2 = obstacle.GetComponent<FallenTreeScript>();
			   	sc2.LoadComplete(this.name);
			   	break;
			case ObstacleType.troll:
			    TrollScript sc3 = obstacle.GetComponent<TrollScript>();
			    sc3.LoadComplete(this.name, startTime, trollState);
				break;
			}
		
		withObstacle = true;
	}
	
	private void SetStateIconEnabled(bool on) {
		SetStateIconEnabled (on, 0);	
	}
	
	/// <summary>
	/// _type 0 shows the no-train icon and 1 the build icon. Because &amp;&amp; binds tighter than
	/// ||, the icon shows when on is true and either the railway is complete, has no train and the
	/// menu is not in Rails, or _type is non-zero. Core.userInfoReset forces it off.
	/// </summary>
	private void SetStateIconEnabled (bool on, int _type) {
		if (Core.userInfoReset) {
			on = false;
		}
		if (on &&
			(railWayComplete && 
			trainObj == null && 
			MenuPanel.curState != menuStates.Rails || _type != 0) ) {
			// Created lazily at the rails centre, lifted by iconZOrder, parented to the railway,
			// and given the fly animation clip.
			if (stateIcon == null) {
				stateIcon = (GameObject) Instantiate (stateIconPrefab, Vector3.zero, stateIconPrefab.transform.rotation);
				
				Vector3 coord = GetRailsCenter();
				coord.x = coord.x - stateIconTransform.position.x; 
				coord.y = coord.y - stateIconTransform.position.y + iconZOrder;
				coord.z = coord.z - stateIconTransform.position.z - 0.1f;
				stateIconTransform.Translate(coord.x, -coord.z, coord.y);
				
				stateIconTransform.parent = transform;
                AnimationClip animIconFly = (AnimationClip)Resources.Load("railIconAnim");
				if (gameObject.GetComponent ("Animation") == null) {	
				    gameObject.AddComponent ("Animation");
				}
				_animation = animation;
				myAnimation.AddClip(animIconFly, "railIconAnim");
			}
			Color matColor = stateIconMaterial.color;
			switch (_type) {
			case 0:
				stateIconMaterial.mainTexture = noTrain;
				stateIconMaterial.color = new Color(matColor.r, matColor.g, matColor.b, 1.0f);
				break;
			case 1: 
				stateIconMaterial.mainTexture = buildRailWay;
				buildingEnabled = on;
				stateIconMaterial.color = new Color(matColor.r, matColor.g, matColor.b, 1.0f);
				break;
			default:
				stateIconMaterial.mainTexture = noTrain;
				stateIconMaterial.color = new Color(matColor.r, matColor.g, matColor.b, 1.0f);
				ESDebug.Log("Error");
		        break;
			}
			Texture texture = stateIcon.renderer.sharedMaterial.mainTexture;
			// Sizes the icon from its texture at 100 pixels per unit over the railway's x and z
			// scale. For example, a 128x64 texture at scale 1 gives 1.28 by 0.64.
			stateIconTransform.localScale = new Vector3(texture.width / (100 * transform.localScale.x), 
														texture.height / (100 * transform.localScale.z), 
														1);
				
			Functions.activator(stateIcon, true);
		} else {
			if (stateIcon != null) {
				Functions.activator(stateIcon, false);
			}
		}
	}
	
	public void AnimateStateIcon()
	{
		if (myAnimation != null) {
			myAnimation.Stop("railIconAnim");
			myAnimation.Rewind("railIconAnim");
			myAnimation.Play("railIconAnim");
		}
	}
	
	/// <summary>
	/// Picks a rail whose level is below the selected rail type id: the highest such index for end
	/// 1 and the lowest for any other end, or 0 if none qualifies. Returns that rail lifted 1.5 and
	/// shifted -0.25 in z.
	/// </summary>
	public Vector3 getFuturePos(int id) {
		int rNum = 0;
		if (id == 1) {
			for (int i = 0; i < rails.Count; i ++) {
				if (((Rail)rails[i]).lvlRailPart < MenuPanel.Instance.railsID) {
					rNum = i;
				}
			}
		} else {
			for (int i = rails.Count - 1; i >= 0; i --) {
				if (((Rail)rails[i]).lvlRailPart < MenuPanel.Instance.railsID) {
					rNum = i;
				}
			}
		}
		if (rNum >= 0 && rNum < rails.Count) {
			Vector3 pos = new Vector3(((Rail)rails[rNum]).pos.x, ((Rail)rails[rNum]).pos.y + 1.5f, ((Rail)rails[rNum]).pos.z - 0.25f);
			return pos;
		} else {
			return new Vector3(0, 0, 0); 
		}
	}
	
	public void refreshStateIcon(){
		// Parsed as (Rails menu and level at or above the selected type's position) or no type
		// selected; either case dims the icon. Otherwise the icon goes to full alpha and building
		// is enabled.
		if (MenuPanel.curState == menuStates.Rails && level > getRailPosForId(MenuPanel.Instance.railsID) - 1 || MenuPanel.Instance.railsID == -1){
			showInactiveStateIcon ();
			return;
		}
		if (stateIcon != null){
			Color matColor = stateIconMaterial.color;
			stateIconMaterial.color = new Color(matColor.r, matColor.g, matColor.b, 1.0f);
			buildingEnabled = true;
		}
	}
	
	
	/// <summary>
	/// Only the current build selection releases the shared buttons, drops the build tint and
	/// returns to initialPos. The bridges, icon and help arrows update for any railway.
	/// </summary>
	public void hideBuildButtons () {
		
		if (SelectedForBuild == this) {
			buttonScript1.disable();
			buttonScript2.disable();
			UpdateBuildSelection(false);
			UpdateRailsMesh ();
		    transform.position = initialPos;
		}
		
		foreach(GameObject bridge in bridges) {
			bridge.SendMessage ("DeactiveBuild");	
		}
		
		refreshStateIcon ();
		
		if (HelpPointers.Instance.IsBtnArrowActive) {
			HelpPointers.Instance.HideArrowsOnRailButtons ();
		}
	}
	
	/// <summary>
	/// Binds both shared buttons to this railway as ends 1 and 2, then pans the camera to whichever
	/// button is nearer the screen centre.
	/// </summary>
	public void showBuildButtons () {
		if (railPartButton1 != null) {
			Functions.activator(railPartButton1, true);
			buttonScript1.setRailWay(this, 1);
			buttonScript1.enable();
		}
		if (railPartButton2 != null) {
			Functions.activator(railPartButton2, true);
			buttonScript2.setRailWay(this, 2);
			buttonScript2.enable();
		}

		if (railPartButton2 != null && railPartButton1 != null && buttonScript1.IsEnabled () && buttonScript2.IsEnabled()) {
		    Vector2 screenPosition1 = (Vector2) Camera.main.WorldToScreenPoint(railPartButton1.transform.position); 
		    Vector2 screenCenter1 = screenPosition1 - new Vector2(Screen.width/2, Screen.height/2);
			float screenDist1 = screenCenter1.sqrMagnitude;

		    Vector2 screenPosition2 = (Vector2) Camera.main.WorldToScreenPoint(railPartButton2.transform.position); 
		    Vector2 screenCenter2 = screenPosition2 - new Vector2(Screen.width/2, Screen.height/2);
			float screenDist2 = screenCenter2.sqrMagnitude;

			Vector3 screenDistPos;
			if (screenDist1 < screenDist2) {
				screenDistPos = railPartButton1.transform.position; 
			} else {
				screenDistPos = railPartButton2.transform.position; 
			}
			// On screens at most 854 pixels wide with controller state 0, the camera target moves
			// 0.6 back in z.
			if (Screen.width <= 854 && TaskController.ControllerState == 0) screenDistPos = new Vector3(screenDistPos.x, screenDistPos.y, screenDistPos.z - 0.6f);
			TaskCamera.MoveTo(screenDistPos, false);
		}

		foreach(GameObject bridge in bridges) {
		    bridge.SendMessage ("ActiveBuild");
		}
		
		// The icon is hidden with alpha 0 while the build buttons are shown, and the railway is
		// lifted 0.1 above initialPos.
		if (stateIcon != null) {
		    Color matColor = stateIconMaterial.color;
		    stateIconMaterial.color = new Color(matColor.r, matColor.g, matColor.b, 0f);
		}
	    UpdateBuildSelection(true);
		UpdateRailsMesh ();
		transform.position = new Vector3(initialPos.x, initialPos.y + 0.1f, initialPos.z);
	}
	
	private void showInactiveStateIcon() {
		if (stateIcon != null){
			Color matColor = stateIconMaterial.color;
			stateIconMaterial.color = new Color(matColor.r, matColor.g, matColor.b, inactiveAlpha);
		}
	}
	
	/// <summary>
	/// After the world-box reject, returns the smallest squared screen distance in pixels from the
	/// pointer to any rail centre within 50 pixels. For example, a rail 30 by 40 pixels away gives
	/// 2500 and counts; otherwise the result is infinity.
	/// </summary>
	public float HitTest (Vector2 mousePos) {
		Vector3 mousePosWorld = Camera.main.ScreenToWorldPoint(mousePos);
		mousePosWorld.y = 0;
		if (!hitTestBounds.Contains(mousePosWorld)) {
			return float.PositiveInfinity;
		}

		float distance = float.PositiveInfinity;
		for (int i=0;i<rails.Count;i++) {
			Vector2 fingerPos = (Vector2) Camera.main.WorldToScreenPoint(((Rail)rails[i]).pos); 
			Vector2 sqrDist = fingerPos - mousePos;
			float sqrDistFl = sqrDist.sqrMagnitude;
			if (sqrDistFl <= 50*50) {
				if (sqrDistFl < distance) {
					distance = sqrDistFl;
				}
			}
		}
		return distance;
	}

	private void clickOnRailWay () {
		if (MenuPanel.curState == menuStates.Rails) {
		    // During the first two local states of the addStation tutorial, clicks are ignored.
		    if (TaskController.IsTutorial() && TaskController.GetTaskName() == "addStation" && TaskController.GetCurrentTask().localState < 2)  {
				return;
			}
			TaskSignalReceiver.OnRailwayClicked();
            SoundManagerController.PlaySound(SoundType.onRails);
		    SelectedForBuild = this;
		    prevMenuPanelRailsId = MenuPanel.Instance.railsID;		    
		}
	}
	
	/// <summary>
	/// When the menu is not animating, this forces handleMouse to re-evaluate icon and buttons on
	/// its next run.
	/// </summary>
	public void updateBuildVisibility() {
		if (!MenuPanel.Instance.IsAnimating()) {
			prevMenuPanelRailsId = -1;
		}
	}
	
	/// <summary>
	/// Marking the railway as chosen stops handleMouse from auto-selecting the railway nearest the
	/// screen centre.
	/// </summary>
	public static void setRailWayForBuild(RailWay rw) {
		SelectedForBuild = rw;		
		isRailWayChosen = true;
	}
	
	/// <summary>
	/// Runs every frame while the menu is not animating. In the Rails menu it refreshes the icon
	/// and buttons when needed and then handles taps. Outside the menu it hides unbuilt rails and,
	/// on leaving, resets the shared selection state.
	/// </summary>
	public void handleMouse () {
		if (MenuPanel.curState == menuStates.Rails) {
		    bool canAction = true;
			// During the addStation tutorial only the railway named railviews/railview-2-3 may
			// act.
			if (TaskController.IsTutorial() && TaskController.GetTaskName () == "addStation" && name != "railviews/railview-2-3") {
				canAction = false;
			}
			if (prevStateMenuPanel != menuStates.Rails || prevMenuPanelRailsId == -1 || prevMenuPanelRailsId != MenuPanel.Instance.railsID) {
				ArrayList purchases = new ArrayList (((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(','));
				// If the user's unlocks lack level+20, and both the selected type and level are
				// above 0, a shop entry with non-zero "level" or "friends" blocks action.
				if (purchases.IndexOf((level + 20).ToString()) == -1 && MenuPanel.Instance.railsID > 0 && level > 0) {
					ArrayList shopRails = (ArrayList)Core.getShopInfo()["rails"];
					Hashtable levelInfo = (Hashtable)shopRails[MenuPanel.Instance.railsID - 1];
				    int cash = System.Convert.ToInt32((string)levelInfo["level"]);
				    int friends = System.Convert.ToInt32((string)levelInfo["friends"]);
				    if (cash > 0 || friends > 0) canAction = false;
				}
				if (station1 == null || station2 == null) return;
				bool stateIconShown = false;
				if (station1.isConnected || station2.isConnected) {
					if (FogOfWar.mapIsOpened(station2.mapId) && FogOfWar.mapIsOpened(station1.mapId)) {
						// The build icon shows when a station is connected, both maps are open,
						// action is allowed, and either no type is chosen, the chosen type is
						// above the current level, or the railway is unbuilt.
						if ((canAction) && (MenuPanel.Instance.railsID == -1 || getRailPosForId(MenuPanel.Instance.railsID) > level || level == 0))
						{
							SetStateIconEnabled (true, 1);
							stateIconShown = true;
							if (level == 0) {
								setRailsMeshVisible(true);	
							}
							if (SelectedForBuild == this) {
								SelectedForBuild.showBuildButtons();
							}
							if (prevStateMenuPanel != menuStates.Rails && !TaskController.IsTutorial() && !isRailWayChosen)
							{
								Vector2 fingerPos = Camera.main.WorldToScreenPoint(stateIcon.transform.position); 
								Vector2 screenCenter = new Vector2(Screen.width/2, Screen.height/2);
								Vector2 sqrDist = fingerPos - screenCenter;
								float sqrDistFl = sqrDist.sqrMagnitude;
								if (sqrDistFl < minSqrDist) {
									minSqrDist = sqrDistFl;
									SelectedForBuild = this;	
								}
							}
						}
					}
				} 				
				if (!stateIconShown && (level > getRailPosForId(MenuPanel.Instance.railsID) - 1 || MenuPanel.Instance.railsID == -1)) {
					hideBuildButtons();
				}
				prevMenuPanelRailsId = MenuPanel.Instance.railsID;
			}
			
			
			
			// mouse up
			if (!MenuPanel.isMouseOnPanel() && DialogController.TopDialog() == null) {
				// _mouseUpPos is refreshed only at the end of this block, so on the release frame
				// it still holds the previous frame's position. A move under 10 pixels (squared
				// under 100) counts as a tap.
				if (MouseHandler.GetMousePhase() == MouseHandler.MouseState.mousePress) {
					_mouseDownPos = MouseHandler.GetControllerPosition();
				}
				Vector2 dist = _mouseUpPos - _mouseDownPos;

				if (station1.isConnected || station2.isConnected) {
					if (FogOfWar.mapIsOpened(station1.mapId) && FogOfWar.mapIsOpened(station2.mapId)) {
						if ((level <= getRailPosForId(MenuPanel.Instance.railsID) - 1  || MenuPanel.Instance.railsID == -1)) {
							if (buildingEnabled && this != SelectedForBuild && canAction) {
								    if (MouseHandler.GetMousePhase() == MouseHandler.MouseState.mouseRelease && (dist.sqrMagnitude < 100) ) {
									    float railDistance = HitTest (_mouseUpPos);
    								    if (railDistance != float.PositiveInfinity) {
	    		            	    			bool canSelect = true;
    	                				        // A tap over any build, train-panel or bridge button
    	                				        // belongs to that button and does not select this
    	                				        // railway.
    	                				        foreach(DictionaryEntry device in BuildButtonToRailWayConnector.activeButtons){
							    	    		    BuildButtonToRailWayConnector scd = (BuildButtonToRailWayConnector)device.Value;
				    		                        if (scd.isMouseOnButton(_mouseUpPos)){
												    	    canSelect = false;
	            			    					}
			            		                }	
							    			    for (int i = 0; i < TrainsPanelActivator.allTrainsPanelActivator.Count; i ++) {
								    	        	TrainsPanelActivator truckButton = (TrainsPanelActivator) TrainsPanelActivator.allTrainsPanelActivator[i];
    					                            if (truckButton.isMouseOnButton(_mouseUpPos)){
            									        canSelect = false;
    					    	                    }
							    	    	    }							    	                
			                	           		for (int i = 0; i < BridgeBuildButton.allBridgeButtons.Count; i ++) {
							    	        		BridgeBuildButton bridgeButton = (BridgeBuildButton)BridgeBuildButton.allBridgeButtons[i];
    					    	                	if (bridgeButton.isMouseOnButton(_mouseUpPos)){
		    			            	    			canSelect = false;
								    			    }
							    	    		}
				                        		if (canSelect) {
													// Selection switches only when no railway is
													// selected or the tap is outside the current one's
													// hit area.
													if (SelectedForBuild == null || SelectedForBuild.HitTest(_mouseUpPos) == float.PositiveInfinity) {
									                    clickOnRailWay ();
		    	    	            				}
				        	            		}
			                        		}
	    	    	            		}
			                    	}
			                	}
					}
				}
				_mouseUpPos = MouseHandler.GetControllerPosition();
			}
		} else {
			if (buildingEnabled) {
				if (level == 0) {
				    setRailsMeshVisible (false);
				}
				buildingEnabled = false;
			}
			if (prevStateMenuPanel == menuStates.Rails) {
				isRailWayChosen = false;
				minSqrDist = 10000000f;
				SelectedForBuild = null;
				SetStateIconEnabled (true);
			}
		}
		// Must stay last so the next frame can detect entering or leaving the Rails menu.
		prevStateMenuPanel = MenuPanel.curState;
	}
	
	public bool CanDropTrainOfType (int trainType) {
		// A drop is allowed when there is no train, the train is hidden, or the current train's
		// level is lower. Current levels 11 and 6 always block, as does a railway level too low
		// for the new train.
		bool canDrop = trainObj == null || !trainObj.renderer.enabled;
		trainType = Train.GetTrainLevelForId (trainType);
		
		if (trainObj != null) {
			int curTrainType = Train.GetTrainLevelForId (train.getTrainType());
			if (curTrainType < trainType) {
				canDrop = true;
			}
			if (curTrainType == 11) {
				canDrop = false;
			}
			if (curTrainType == 6) {
				canDrop = false;
			}
		}
		if (NeedUpgradeToDropTrainOfType (trainType)) {
			canDrop = false;
		}
		return canDrop;
	}
	
	public bool NeedUpgradeToDropTrainOfType (int trainType) {
		return NeedUpgradeToDropTrainOfType (trainType, true);
	}
	/// <summary>
	/// needLevel is (id+1)/2 with integer division, so ids 5 and 6 both need 3. Ids 4 and 7 and ids
	/// of 10 or more need only 1 while useGoldTrains is true. Returns true when level is below
	/// needLevel.
	/// </summary>
	public bool NeedUpgradeToDropTrainOfType (int trainType, bool useGoldTrains) {
		trainType = Train.GetTrainIdForLevel (trainType);
		int needLevel;
		if (trainType != 4 && trainType != 7 && trainType < 10 || !useGoldTrains) {
			needLevel = (trainType + 1) / 2;
		} else {
			needLevel = 1;
		}

		if (level < needLevel) {
			return true;
		}
		return false;
	}
	

	
	// Update is called once per frame
	void Update () {
		// Does nothing until Initialize has run and there is at least one rail.
		if (rails.Count ==0 || !isInited) {
			return;
		}
		
		// While the icon animation plays, the icon is placed each frame at the rails centre plus
		// stateIconCoord.
		if (myAnimation != null) {
			if (myAnimation.isPlaying) {
				Vector3 coord = GetRailsCenter();
				coord.x = coord.x + stateIconCoord.x/100;
				coord.y = coord.y + iconZOrder;
				coord.z = coord.z + stateIconCoord.y/200 - 0.1f;
				stateIconTransform.position = coord;
		    }
		}
		
		if (!MenuPanel.Instance.IsAnimating ()) {
		    handleMouse ();
		}
		
		if (railWayComplete) {
			// The train type comes from the panel's active train if there is one, otherwise from
			// the dragged icon. Eligible railways get the yellow highlight, and the one under the
			// pointer becomes the drop target.
			if (TrainIcon.isDragged || MenuPanel.Instance.activeTrain) {
				int trainType;
				if (MenuPanel.Instance.activeTrain) {
					trainType = MenuPanel.Instance.trainID;
				} else {
					trainType = TrainIcon.getDraggedTrainType();
				} 
				
				if (CanDropTrainOfType (trainType)) {

				    if (!isRailWayPainted) {
					    Highlight();
				    }
					Vector2 screenPos = MouseHandler.GetControllerPosition();
					if (screenPos.x > 0.0f && screenPos.y > 0.0f) {
					    bool isDragedTrainOnOverPrev = isDragedTrainOnOver;
						if (MenuPanel.isMouseOnPanel()){
							isDragedTrainOnOver = false;
						} else {
	                        float railDistance = HitTest (screenPos);
						    if (railDistance != float.PositiveInfinity) {
                            	isDragedTrainOnOver = true;
	                            // When two railways are under the pointer, the one already
	                            // selected for drop keeps the target if it is nearer.
	                            if (SelectedForDrop != null && SelectedForDrop != this && railDistance > SelectedForDrop.HitTest(screenPos)) {
    	                        	isDragedTrainOnOver = false;
        	                    }
				    		} else {
		                   	    isDragedTrainOnOver = false;               
				    		}
				       	}
					    // Only changes in state act. On entering, this railway becomes the drop
					    // target and the previous target returns to plain highlight; on leaving in
					    // drag mode, the target is released.
					    if (isDragedTrainOnOverPrev != isDragedTrainOnOver) {
						    if (!MenuPanel.Instance.activeTrain) {
								if (isDragedTrainOnOver) {
									TrainIcon.Instance.setRailWayForDrop(this);						
							    	RailWay oldPaint = SelectedForDrop;
								    SelectedForDrop = this;
							    	if (oldPaint != null && oldPaint != this) {
								    	oldPaint.Highlight();
							    	}
							    } else {
						    		TrainIcon.Instance.setNullRailWayForDrop();
						    		if (SelectedForDrop == this) {
							    		SelectedForDrop = null;
						    		}
							    	Highlight();
							
							    }
							} else {
								if (isDragedTrainOnOver) {
									TrainIcon.Instance.Activate(MenuPanel.Instance.trainID);
									TrainIcon.Instance.setRailWayForDrop(this);						
							    	RailWay oldPaint = SelectedForDrop;
								    SelectedForDrop = this;
							    	if (oldPaint != null && oldPaint != this) {
								    	oldPaint.Highlight();
							    	}
							    	MenuPanel.Instance.drawShine = false;
							    }
							}
						}
					}
				} else {
					// A railway that cannot take this train loses its highlight.
					if (isRailWayPainted) {  
					    ResetHighlight();
			    	}
				}
			}  else {
			    // With no drag in progress, painted railways reset, except the current drop
			    // target.
			    if (isRailWayPainted && railWayComplete && !MenuPanel.Instance.activeTrain && selectedForDrop!= this){
				    ResetHighlight();
			    	isDragedTrainOnOver = false;
			    }
			}
		}

		}
	
	/// <summary>
	/// Restores the grey tint and original shader and returns to initialPos. The mesh is rebuilt at
	/// a crossing because the painted flag feeds the bridge decision.
	/// </summary>
	public void ResetHighlight() {
		renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
		renderer.material.shader = oldShader;
		isRailWayPainted = false;
		
		if (intersectRailWay != null) {
			UpdateRailsMesh ();
		}
		
		transform.position = initialPos;
	}
	
	/// <summary>
	/// Yellow tint, lifted 0.09. It is lower than the drop highlight's 0.1 so the drop target sits
	/// above.
	/// </summary>
	public void Highlight() {
		renderer.material.shader = Shader.Find ("Particles/Alpha Blended");
		renderer.material.SetColor("_TintColor", new Color(1f, 1f, 0.5f, 0.5f));
		isRailWayPainted = true;
		if (intersectRailWay != null) {
			UpdateRailsMesh();	
		}
		
		transform.position = new Vector3(initialPos.x, initialPos.y + 0.09f, initialPos.z);
		
	}
	
	/// <summary>
	/// Green tint, lifted 0.1; the mesh is rebuilt at a crossing for the same reason as Highlight.
	/// </summary>
	public void HighlightForDrop() {
		renderer.material.shader = Shader.Find("Particles/Alpha Blended");
		renderer.material.SetColor("_TintColor", new Color(0.5f, 1f, 0.5f, 0.5f));
		isRailWayPainted = true;
		if (intersectRailWay != null) {
			UpdateRailsMesh();	
		}
		
		transform.position = new Vector3(initialPos.x, initialPos.y + 0.1f, initialPos.z);
	}
	
	/// <summary>
	/// Recomputes materials and the minimum rail position after rail levels change. If the railway
	/// level rose, it lifts the railway, shows a popup, connects both stations on first completion
	/// and notifies tasks. It always updates platforms and saves.
	/// </summary>
	public void build () {
		// When both shared buttons carry the same number, the second is disabled.
		if (buttonScript2.number == buttonScript1.number) {
			buttonScript2.disable();
		}
			
		int minLvl = -1;
		int maxLvl = ((Rail)rails[0]).lvlRailPart;
		for (int i = 0; i < rails.Count; i ++) {
			int mat = ((Rail)rails[i]).lvlRailPart;
			if (((Rail)rails[i]).lvlRailPart > 0) mat = ((Rail)rails[i]).lvlRailPart - 1;
			setMaterial(i, mat);
			int s1 = minLvl;
			int s2 = getRailPosForId (((Rail)rails[i]).lvlRailPart);
			if (s1 > s2 || s1 == -1) {
				minLvl = s2; 
			}
			if (maxLvl > ((Rail)rails[i]).lvlRailPart) {
				maxLvl = ((Rail)rails[i]).lvlRailPart;
			}
		}

		// The raw minimum gathered in the loop is replaced by minLvl, as in SetPartBuilt.
		maxLvl = minLvl;
		
        UpdateRailsMesh ();

		if (maxLvl > level) {
		    // Lifts the rest position by 0.01 per level gained; for example, going from 1 to 3
		    // adds 0.02.
		    initialPos = new Vector3 (initialPos.x, initialPos.y + (maxLvl - level) * 0.01f, initialPos.z);
		    transform.position = new Vector3(initialPos.x, initialPos.y + 0.1f, initialPos.z);
			int oldLvl = level;
			level = maxLvl;
			hideBuildButtons ();
			Vector3 coord = GetRailsCenter();
			coord.y = coord.y + 2.01f;
			coord.z = coord.z - 0.7f;
			if (oldLvl == 0) {
				Functions.popupText(Initializer.Localize ("buildRailWay"), coord);	
			} else {
				Functions.popupText(Initializer.Localize ("upgradeRail"), coord);				
			}
			if (oldLvl == 0) {
				railWayComplete = true;
				station1.connect(this);
				station1.addRailWay(this);
				station2.connect(this);
				station2.addRailWay(this);
			}
			ArrayList purchases = new ArrayList (((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(','));
			
			// If the user's unlocks lack level+21, the icon and build buttons are hidden.
			if (purchases.IndexOf ((level + 21).ToString ()) == -1) {
				SetStateIconEnabled(false);
			    hideBuildButtons ();
			} 
			TaskSignalReceiver.OnRailWayBuilt (name, oldLvl, maxLvl);
		} 
		UpdatePeron ();
		saveRailWayProgress();
		TaskSignalReceiver.OnRailBuilt (level, station1.idOnServer, station2.idOnServer);

		}
	
	/// <summary>
	/// Sends [smaller station id, larger id, list of per-rail level strings] to
	/// DataServerCS.setRail. For example, stations 7 and 3 with rail levels 2, 2 and 0 give [3, 7,
	/// ["2","2","0"]].
	/// </summary>
	private void saveRailWayProgress () {
		ArrayList hour = new ArrayList ();
		int id1 = 0;
		int id2 = 0;
		if (station1.idOnServer < station2.idOnServer) {
			id1 = station1.idOnServer;
			id2 = station2.idOnServer;
		} else {
			id2 = station1.idOnServer;
			id1 = station2.idOnServer;
		}
		hour.Add (id1);
		hour.Add (id2);
		ArrayList hour1 = new ArrayList ();
		for (int i = 0; i < rails.Count; i ++) {
			hour1.Add (((Rail)rails[i]).lvlRailPart.ToString());
		}
		hour.Add (hour1);
		DataServerCS.setRail (hour);
	}
}
