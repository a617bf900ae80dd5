/*
 * Keeps the shop's decoration catalogue as parallel arrays indexed by shop position, counts which
 * decorations the player holds in storage, and sums the resource bonuses of active decorations.
 * Init must run after Core's user and shop info are set. It reads the catalogue size, fills every
 * array through GetShopDecors, then walks the player's decorations, counting stored ones and
 * reconciling placed ones with the Decoration objects registered earlier through Add.
 * AddActiveBonus and RemoveActiveBonus adjust one shared table of per-resource totals, which
 * GetTotalBonusOnResource reads. Index lookups need ids to be filled, either by Init or lazily by
 * GetActiveIDs.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Security.Cryptography;

public static class Decorations {
	/// <summary>
	/// Number of shop decorations, read from shopInfo["fancySplit"]; every catalogue array and
	/// every GetShopDecors or GetUserDecors row has this length.
	/// </summary>
	public static int limit;

	/// <summary>
	/// The player's decoration list from Core.userInfo["fancy"], cached on first use; Init reads
	/// fancyid and placeid from each Hashtable entry.
	/// </summary>
	private static ArrayList userDecors;
	/// <summary>
	/// The shop decoration list from Core.shopInfo["fancy"], set the first time GetShopDecors runs
	/// while shop info is set; nothing here reloads it afterwards.
	/// </summary>
	private static ArrayList shopDecors;
	
	/// <summary>
	/// Parallel arrays indexed by shop position and filled by Init; ids holds the decoration ids,
	/// and GetIndexById and GetIdByIndex translate between id and position.
	/// </summary>
	public static int[] ids;
	/// <summary>
	/// How many of each decoration the player holds unplaced, as counted by Init.
	/// </summary>
	public static int[] counts;
	public static int[] costs;
	public static int[] votes;
	/// <summary>
	/// For each decoration, the resource id that the default branch of AddActiveBonus credits; 0
	/// means the decoration gives no bonus there.
	/// </summary>
	public static int[] max_nadezn;
	public static int[] exp;
	/// <summary>
	/// Bonus amount per decoration, taken from the shop's count column rather than from counts.
	/// </summary>
	public static int[] bonuses;
	public static int[] levels;
	public static int[] friends;
	public static string[] titles;
	/// <summary>
	/// Picture of each shop decoration, loaded in Init from GUI/buttons/menu/decors/decor_ plus its id.
	/// </summary>
	public static UnityEngine.Texture[] textures;
	public static int[] unlocks;
	/// <summary>
	/// InitDecorsCount overwrites this value; 31 applies only before that runs.
	/// </summary>
	public static int limitToShow = 31;
	/// <summary>
	/// Size of decors, so every placeid passed to Add must be below 45.
	/// </summary>
	public static int maxMarkersCount=45;
	
	/// <summary>
	/// Maps a resource id to the summed bonus of the active decorations; a key appears on its first
	/// addition and stays even when its sum returns to zero, until Init clears the table.
	/// </summary>
	private static Hashtable activeBonuses = new Hashtable();
	
	/// <summary>
	/// Index of decoration 106 or 107 to how many of its weekday bonuses Add applied, so Remove
	/// takes back only those.
	/// </summary>
	private static Hashtable weekdayBonusesApplied = new Hashtable();
	
	/// <summary>
	/// Placed decorations indexed by placeid; Init reads the entry for every placed decoration, so
	/// these must be registered through Add before Init runs.
	/// </summary>
	private static Decoration[] decors = new Decoration[maxMarkersCount];
	
	/// <summary>
	/// Shorthand for Initializer.Localize, used here for decoration titles.
	/// </summary>
	public static string _(string locId) {
		return Initializer.Localize(locId);		
	}

	/// <summary>
	/// Passes the purchase of the decoration at this shop index to the buy dialog; no gold, counts
	/// or bonuses change in this method.
	/// </summary>
	public static void Buy(int index) {
		double myGold=Core.getGold();
		int votesCount=Convert.ToInt32(votes[index]);
		bool isSale=false;
		uint currId=GetIdByIndex(index);
		
		if(currId==94 && TaskController.CheckTaskName("NewIndependentDaySale")) {
			isSale=true;
		}
		if(currId==96 && TaskController.CheckTaskName("HotDogSale")) {
			isSale=true;
		}
		if(currId==103 && TaskController.CheckTaskName("NewRedsDaySale")) {
			isSale=true;
		}
		if(currId==104 && TaskController.CheckTaskName("HalloweenDaySale")) {
			isSale=true;
		}
		if(currId==106 && TaskController.CheckTaskName("old_NewYearSale")) {
			isSale=true;
		}
		if(currId==107 && TaskController.CheckTaskName("old_GroundhogDaySale")) {
			isSale=true;
		}
		if(currId==108 && TaskController.CheckTaskName("ValentineMoveDaySale")) {
			isSale=true;
		}
		if(currId==112 && TaskController.CheckTaskName("VictoryDaySale1")) {
			isSale=true;
		}
		if(currId==109 && TaskController.CheckTaskName("FirstSpringDaySale")) {
			isSale=true;
		}
		if(currId==110 && TaskController.CheckTaskName("PatrickDaySale")) {
			isSale=true;
		}
		if(currId==111 && TaskController.CheckTaskName("AprilFoolsDaySale")) {
			isSale=true;
		}
		if(currId==93 && TaskController.CheckTaskName("NewFathersDaySale")) {
			isSale=true;
		}
		if(TaskController.CheckTaskName("NewGrandparentsSale")) {
			if(currId==101 || currId==102) {
				isSale=true;
			}
		}
		DialogController.ShowBuyDecorationDialog(index);
	}

	/// <summary>
	/// Adds the bonus of the decoration at this shop index, choosing target resources by its id.
	/// Ids 102 and 105 each feed five fixed resources. Ids 104, 108 and 93, and 106 and 107 on the
	/// listed weekdays, feed every key from 5 to 114. Id 109 feeds those keys and adds 3 more to
	/// the AL_ and TERMO_ resources. Ids 110 to 112 feed odd keys only. Any other decoration feeds
	/// the single resource named in max_nadezn. An id missing from the shop yields index -1, which
	/// never matches.
	/// </summary>
	public static void AddActiveBonus(int index) {
		// Nothing is added while user info is being reset.
		if(Core.userInfoReset) {
			return;
		}
		int bonus = bonuses[index];
		if(index == GetIndexById(102)) {
			if (!activeBonuses.ContainsKey((int)ResourceIDs.COAL))
				activeBonuses.Add((int)ResourceIDs.COAL, bonus);
			else activeBonuses[(int)ResourceIDs.COAL] = (int)activeBonuses[(int)ResourceIDs.COAL] + bonus;
			
			if (!activeBonuses.ContainsKey((int)ResourceIDs.NICEL))
				activeBonuses.Add((int)ResourceIDs.NICEL, bonus);
			else activeBonuses[(int)ResourceIDs.NICEL] = (int)activeBonuses[(int)ResourceIDs.NICEL] + bonus;

			if (!activeBonuses.ContainsKey((int)ResourceIDs.RUDA))
				activeBonuses.Add((int)ResourceIDs.RUDA, bonus);
			else activeBonuses[(int)ResourceIDs.RUDA] = (int)activeBonuses[(int)ResourceIDs.RUDA] + bonus;
			if (!activeBonuses.ContainsKey((int)ResourceIDs.GOLD))
				activeBonuses.Add((int)ResourceIDs.GOLD, bonus);
			else activeBonuses[(int)ResourceIDs.GOLD] = (int)activeBonuses[(int)ResourceIDs.GOLD] + bonus;

			if (!activeBonuses.ContainsKey((int)ResourceIDs.ALUMINUM))
				activeBonuses.Add((int)ResourceIDs.ALUMINUM, bonus);
			else activeBonuses[(int)ResourceIDs.ALUMINUM] = (int)activeBonuses[(int)ResourceIDs.ALUMINUM] + bonus;
		}else if(index == GetIndexById(105)) {
			if (!activeBonuses.ContainsKey((int)ResourceIDs.EL_RUDA))
				activeBonuses.Add((int)ResourceIDs.EL_RUDA, bonus);
			else activeBonuses[(int)ResourceIDs.EL_RUDA] = (int)activeBonuses[(int)ResourceIDs.EL_RUDA] + bonus;
			
			if (!activeBonuses.ContainsKey((int)ResourceIDs.EL_MARGANEC))
				activeBonuses.Add((int)ResourceIDs.EL_MARGANEC, bonus);
			else activeBonuses[(int)ResourceIDs.EL_MARGANEC] = (int)activeBonuses[(int)ResourceIDs.EL_MARGANEC] + bonus;

			if (!activeBonuses.ContainsKey((int)ResourceIDs.EL_NIKEL))
				activeBonuses.Add((int)ResourceIDs.EL_NIKEL, bonus);
			else activeBonuses[(int)ResourceIDs.EL_NIKEL] = (int)activeBonuses[(int)ResourceIDs.EL_NIKEL] + bonus;
			if (!activeBonuses.ContainsKey((int)ResourceIDs.EL_CHROME))
				activeBonuses.Add((int)ResourceIDs.EL_CHROME, bonus);
			else activeBonuses[(int)ResourceIDs.EL_CHROME] = (int)activeBonuses[(int)ResourceIDs.EL_CHROME] + bonus;

			if (!activeBonuses.ContainsKey((int)ResourceIDs.EL_RARE_EARTH))
				activeBonuses.Add((int)ResourceIDs.EL_RARE_EARTH, bonus);
			else activeBonuses[(int)ResourceIDs.EL_RARE_EARTH] = (int)activeBonuses[(int)ResourceIDs.EL_RARE_EARTH] + bonus;
		}else if(index == GetIndexById(104) || index == GetIndexById(108) || ((index == GetIndexById(106) || index == GetIndexById(107)) && (DateTime.Now.DayOfWeek==DayOfWeek.Monday || DateTime.Now.DayOfWeek==DayOfWeek.Wednesday || DateTime.Now.DayOfWeek==DayOfWeek.Friday || DateTime.Now.DayOfWeek==DayOfWeek.Sunday )) || index == GetIndexById(93)) {
			// Covers 110 keys, 5 through 114; with a bonus of 10, each of them rises by 10.
			for(int i=5;i<115;i++) {
				if(activeBonuses.ContainsKey(i)==false) {
					activeBonuses.Add(i, bonus);
				}else {
					activeBonuses[i] = (int)activeBonuses[i] + bonus;
				}
			}
			// Records each application so RemoveActiveBonus takes it back only if one was made; a
			// decoration added on Monday and removed on Tuesday is still taken back.
			if (index == GetIndexById(106) || index == GetIndexById(107))
				weekdayBonusesApplied[index] = (weekdayBonusesApplied.ContainsKey(index) ? (int)weekdayBonusesApplied[index] : 0) + 1;
		}else if(index == GetIndexById(109)) {
			for(int i=5;i<115;i++) {
				if(activeBonuses.ContainsKey(i)==false) {
					activeBonuses.Add(i, 1);
				}else {
					activeBonuses[i] = (int)activeBonuses[i] + bonus;
				}
			}
			activeBonuses[(int)ResourceIDs.AL_X] = (int)activeBonuses[(int)ResourceIDs.AL_X]+3;
			activeBonuses[(int)ResourceIDs.AL_Y] = (int)activeBonuses[(int)ResourceIDs.AL_Y]+3;
			activeBonuses[(int)ResourceIDs.AL_P] = (int)activeBonuses[(int)ResourceIDs.AL_P]+3;
			activeBonuses[(int)ResourceIDs.AL_F] = (int)activeBonuses[(int)ResourceIDs.AL_F]+3;
			activeBonuses[(int)ResourceIDs.AL_TI] = (int)activeBonuses[(int)ResourceIDs.AL_TI]+3;
			activeBonuses[(int)ResourceIDs.TERMO_X] = (int)activeBonuses[(int)ResourceIDs.TERMO_X]+3;
			activeBonuses[(int)ResourceIDs.TERMO_Y] = (int)activeBonuses[(int)ResourceIDs.TERMO_Y]+3;
			activeBonuses[(int)ResourceIDs.TERMO_P] = (int)activeBonuses[(int)ResourceIDs.TERMO_P]+3;
			activeBonuses[(int)ResourceIDs.TERMO_F] = (int)activeBonuses[(int)ResourceIDs.TERMO_F]+3;
			activeBonuses[(int)ResourceIDs.TERMO_TI] = (int)activeBonuses[(int)ResourceIDs.TERMO_TI]+3;
		}else if(index == GetIndexById(110)) {
			for(int i=5;i<115;i++) {
				// Odd keys only: 5, 7, ... 113, which is 55 resources.
				if(i%2!=0) {
					if(activeBonuses.ContainsKey(i)==false) {
					activeBonuses.Add(i, bonus);
					}else {
						activeBonuses[i] = (int)activeBonuses[i] + bonus;
					}
				}
			}
		}else if(index == GetIndexById(111)) {
			for(int i=5;i<115;i++) {
				if(i%2!=0) {
					if(activeBonuses.ContainsKey(i)==false) {
					activeBonuses.Add(i, bonus);
					}else {
						activeBonuses[i] = (int)activeBonuses[i] + bonus;
					}
				}
			}
		}else if(index == GetIndexById(112)) {
			for(int i=5;i<115;i++) {
				if(i%2!=0) {
					if(activeBonuses.ContainsKey(i)==false) {
					activeBonuses.Add(i, bonus);
					}else {
						activeBonuses[i] = (int)activeBonuses[i] + bonus;
					}
				}
			}
		}else {
			// Treats max_nadezn as a resource id; a value of 0 stops here with nothing added.
			int tmpid = max_nadezn[index];
			if(tmpid == 0) {
			return;
			}
			if(activeBonuses.ContainsKey(tmpid)==false) {
				activeBonuses.Add(tmpid, bonus);
			}else {
				activeBonuses[tmpid] = (int)activeBonuses[tmpid] + bonus;
			}
		}
	}
	
	/// <summary>
	/// Reverses AddActiveBonus for the same shop index with the same branching, and subtracts only
	/// from keys that already exist. Each removal should match an earlier addition, or the totals
	/// drop below what was added.
	/// </summary>
	public static void RemoveActiveBonus(int index) {
		int bonus = bonuses[index];
		if(index == GetIndexById(102)) {
			if(activeBonuses.ContainsKey((int)ResourceIDs.COAL))
				activeBonuses[(int)ResourceIDs.COAL] = (int)activeBonuses[(int)ResourceIDs.COAL] - bonus;
			if(activeBonuses.ContainsKey((int)ResourceIDs.RUDA))
				activeBonuses[(int)ResourceIDs.RUDA] = (int)activeBonuses[(int)ResourceIDs.RUDA] - bonus;
			if(activeBonuses.ContainsKey((int)ResourceIDs.NICEL))
				activeBonuses[(int)ResourceIDs.NICEL] = (int)activeBonuses[(int)ResourceIDs.NICEL] - bonus;
			if(activeBonuses.ContainsKey((int)ResourceIDs.GOLD))
				activeBonuses[(int)ResourceIDs.GOLD] = (int)activeBonuses[(int)ResourceIDs.GOLD] - bonus;
			if(activeBonuses.ContainsKey((int)ResourceIDs.ALUMINUM))
				activeBonuses[(int)ResourceIDs.ALUMINUM] = (int)activeBonuses[(int)ResourceIDs.ALUMINUM] - bonus;
		}else if(index == GetIndexById(105)) {
			if(activeBonuses.ContainsKey((int)ResourceIDs.EL_RUDA))
				activeBonuses[(int)ResourceIDs.EL_RUDA] = (int)activeBonuses[(int)ResourceIDs.EL_RUDA] - bonus;
			if(activeBonuses.ContainsKey((int)ResourceIDs.EL_NIKEL))
				activeBonuses[(int)ResourceIDs.EL_NIKEL] = (int)activeBonuses[(int)ResourceIDs.EL_NIKEL] - bonus;
			if(activeBonuses.ContainsKey((int)ResourceIDs.EL_MARGANEC))
				activeBonuses[(int)ResourceIDs.EL_MARGANEC] = (int)activeBonuses[(int)ResourceIDs.EL_MARGANEC] - bonus;
			if(activeBonuses.ContainsKey((int)ResourceIDs.EL_CHROME))
				activeBonuses[(int)ResourceIDs.EL_CHROME] = (int)activeBonuses[(int)ResourceIDs.EL_CHROME] - bonus;
			if(activeBonuses.ContainsKey((int)ResourceIDs.EL_RARE_EARTH))
				activeBonuses[(int)ResourceIDs.EL_RARE_EARTH] = (int)activeBonuses[(int)ResourceIDs.EL_RARE_EARTH] - bonus;
		}else if(index == GetIndexById(104) || index == GetIndexById(108) || ((index == GetIndexById(106) || index == GetIndexById(107)) && weekdayBonusesApplied.ContainsKey(index) && (int)weekdayBonusesApplied[index] > 0) || index == GetIndexById(93)) {
			if (weekdayBonusesApplied.ContainsKey(index))
				weekdayBonusesApplied[index] = (int)weekdayBonusesApplied[index] - 1;
			for(int i=5;i<115;i++) {
				if(activeBonuses.ContainsKey(i)==true) {
					activeBonuses[i] = (int)activeBonuses[i] - bonus;
				}
			}
		}else if(index == GetIndexById(109)) {
			for(int i=5;i<115;i++) {
				if(activeBonuses.ContainsKey(i)==true) {
					activeBonuses[i] = (int)activeBonuses[i] - bonus;
				}
			}
			activeBonuses[(int)ResourceIDs.AL_X] = (int)activeBonuses[(int)ResourceIDs.AL_X]-3;
			activeBonuses[(int)ResourceIDs.AL_Y] = (int)activeBonuses[(int)ResourceIDs.AL_Y]-3;
			activeBonuses[(int)ResourceIDs.AL_P] = (int)activeBonuses[(int)ResourceIDs.AL_P]-3;
			activeBonuses[(int)ResourceIDs.AL_F] = (int)activeBonuses[(int)ResourceIDs.AL_F]-3;
			activeBonuses[(int)ResourceIDs.AL_TI] = (int)activeBonuses[(int)ResourceIDs.AL_TI]-3;
			activeBonuses[(int)ResourceIDs.TERMO_X] = (int)activeBonuses[(int)ResourceIDs.TERMO_X]-3;
			activeBonuses[(int)ResourceIDs.TERMO_Y] = (int)activeBonuses[(int)ResourceIDs.TERMO_Y]-3;
			activeBonuses[(int)ResourceIDs.TERMO_P] = (int)activeBonuses[(int)ResourceIDs.TERMO_P]-3;
			activeBonuses[(int)ResourceIDs.TERMO_F] = (int)activeBonuses[(int)ResourceIDs.TERMO_F]-3;
			activeBonuses[(int)ResourceIDs.TERMO_TI] = (int)activeBonuses[(int)ResourceIDs.TERMO_TI]-3;
		}else if(index == GetIndexById(110)) {
			for(int i=5;i<115;i++) {
				if(i%2!=0) {
					if(activeBonuses.ContainsKey(i)==true) {
					activeBonuses[i] = (int)activeBonuses[i] - bonus;
					}
				}
			}
		}else if(index == GetIndexById(111)) {
			for(int i=5;i<115;i++) {
				if(i%2!=0) {
					if(activeBonuses.ContainsKey(i)==true) {
					activeBonuses[i] = (int)activeBonuses[i] - bonus;
					}
				}
			}
		}else if(index == GetIndexById(112) ) {
			for(int i=5;i<115;i++) {
				if(i%2!=0) {
					if(activeBonuses.ContainsKey(i)==true) {
					activeBonuses[i] = (int)activeBonuses[i] - bonus;
					}
				}
			}
		}else {
			int tmpid = max_nadezn[index];
			if(activeBonuses.ContainsKey(tmpid)==true) {
				activeBonuses[tmpid] = (int)activeBonuses[tmpid] - bonus;
			}
		}
	}

	/// <summary>
	/// Registers a placed decoration under its placeid; a later decoration with the same placeid
	/// replaces it.
	/// </summary>
	public static void Add(Decoration decoration) {
		decors[decoration.placeid] = decoration;
	}
	
	/// <summary>
	/// Number of entries in the player's decoration list, which is loaded from Core.userInfo on
	/// first use.
	/// </summary>
	public static int GetCount () {
		if (userDecors == null) userDecors = (ArrayList)Core.userInfo["fancy"];
		return userDecors.Count;
	}
	
	/// <summary>
	/// Returns 0 for any resource that no active decoration has credited.
	/// </summary>
	public static int GetTotalBonusOnResource(int resId){
		if(activeBonuses.ContainsKey(resId)){
			return (int)activeBonuses[resId];
		}
		return 0;
	}

	/// <summary>
	/// Linear search of ids that returns -1 when the id is absent; ids must already be filled.
	/// </summary>
	public static int GetIndexById (uint _id) {
		int id=(int)(_id);
		for (int i=0;i<ids.Length;i++) if (ids[i]==id) return i;
		return -1;
	}
	
	/// <summary>
	/// Maps a shop index back to its id through GetActiveIDs, and returns 0 for any index outside
	/// the array, including negative ones.
	/// </summary>
	public static uint GetIdByIndex(int i) {
		int []ar=GetActiveIDs();
		if(ar.Length>0 && i>=0 && i<ar.Length) {
			return (uint)ar[i];
		}
		else {
			return 0;
		}
	}
	
	/// <summary>
	/// Returns ids as it stands, building it from the shop's id column only when Init has not
	/// filled it yet.
	/// </summary>
	public static int []GetActiveIDs() {
		if(ids==null) {
			string [][]ar=GetShopDecors(new string[]{"id"});
			int [] _ids=new int [ar[0].Length];
			for(int i=0;i<ar[0].Length;i++) {
				_ids[i]=Convert.ToInt32(ar[0][i]);
			}
			ids=_ids;
		}
		return ids;
	}
	
	/// <summary>
	/// Returns one row per requested field, each holding that field as a string for all limit shop
	/// decorations: for {"id", "cost"}, res[0][i] is the id and res[1][i] the cost of decoration i.
	/// InitDecorsCount must have set limit, and the shop list must hold at least limit entries.
	/// </summary>
	public static string[][] GetShopDecors (string[] param) {
		string[][] res = new string[param.Length][];
		for (int i = 0; i < param.Length; i++) res[i] = new string[limit];

		// The shop list is read once and kept; later calls reuse it even if Core.shopInfo changes.
		if (shopDecors == null) {
				if(Core.shopInfoSeted) {
					shopDecors = (ArrayList)Core.shopInfo["fancy"];
				}else {
					ESDebug.Log("GetShopDecors shopInfo=null");
				}
		}
		
		for (int i=0;i<limit;i++) {
			for (int k=0;k<param.Length;k++) {
				res[k][i] = ((Hashtable)shopDecors[i])[param[k]].ToString();
			}
		}
		
		return res;
	}

	/// <summary>
	/// Uses the same row-per-field layout as GetShopDecors, filled from the player's own list up to
	/// limit entries.
	/// </summary>
	public static string[][] GetUserDecors(string[] param) {
		string[][] res = new string[param.Length][];
		for (int i = 0; i < param.Length; i++) res[i] = new string[limit];

		if (userDecors == null)
			userDecors = (ArrayList)Core.userInfo["fancy"];

		for (int i = 0; (i < userDecors.Count) && (i < limit); i++) {
			for (int k = 0; k < param.Length; k++) {
				// Counts come back with an x prefix, so a stored count of 3 becomes "x3".
				if (param[k] == "count") {
					res[k][i] = "x" + ((Hashtable)userDecors[i])[param[k]].ToString();
				} else {
					res[k][i] = ((Hashtable)userDecors[i])[param[k]].ToString();
				}
			}
		}

		// Pads the rows past the end of the player's list so each row has limit entries: "0" for
		// any field and "x0" for count.
		if (userDecors.Count < limit) {
			for (int i = userDecors.Count; i < limit; i++) {
				for (int k = 0; k < param.Length; k++) {
					res[k][i] = "0";
					if (param[k] == "count") {
						res[k][i] = "x0";
					}
				}
			}
		}

		return res;
	}
	
	/// <summary>
	/// int.Parse throws on any text that is not an integer, so every shop field requested by Init
	/// must be numeric.
	/// </summary>
	static int[] ToIntArray(string[] s) {
		int[] d=new int[s.Length];
		for(int i=0;i<s.Length;i++) {
			d[i]=int.Parse(s[i]);
		}		
		return d;
	}

	/// <summary>
	/// limitToShow equals limit when MainSocialController.ShouldUseVkontakte is true and is two
	/// less otherwise; with fancySplit 31, that gives 31 or 29.
	/// </summary>
	public static void InitDecorsCount() {
		limit = Convert.ToInt32(Core.shopInfo["fancySplit"]);
		
		limitToShow = limit;

		if (!MainSocialController.ShouldUseVkontakte()) {
			limitToShow = limit - 2;
		}
	}
	
	/// <summary>
	/// Rebuilds all catalogue state. The order matters: limit must be known before GetShopDecors
	/// runs, and ids must be filled before titles and counts.
	/// </summary>
	public static void Init() {
		// Clearing both tables drops every earlier bonus, so active decorations must add theirs
		// again after Init.
		activeBonuses.Clear();
		weekdayBonusesApplied.Clear();
		userDecors = (ArrayList)Core.userInfo["fancy"];

		InitDecorsCount();
		
		// This column order fixes the indexes used below: 0 id, 1 cost, 2 count, 3 votes, 4 level,
		// 5 friends, 6 unlock, 7 max_nadezn, 8 exp.
		string[][] strShopDecors = GetShopDecors (new string[] { "id", "cost", "count", "votes", "level", "friends", "unlock", "max_nadezn", "exp" });
		
		ids = ToIntArray(strShopDecors[0]);
		// The shop's count field serves as the bonus amount.
		bonuses = ToIntArray(strShopDecors[2]);
		
		counts = new int[limit];
		
		costs = ToIntArray(strShopDecors[1]);
		votes = ToIntArray(strShopDecors[3]);
		levels = ToIntArray(strShopDecors[4]);
		
		titles = new string[limit];
		textures = new UnityEngine.Texture[limit];
		for (int i = 0; i < limit; i++) {
			// Title keys subtract 30 from the id, so decoration 94 uses fancyTitle64, while its
			// picture is decor_94.
			titles[i] = _("fancyTitle" + (ids[i] - 30));
			textures[i] = Core.loadTexture("GUI/buttons/menu/decors/decor_" + ids[i]);
		}
		
		friends = ToIntArray(strShopDecors[5]);
		unlocks = ToIntArray(strShopDecors[6]);
		max_nadezn=ToIntArray(strShopDecors[7]);
		exp=ToIntArray(strShopDecors[8]);
		
		// Scans the whole player list once for each shop decoration, so the work grows with limit
		// times the number of owned decorations.
		for (int i = 0; i < limit; i++) {
			foreach (Hashtable userDFancyHT in userDecors) {
				int dfid=Convert.ToInt32(userDFancyHT["fancyid"]);
				int dfpid=Convert.ToInt32(userDFancyHT["placeid"]);
				// A negative placeid marks a decoration kept in storage, which adds to counts.
				if(dfpid<0 && dfid==ids[i]) {
					counts[i]+=1;
				}

				// A placed decoration whose Decoration slot is not marked is sent back to storage
				// on the server with placeid -1 and counted; a marked one is unmarked instead.
				// decors[placeid] must exist at this point.
				if(dfpid>=0 && dfid==ids[i]) {
					if(decors[dfpid].isMarked==false) {
						DataServerCS.setDecor(dfid, dfpid, -1);
						counts[i] += 1;
					}else {
						decors[dfpid].UnMark((uint)dfid);			
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Passes the state to every registered decoration and skips empty places.
	/// </summary>
	public static void SetActive(bool state) {
		foreach (Decoration d in decors) {
			if (d!=null)
				d.SetActive(state);
		}
	}
}
