/*
 * Holds numeric and string constants for quest kinds, statistics codes, task picture kinds and
 * dialog states. It also holds static quest helpers that keep progress in PlayerPrefs, so that
 * progress outlives a session. Quests reads and writes social-quest skip flags, the last character
 * city, the transport and character-move ids, and the transport loot chance; Release resets much
 * of that. The transport start id is cached in static fields, and every write path clears the
 * cache so the next read reloads it. OnGetTransportQuestLoot returns a Coins value whose gold
 * chance drops after each gold win.
 */
using System;
using UnityEngine;

/// <summary>
/// Quest kind codes are declared out of numeric order, but each value appears only once and 7 to 9
/// are unused, so a new kind needs a value not already taken.
/// </summary>
public class QuestType
{
    public const int Undefined = -1;
    public const int SellResource = 0;
    public const int LaunchContract = 1;
    public const int CatchBrids = 10;
    public const int SendAirship = 13;
    public const int HelpFriends = 16;
    public const int Bandits = 23;
    public const int FallenTree = 24;
    public const int Troll = 30;
    public const int Transportation = 25;
    public const int UseBoosts = 17;
    public const int UnlockGoods = 2;
    public const int UnlockMap = 3;
    public const int ConnectStations = 4;
    public const int UnlockTrain = 5;
    public const int UnlockRails = 6;
    public const int DecorationSet = 11;
    public const int ImproveObject = 12;
    public const int FullyImproveFabric = 14;
    public const int FullyImproveCity = 15;
    public const int UpgradeRoad = 18;
    public const int BuildRoad = 19;
    public const int ConnectSpecificSt = 20;
    public const int BuyTrains = 21;
    public const int FillProfile = 22;
    public const int CustomSellResource = 26;
    public const int Scenario = 27;
    public const int ExpressDelivery = 28;
    public const int SocialAction = 29;
    public const int GrandparentsSellResource = 31;
    public const int GrandparentsSellSpecialResource = 32;
    public const int MoveCharacter = 33;
    public const int BuyGold = 34;
    public const int SherifStarQuest = 35;
    public const int ThanksgivingSellResource = 36;
    public const int ThanksgivingSellSpecialResource = 37;
    public const int BlackFridaySell = 38;
    public const int MoveGift = 39;
    public const int MoveArtists = 40;
    public const int GroundhogDayQuest = 41;
    public const int DailySpesialQuest = 42;
    public const int MoveValentine = 43;
    public const int VictoryQuest = 44;
    public const int CustomSellResourceIndependence = 45;
}

/// <summary>
/// Static helpers with no instance state; several of the strings below serve as PlayerPrefs key
/// names in the methods further down.
/// </summary>
public class Quests
{
    public const int FacebookDecor = 97;

    public const int TwitterDecor = 98;

    public const int VKDecor = 99;

    public const string MapQuest = "mapQuest";

    public const string TransportationQuest = "TransportationQuest";

    public const string TransportStartId = "TransportationTaskStartId";

    public const string TransportDestId = "TransportationTaskDestId";

    public const string DailySpesialQuest = "DailySpesialQuest";

    public const string CharacterMoveQuest = "CharacterMoveQuest";

    public const string CharacterMoveStartId = "CharacterMoveQuestStartId";

    public const string CharacterMoveDestId = "CharacterMoveQuestDestId";

    public const string CharacterMoveLastId = "CharacterMoveQuestLastId";

    public const string NumberMoveCharacterLastTask = "NumberMoveCharacterLastTask";

    public const string MoveCharacterTaskStarted = "MoveCharacterTaskStarted";

    public const string GiftMoveQuest = "old_GiftMoveQuest";

    public const string NumberMoveGiftLastTask = "NumberMoveGiftLastTask";

    public const string MoveGiftTaskStarted = "MoveGiftTaskStarted";

    public const string ArtistsMoveQuest = "ArtistsMoveQuest";

    public const string NumberArtistsGiftLastTask = "NumberArtistsLastTask";

    public const string MoveArtistsTaskStarted = "NumberArtistsLastTask";

    public const string ValentineMoveManQuest = "ValentineMoveManQuest";

    public const string ValentineMoveWomanQuest = "ValentineMoveWomanQuest";

    /// <summary>
    /// The key for the last character city; Release deletes the same text as a literal rather than
    /// through this field, so renaming one without the other leaves the stored key behind.
    /// </summary>
    private static string CharacterCityKey = "CharacterCityKey";

    public static bool TransportTaskNotification;

    public const string VictoryQuest = "VictoryQuest";

    public const string GroundhogDayQuest = "GroundhogDayQuest";

    public const string LaunchContractTask = "launchContract";

    public const string SellExpressResources = "SellExpressResources";

    public const string CustomSellResourceQuest = "customSellSpecResource";

    public const string CustomSellResourceIndependenceQuest = "CustomSellResourceIndependenceQuest";

    public const string ScenarioQuest = "ScenarioQuest";

    public const string SocialQuest = "SocialQuest";

    public const string SherifStarQuest = "SherifStarQuest";

    public const string ThanksgivingSellResource = "PromoActionSellResource";

    public const string ThanksgivingSellSpecialResource = "PromoActionSellSpecialResource";

    public const string FoolsDaySale = "FoolsDaySale";

    public const string BlackFridaySale = "BlackFriday";

    public const string CasualGoldSale = "CasualGoldSale";

    public const string FathersDaySale = "NewFathersDaySale";

    public const string IndependentDaySale = "NewIndependentDaySale";

    public const string GrandparentsSale = "NewGrandparentsSale";

    public const string HotDogSale = "HotDogSale";

    public const string ElvisDaySale = "NewElvisDaySale";

    public const string RedsDaySale = "NewRedsDaySale";

    public const string BossDaySale = "BossDaySale";

    public const string HalloweenDaySale = "HalloweenDaySale";

    public const string ThanksgivingDaySale = "ThanksgivingDaySale_Old";

    public const string NewYearSale = "old_NewYearSale";

    public const string ArtistsMoveDaySale = "ArtistsMoveDaySale";

    public const string GroundhogDaySale = "old_GroundhogDaySale";

    public const string ValentineMoveDaySale = "ValentineMoveDaySale";

    public const string FirstSpringDaySale = "FirstSpringDaySale";

    public const string PatrickDaySale = "PatrickDaySale";

    public const string AprilFoolsDaySale = "AprilFoolsDaySale";

    public const string VictoryDaySale = "VictoryDaySale1";

    /// <summary>
    /// The key for the transport gold chance, stored as a string; OnGetTransportQuestLoot reads it
    /// with a default of 300, and OnBanditCaught overwrites it with 100.
    /// </summary>
    public const string NumberTransportLastTask = "NumberTransportLastTaskNumber";

    public const string TransportTaskStarted = "TransportTaskStarted";

    /// <summary>
    /// Marks whether tempStartId holds the stored start id; it is static and shared by all callers,
    /// and SetTransportTaskStartId, DeleteTransportTaskStartId and Release clear it.
    /// </summary>
    private static bool cached;

    /// <summary>
    /// The cached transport start id, which is -1 when no id is stored.
    /// </summary>
    private static int tempStartId = -1;

    /// <summary>
    /// Skip flags are stored as 1, and the Is...Skipped checks compare against exactly 1, so an
    /// absent key and the 0 that Release writes both read as not skipped.
    /// </summary>
    public static void OnSkipFacebookQuest()
    {
        PlayerPrefs.SetInt("FBQuestSkipped", 1);
    }

    public static void OnSkipTwitterQuest()
    {
        PlayerPrefs.SetInt("TWQuestSkipped", 1);
    }

    public static void OnSkipVKQuest()
    {
        PlayerPrefs.SetInt("VKQuestSkipped", 1);
    }

    public static bool IsFBQuestSkipped()
    {
        return PlayerPrefs.GetInt("FBQuestSkipped", 0) == 1;
    }

    public static bool IsTWQuestSkipped()
    {
        return PlayerPrefs.GetInt("TWQuestSkipped", 0) == 1;
    }

    public static bool IsVKQuestSkipped()
    {
        return PlayerPrefs.GetInt("VKQuestSkipped", 0) == 1;
    }

    /// <summary>
    /// Returns -1 until SetLastCharacterCity has stored a city, and again after Release deletes the
    /// key.
    /// </summary>
    public static int GetLastCharacterCity()
    {
        return PlayerPrefs.GetInt(CharacterCityKey, -1);
    }

    public static void SetLastCharacterCity(int cityId)
    {
        PlayerPrefs.SetInt(CharacterCityKey, cityId);
    }

    public static int GetTransportQuestType()
    {
        // TaskData.GetInt receives the PlayerPrefs copy as its fallback argument, so -1 results
        // when neither store was written; the setter below writes both stores with the same value.
        return TaskData.GetInt("TaskTransportQuestType", PlayerPrefs.GetInt("TransportQuestType", -1));
    }

    public static void SetTransportTaskQuestType(int val)
    {
        TaskData.SetInt("TaskTransportQuestType", val);
        PlayerPrefs.SetInt("TransportQuestType", val);
    }

    public static int GetTransportTaskStartId()
    {
        // PlayerPrefs is read only on the first call after a reset; later calls return tempStartId
        // until a setter clears cached.
        if (!cached)
        {
            tempStartId = PlayerPrefs.GetInt(TransportStartId, -1);
            cached = true;
        }
        return tempStartId;
    }

    public static void SetTransportTaskStartId(int val)
    {
        PlayerPrefs.SetInt(TransportStartId, val);
        // Clearing cached after the write makes the next GetTransportTaskStartId reload; without
        // it, the old id would keep being returned.
        cached = false;
    }

    /// <summary>
    /// The value is stored under the transport destination key; only a non-negative id also updates
    /// CharacterMoveLastId, so passing -1 keeps the last real destination for
    /// GetCharacterMoveDestId.
    /// </summary>
    public static void SetCharacterMoveDestId(int val)
    {
        PlayerPrefs.SetInt(TransportDestId, val);
        if (val >= 0)
        {
            PlayerPrefs.SetInt(CharacterMoveLastId, val);
        }
    }

    public static int GetCharacterMoveDestId()
    {
        // Reads CharacterMoveLastId rather than the key that SetCharacterMoveDestId writes first,
        // so it returns the last non-negative id, or -1 if none was set.
        return PlayerPrefs.GetInt(CharacterMoveLastId, -1);
    }

    public static void DeleteTransportTaskStartId()
    {
        // The cache is cleared along with the key, so the next GetTransportTaskStartId reads the
        // missing key and returns -1.
        cached = false;
        PlayerPrefs.DeleteKey(TransportStartId);
    }

    public static void OnBanditCaught(bool isGold)
    {
        // Only a gold catch with an existing chance value resets that value to 100, which the loot
        // roll turns into about 33.33 percent; without a stored value, the default of 300 in the
        // loot roll stays in force.
        if (isGold && PlayerPrefs.HasKey(NumberTransportLastTask))
        {
            PlayerPrefs.SetString(NumberTransportLastTask, "100");
        }
    }

    public static Coins OnGetTransportQuestLoot()
    {
        // Each gold win stores the chance it just used, so the next chance is a third of it.
        // Trace: with no key, 300 × 0.3333 gives 99.99, which is stored; the next rolls give
        // 33.33, then 11.11, then 3.70, shrinking until the chance falls below 0.1.
        float chanceFactor = 0.3333f;
        float goldChance = (float)Convert.ToDouble(PlayerPrefs.GetString(NumberTransportLastTask, "300")) * chanceFactor;
        // Chances below 0.1 become zero, and Random.Range over 0 to 100 is never below zero, so
        // from then on every roll pays silver until OnBanditCaught or a new value raises the
        // chance.
        if (goldChance < 0.1f)
        {
            goldChance = 0f;
        }
        bool isGold = false;
        int amount = 0;
        // The chance works as a percentage: with 33.33, the draw wins gold when it lands below
        // 33.33 on the 0 to 100 range.
        if (UnityEngine.Random.Range(0f, 100f) < goldChance)
        {
            // The chance is saved only on a gold win, so silver results leave the next gold chance
            // unchanged.
            PlayerPrefs.SetString(NumberTransportLastTask, goldChance.ToString());
            isGold = true;
            // A gold reward is always a single unit, whatever the player's level.
            amount = 1;
        }
        else
        {
            int level = Core.getLevel();
            // Silver grows with the square of the level: level 5 gives 5 × 5 × 40 = 1000, which is
            // passed with 100 to Functions.Round.
            amount = Functions.Round(level * level * 40, 100);
        }
        return new Coins(amount, isGold);
    }

    /// <summary>
    /// Resets quest progress: social skips are set back to 0 and city, transport and character-move
    /// keys are deleted. The transport-loot chance and started-task keys are not touched here.
    /// `cached` is cleared, so GetTransportTaskStartId rereads the deleted start id.
    /// </summary>
    public static void Release()
    {
        cached = false;
        PlayerPrefs.SetInt("FBQuestSkipped", 0);
        PlayerPrefs.SetInt("TWQuestSkipped", 0);
        PlayerPrefs.SetInt("VKQuestSkipped", 0);
        PlayerPrefs.DeleteKey("CharacterCityKey");
        PlayerPrefs.DeleteKey("TransportQuestType");
        PlayerPrefs.DeleteKey(TransportStartId);
        PlayerPrefs.DeleteKey(TransportDestId);
        PlayerPrefs.DeleteKey(CharacterMoveStartId);
        PlayerPrefs.DeleteKey(CharacterMoveDestId);
        PlayerPrefs.DeleteKey(CharacterMoveLastId);
    }
}

/// <summary>
/// The reward value from OnGetTransportQuestLoot; IsGold tells whether Amount is the single gold
/// unit or the level-based silver sum.
/// </summary>
public struct Coins
{
    private int amount;

    private bool isGold;

    public int Amount
    {
        get { return amount; }
        set { amount = value; }
    }

    public bool IsGold
    {
        get { return isGold; }
        set { isGold = value; }
    }

    public Coins(int pAmount, bool pIsGold)
    {
        amount = pAmount;
        isGold = pIsGold;
    }
}

/// <summary>
/// Picture kinds numbered 0 to 3, with -1 for an undefined kind.
/// </summary>
public class TaskPicTypes
{
    public const int Undefined = -1;

    public const int RenderResource = 0;

    public const int RenderStation = 1;

    public const int RenderSpecialContractComposition = 2;

    public const int RenderStationResourceComposition = 3;
}

/// <summary>
/// Statistics codes are grouped in numeric blocks whose Begin and End constants mark each span, and
/// both ends fall inside the group. For example, silver payments use 0 to 49 and gold payments 50
/// to 99, both within 0 to 99. Numbered members such as RailUnlock1 sit just above their Begin
/// value.
/// </summary>
public class StatType
{
    public const int PaymentBegin = 0;

    public const int PaymentSilverBegin = 0;

    public const int PaymentSilverEnd = 49;

    public const int PaymentGoldBegin = 50;

    public const int PaymentGoldEnd = 99;

    public const int PaymentEnd = 99;

    public const int RailUnlockBegin = 100;

    public const int RailUnlock1 = 101;

    public const int RailUnlock2 = 102;

    public const int RailUnlock3 = 103;

    public const int RailUnlock4 = 104;

    public const int RailUnlock5 = 105;

    public const int RailUnlock6 = 106;

    public const int RailUnlock7 = 107;

    public const int RailUnlockEnd = 129;

    public const int RailBuildBegin = 150;

    public const int RailBuild1 = 151;

    public const int RailBuild2 = 152;

    public const int RailBuild3 = 153;

    public const int RailBuild4 = 154;

    public const int RailBuild5 = 155;

    public const int RailBuild6 = 156;

    public const int RailBuild7 = 157;

    public const int RailBuildEnd = 179;

    public const int RailBridge = 180;

    public const int TrainUnlockBegin = 200;

    public const int TrainUnlock1 = 201;

    public const int TrainUnlock2 = 202;

    public const int TrainUnlock3 = 203;

    public const int TrainUnlock4 = 204;

    public const int TrainUnlock5 = 205;

    public const int TrainUnlock6 = 206;

    public const int TrainUnlock7 = 207;

    public const int TrainUnlock8 = 208;

    public const int TrainUnlock9 = 209;

    public const int TrainUnlock10 = 210;

    public const int TrainUnlockEnd = 249;

    public const int TrainBuyBegin = 250;

    public const int TrainBuy1 = 251;

    public const int TrainBuy2 = 252;

    public const int TrainBuy3 = 253;

    public const int TrainBuy4 = 254;

    public const int TrainBuy5 = 255;

    public const int TrainBuy6 = 256;

    public const int TrainBuy7 = 257;

    public const int TrainBuy8 = 258;

    public const int TrainBuy9 = 259;

    public const int TrainBuy10 = 260;

    public const int TrainBuyEnd = 299;

    public const int DecorationBegin = 300;

    public const int DecorationEnd = 399;

    public const int GoodsUnlockBegin = 400;

    public const int GoodsUnlockEnd = 599;

    public const int GoodsSellBegin = 800;

    public const int GoodsSellEnd = 999;

    /// <summary>
    /// City codes fill 1000 to 1099; the upgrade groups start at 1010, 1020, 1030 and 1040, so each
    /// group has ten codes before the next one begins.
    /// </summary>
    public const int CityBegin = 1000;

    public const int CityFortuneteller = 1001;

    public const int CityShopkeeper = 1002;

    public const int CityAirship = 1003;

    public const int CityRename = 1004;

    public const int CityTrader = 1005;

    public const int CityStoreUpgradeBegin = 1010;

    public const int CityTownhallUpgradeBegin = 1020;

    public const int CityAcademyUpgradeBegin = 1030;

    public const int CityShopUpgradeBegin = 1040;

    public const int CityEnd = 1099;

    public const int FriendBegin = 1100;

    public const int FriendAddBonus = 1101;

    public const int FriendBonus = 1102;

    public const int FriendResetBonusLimit = 1103;

    public const int FriendResetRandom = 1104;

    public const int FriendEnd = 1199;

    public const int TerritoryBegin = 1200;

    public const int TerritoryEnd = 1299;

    /// <summary>
    /// The boost block mirrors the payment block: silver uses 1300 to 1349 and gold 1350 to 1399.
    /// </summary>
    public const int BoostBegin = 1300;

    public const int BoostSilverBegin = 1300;

    public const int BoostSilverEnd = 1349;

    public const int BoostGoldBegin = 1350;

    public const int BoostGoldEnd = 1399;

    public const int BoostEnd = 1399;

    public const int CollectionBegin = 1500;

    public const int CollectionEnd = 1999;

    public const int LevelUp = 2000;

    public const int BonusCode = 2100;

    public const int BonusFacebook = 2101;

    public const int BonusTwitter = 2102;

    public const int BonusBird = 2103;

    public const int BonusStationConnect = 2104;

    public const int BonusQuest = 2105;

    public const int BonusRate = 2106;

    public const int BonusClown = 2107;

    public const int BonusVkontakte = 2108;

    /// <summary>
    /// The daily bonuses use 2151 to 2155 of the 2150 to 2159 span, which leaves room for four more
    /// days.
    /// </summary>
    public const int BonusDailyBegin = 2150;

    public const int BonusDaily1 = 2151;

    public const int BonusDaily2 = 2152;

    public const int BonusDaily3 = 2153;

    public const int BonusDaily4 = 2154;

    public const int BonusDaily5 = 2155;

    public const int BonusDailyEnd = 2159;

    public const int BonusChestBegin = 2200;

    public const int BonusChest1 = 2201;

    public const int BonusChest2 = 2202;

    public const int BonusChest3 = 2203;

    public const int BonusChestEnd = 2299;

    public const int AirshipBegin = 2300;

    public const int AirshipReturnBonus = 2301;

    public const int AirshipResourceBonus = 2302;

    public const int AirshipResourceBot = 2303;

    public const int AirshipBot = 2304;

    public const int AirshipEnd = 2399;

    public const int ExtrasBegin = 2400;

    public const int ExtrasRepairAll = 2401;

    public const int ExtrasRestartAllContracts = 2402;

    public const int ExtrasSellAllGoods = 2403;

    public const int ExtrasForceContract = 2404;

    public const int ExtrasStopContract = 2405;

    public const int ExtrasSkipQuest = 2406;

    public const int ExtrasEnd = 2499;

    public const int SessionTime = 2500;

    public const int OfferWindowReward = 2501;

    public const int SessionTimeCorrected = 2502;

    public const int SilverHammerBought = 2600;

    public const int GoldHammerBought = 2601;

    public const int GetHoods = 2602;

    public const int LogInFB = 2700;

    public const int LogInTW = 2701;

    public const int DailyScreenshot = 2702;

    public const int TwitterBackground = 2703;

    public const int LogInVK = 2704;

    public const int BanditsGold = 2800;

    public const int BanditsSilver = 2801;

    public const int BanditsMoneyBack = 2802;

    public const int RouletteSheriffStar = 2900;

    public const int RouletteGold = 2901;

    public const int RouletteSilver = 2902;

    public const int RouletteBoost = 2903;

    public const int RouletteCollection = 2904;

    public const int RouletteDecoration = 2905;

    public const int RouletteTrain = 2906;

    public const int RouletteExperience = 2907;

    public const int SpecialOffer = 3000;

    public const int TrollBonus = 3100;

    public const int AchievementBonusSilver = 3200;

    public const int AchievementBonusExperience = 3201;

    public const int AchievementBonusGold = 3202;

    public const int BossActionSilver = 3300;

    public const int BossActionGold = 3301;

    public const int ThanksgivingActionGold = 3500;
}

/// <summary>
/// Four controller states, numbered 0 to 3 with no undefined value.
/// </summary>
public class TaskControllerState
{
    public const int RequiredState = 0;

    public const int NotRequiredState = 1;

    public const int InActiveState = 2;

    public const int GuestState = 3;
}

/// <summary>
/// Numbered from 1, with Undefined as 3 rather than the -1 that the other Undefined constants here
/// use.
/// </summary>
public class TaskDialogState
{
    public const int TaskBegan = 1;

    public const int TaskDone = 2;

    public const int Undefined = 3;
}

/// <summary>
/// The values for one level-up; exp is a long field, but the constructor takes an int, so values
/// beyond the int range can only be set on the field directly.
/// </summary>
public struct LevelUpInfo
{
    public int level;

    public int money;

    public int gold;

    public long exp;

    public LevelUpInfo(int _level, int _money, int _gold, int _exp)
    {
        level = _level;
        money = _money;
        gold = _gold;
        exp = _exp;
    }
}
