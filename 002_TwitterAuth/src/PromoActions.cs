/*
 * Static helpers and constants for the seasonal promo events: each event's item ids, required loot
 * counts and texture paths, plus the logic that reads and writes event progress. Most progress
 * lives in PlayerPrefs under string keys, so it survives restarts until a Release method deletes
 * it, while two flags live only in static fields for the current run. Drop-chance methods read the
 * player's current extra-loot count through Core.getAdditionalLoot and turn it into a percent that
 * falls as the count grows. CanBuy methods compare those counts with a decoration's price, and the
 * matching Buy methods subtract the same amounts. Callers are expected to check CanBuy before
 * calling Buy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, so no instance of this component holds state and callers use the class
/// name directly.
/// </summary>
public class PromoActions : MonoBehaviour
{
    /// <summary>
    /// Kept in memory only and not written to PlayerPrefs, so it starts false on each run until
    /// OnNewQuest or the property sets it.
    /// </summary>
    private static bool isIndependentDayActionActive;
    /// <summary>
    /// In-memory flag behind IsTripleDiscount; like the flag above, it is not stored between runs.
    /// </summary>
    private static bool isTripleDiscount;

    /// <summary>
    /// OnNewQuest sets this to true; the shown code never sets it back to false.
    /// </summary>
    public static bool IsIndependentDayActionActive
    {
        get { return isIndependentDayActionActive; }
        set { isIndependentDayActionActive = value; }
    }

    public const int foolsDecorId = 26;               //акционный декор в апрельском дне дурака
    public const int foolsTrainId = 11;              //номер акционного поезда в апрельском дне дурака
    public const int foolsFancyId = 92;   //акционное украшение в апрельском дне дурака

    /// <summary>
    /// The AddLoot constants give how many of each loot type an event decoration costs; the
    /// matching CanBuy and Buy methods use them as thresholds and as amounts to subtract.
    /// </summary>
    public const int GroundhogDecor = 107;                          //украшение  2 февраля
    public const int GroundhogDecorAddLoot1 = 30;
    public const int ValentineDayDecor = 108;
    public const int ValentineDayDecorAddLoot1 = 30;
    public const int ValentineDayDecorAddLoot2 = 30;

    public const int FirstSpringDayDecor = 109;            //первый день весны
    public const int FirstSpringDayDecorAddLoot2 = 100;
    public const int PatrickDayDecor = 110;            //день св. патрика
    public const int PatrickDayDecorAddLoot2 = 100;
    public const int AprilFoolsDayDecor = 111;            //день дурака
    public const int AprilFoolsDayDecorAddLoot1 = 100;
    /// <summary>
    /// Texture paths are relative resource paths, passed to a texture loader to pick the loot icon.
    /// </summary>
    public const string AprilFoolsDayLoot_1PicPath = "GUI/task/ActFooldDay/Star";
    public const string AprilFoolsDayLoot_2PicPath = "GUI/task/ActFooldDay/hammer1";
    public const string AprilFoolsDayLoot_3PicPath = "GUI/task/ActFooldDay/hammer2";
    public const int VictoryDayDecor = 112;            //день победы
    public const int VictoryDayDecorAddLoot1 = 100;
    public const string VictoryDayLoot_1PicPath = "GUI/task/ActVictoryDay/Ribbon";

    public const int FathersDayDecor = 93;
    public const int FathersDayDecorAddLoot1 = 50;

    public const string FathersDayLoot_1PicPath = "GUI/task/ActionFathersDay/Hat";

    /// <summary>
    /// Also the divisor in GetIndependentDayLootDropChance, so collecting this many makes the
    /// non-gold drop chance fall to about 0.5 percent.
    /// </summary>
    public const int IndependentDayDecorAddLoot1 = 50;
    public const int NewYearDecor = 106;

    public const int EXCAVATIONS_DECOR = 95;
    public const int BONUS_INDEPENDENCE_DECOR = 94;
    /// <summary>
    /// Count of quest steps in the independence day event; the step counter itself is kept under
    /// IndependentDayStepKey.
    /// </summary>
    public const int INDEPENDENT_DAY_STEPS = 4;
    /// <summary>
    /// PlayerPrefs key for the independence day step counter; changing the string would lose
    /// players' saved progress.
    /// </summary>
    public const string IndependentDayStepKey = "IndependentDayStepKey";
    public const string IndependentDayLoot_1PicPath = "GUI/task/ActionIndependenceDay/Firework"; // fireworks

    public const string additionalLootPicPath = "GUI/task/ActHotDog/HotDog"; // хот-дог

    /// <summary>
    /// PlayerPrefs key name; the two constants below are in minutes while the Santa and snowdrift
    /// intervals are in seconds.
    /// </summary>
    public const string birdPackAppearTimeKey = "birdPacksTimeKey";         //ключ на вермя появления дополнительных птичек в посылках
    public const double START_PACK_TIME = 15;                        //стартовое время в минутах
    public const double INTERVAL_PACK_TIME = 180;                    //интервал шанса в минутах на дополнительную птичку

    public const float INTERVAL_SANTA_TIME = 300.0f;                          //интервал появления санты в секундах
    /// <summary>
    /// Evaluates to 180 seconds.
    /// </summary>
    public const float INTERVAL_SNOWDRIFT_TIME = 3 * 60;          //3 минуты на сборку снежка

    public const int HotDogDecoration = 96;    //хотдоги
    public const int RequiredHotDogCount = 50;     //требуемое число хотдогов
    /// <summary>
    /// Evaluates to 300 seconds, the same span as INTERVAL_SANTA_TIME.
    /// </summary>
    public const double INTERVAL_SPECTACLE_TIME = 5 * 60;     // спектакль: 5 минут
    //Астрологический лабиритн
    public const int needGoldLoot_1 = 10;
    public const int needGoldLoot_2 = 10;
    public const int needSilverLoot_1 = 1;
    public const int needSilverLoot_2 = 2;

    public const int goldReward = 1;
    public const int silverReward = 1000;


    /// <summary>
    /// Stores a comma-separated list of city ids, for example "3,7,9", read and written by the
    /// Elvis day city methods.
    /// </summary>
    public const string ElvisDayUsedCitiesKey = "ElvisDayUsedCitiesKey";      //список уже использованных городов
    public const string ElvisDayStepKey = "ElvisDayStepKey";           //количество побед игрока в данной сессии
    public const string BonusCityKey_1 = "BonusCityKey_1";
    public const string BonusCityKey_2 = "BonusCityKey_2";
    public const string BonusCityKey_3 = "BonusCityKey_3";

    /// <summary>
    /// Total number of wins for the Elvis day event, to be compared with the count returned by
    /// GetElvisDayStep.
    /// </summary>
    public const int ELVIS_TOTAL_STEP_COUNT = 3;  //всего три победы


    public const int FirstGrandparentDecor = 101;                          //первое украшение
    public const int SecondGrandparentDecor = 102;                          //второе украшение

    /// <summary>
    /// A zero requirement means CanBuyFirstDecor passes for that loot type whenever the stored
    /// count is zero or more, and BuyFirstDecor subtracts nothing from it.
    /// </summary>
    public const int FirstDecorMittens = 0;
    public const int FirstDecorScarf = 10;
    public const int FirstDecorSocks = 20;

    public const int SecondDecorMittens = 10;
    public const int SecondDecorScarf = 10;
    public const int SecondDecorSocks = 20;

    /// <summary>
    /// Prices for the gold offer; BuyGold takes socks from loot1, scarf from loot2 and mittens from
    /// loot3, the same slot order as the decoration prices above.
    /// </summary>
    public const int GoldMittens = 5;
    public const int GoldScarf = 20;
    public const int GoldSocks = 0;

    public const string GrandparentsDayLoot_1PicPath = "GUI/task/ActGrandDay/Socks";              //носок
    public const string GrandparentsDayLoot_2PicPath = "GUI/task/ActGrandDay/Scarf";             //шарф
    public const string GrandparentsDayLoot_3PicPath = "GUI/task/ActGrandDay/Mittens";             //перчатки

    /// <summary>
    /// Caches the price worked out by GetGrandSaleBuyItemsCost so it stays fixed for the rest of
    /// the sale.
    /// </summary>
    private const string GrandBuyPriceKey = "GrandBuyPriceKey";
    private const string grandparentsStepKey = "grandparentsStepKey";                                               //ключ последнего этапа
    private const string grandparentsItemBoughtKey = "grandparentsItemBoughtKey";                                              //ключ, по которому отмечаем, что мы уже купили декор




    public const int FirstTDSaleDecorAddLoot1 = 50;            //для первого декора
    public const int FirstTDSaleDecorAddLoot2 = 40;
    public const int GoldTDSaleDecorAddLoot1 = 50;           //для голда
    public const int GoldTDSaleDecorAddLoot2 = 60;
    /// <summary>
    /// The thanksgiving gold purchase in BuyThanksgivingDaySaleGold passes 5 to Core.addGold.
    /// </summary>
    public const int GoldTDSaleCount = 5;                    //голда будет в 5 раз больше

    public const int ThanksgivingDecor = 105;                          //украшение
    private const string ThanksgivingBuyPriceKey = "ThanksgivingBuyPriceKey";
    private const string thanksgivingStepKey = "grandparentsStepKey";                                               //ключ последнего этапа
    private const string thanksgivingItemBoughtKey = "grandparentsItemBoughtKey";                                              //ключ, по которому отмечаем, что мы уже купили декор




    /// <summary>
    /// Candies are counted in loot3, and giveBroomToWitch offers this decoration when the candy
    /// count reaches this cost.
    /// </summary>
    public const int HalloweenDecor = 104;                          //украшение
    public const int HalloweenDecorCost = 50;                       //стоимость конфет
    public const string HalloweenGirlTexturePath = "GUI/task/ActHelloweenDay/witch";
    public const string HalloweenSilverBroomTexturePath = "GUI/task/ActHelloweenDay/Broomstick";
    public const string HalloweenGoldBroomTexturePath = "GUI/task/ActHelloweenDay/Broomstick_magic";
    public const string HalloweenCandyTexturePath = "GUI/task/ActHelloweenDay/Candy";
    public const string HalloweenGhost = "GUI/task/ActHelloweenDay/ghost_02";

    public const int RedsDecor = 103;                            //украшение красных  

    /// <summary>
    /// PlayerPrefs keys that ReleasePromoActions deletes at the end of the event.
    /// </summary>
    public const string RedsResQuestCount_1 = "redsResQuestCount_1";
    public const string RedsResQuestCount_2 = "redsResQuestCount_2";

    /// <summary>
    /// Reds decoration prices: feathers come from loot1, the items named Brevnos from loot2 and
    /// skins from loot3.
    /// </summary>
    public const int DecorFeathers = 45;                    //перья
    public const int DecorBrevnos = 25;         //бревна
    public const int DecorSkins = 20;           //шкуры 
    public const string featherLootPicPath = "GUI/task/ActRedsDay/Feather";
    public const string brevnoLootPicPath = "GUI/task/ActRedsDay/Wood";

    public const string RedsSaleDayLoot_1PicPath = "GUI/task/ActRedsDay/Feather"; //перья
    public const string RedsSaleDayLoot_2PicPath = "GUI/task/ActRedsDay/Wood";    //бревна
    public const string RedsSaleDayLoot_3PicPath = "GUI/task/ActRedsDay/Leather"; //кожа





    /// <summary>
    /// Public mutable static; any script can set it, and it resets to false on each run.
    /// </summary>
    public static bool isSpringSaleDone = false;

    /// <summary>
    /// Empty by default; other scripts can assign icon names here at run time.
    /// </summary>
    public static string LootTextureName1 = string.Empty;
    public static string LootTextureName2 = string.Empty;
    public static string LootTextureName3 = string.Empty;



    // ------------- МЕТОДЫ ДЛЯ РАСЧЕТА РАУНДА НА ОСНОВЕ КОЛИЧЕСТВА выпавшего лута --------------------//
    // -----------------------------------------------------------------------------------------------//
    public static int GetRound(int baseNum)
    {
        // Sorts a loot count into rounds 0 to 3 by upper bounds 10, 25 and 40. For example, 10
        // gives 0, 11 and 25 give 1, 26 and 40 give 2, and 41 or more give 3. Zero and negative
        // counts give 0.
        if (baseNum <= 10)
        {
            return 0;
        }
        else if (baseNum <= 25)
        {
            return 1;
        }
        else if (baseNum <= 40)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }
    // -----------------КОНЕЦ БЛОКА----------------------------//
    // ----------------ИГРА ДНЯ НЭЗАВИСИМОСТИ---------------------------//
    public static int GetIndependentDayActionStep()
    {
        // Defaults to 0 when the key was never saved or was deleted, so a fresh player starts at
        // step 0.
        int step = PlayerPrefs.GetInt(IndependentDayStepKey, 0);
        ESDebug.Log("Independent day step = " + step);
        return step;
    }

    public static void SetIndependentDayActionStep(int newStep)
    {
        ESDebug.Log("SetIndependentDayActionStep : " + newStep);
        // PlayerPrefs keeps the value in memory and writes it to disk on a normal quit or an
        // explicit PlayerPrefs.Save.
        PlayerPrefs.SetInt(IndependentDayStepKey, newStep);
    }

    public static void OnNewQuest(bool increaseStep)
    {
        // Read before any increment, so when increaseStep is false the current stored step is sent
        // unchanged.
        int step = GetIndependentDayActionStep();

        // Marks the event active for this run as a side effect of any new quest, whether or not
        // the step advances.
        IsIndependentDayActionActive = true;

        if (increaseStep == true)
        {
            step++;
            // Saves the incremented step at once, so if no TaskController is found the step has
            // still advanced.
            SetIndependentDayActionStep(step);
        }

        // Looked up by object name on each call; if nothing in the scene has that name the
        // notification is skipped.
        GameObject taskController = GameObject.Find("TaskController");

        if (taskController != null)
        {
            // SendMessage calls OnIndependentDayQuestAdded with the step on every script of that
            // object; with the default options Unity logs an error if none of them has the method.
            taskController.SendMessage("OnIndependentDayQuestAdded", step);
        }
    }

    public static float GetIndependentDayLootDropChance(bool isGold)
    {
        // Uses the loot1 count, so the chance goes down as the player collects more of this loot.
        float loot = Core.getAdditionalLoot("loot1");
        float chance = 0.0f;

        if (isGold == false)
        {
            // Fifth-power falloff: 0 loot gives 100 percent, 25 loot gives 100 / (1 + 200 × 0.5^5)
            // = 100 / 7.25, about 13.8 percent, and 50 loot gives 100 / 201, about 0.5 percent.
            chance = 100.0f / (1 + 200 * Mathf.Pow(loot / IndependentDayDecorAddLoot1, 5));
        }
        else
        {
            // Gold branch falls off linearly: 20 loot gives 100 / (1 + 1) = 50 percent.
            chance = 100.0f / (1 + 0.05f * loot);
        }

        return chance;
    }

    // -----------ИГРА ДНЯ НЭЗАВИСИМОСТИ КОНЕЦ БЛОКА--------------------//

    // ---------ИГРА ДНЯ ХОТ-ДОГА БЛОК----------//
    public static float GetHotDogDayLootDropChance(bool isGold, int typeBird)
    {
        // The overload without a loot name is used here; the value is the count in the feeders, as
        // the existing comment says.
        float loot = Core.getAdditionalLoot();   // количество лута в кормушках
        float chance = 0.0f;

        if (isGold == false)
        {
            // Cubic falloff: 10 loot gives 100 / (1 + 2.5), about 28.6 percent.
            chance = 100.0f / (1 + 0.0025f * loot * loot * loot);
        }
        else
        {
            // Falls off as loot to the power 1.5: 16 loot gives 100 / (1 + 0.05 × 16 × 4) = 100 /
            // 4.2, about 23.8 percent.
            chance = 100.0f / (1 + 0.05f * loot * Mathf.Sqrt(loot));
        }

        return chance;
    }

    // ---------ИГРА ДНЯ ХОТ-ДОГА КОНЕЦ БЛОКА----------//


    //--------------ДОБЫЧА ПЕРВОГО ВЕЩЕСТВА--------------//
    public static void OnSetBonusForCity(string key, int cityId)
    {
        // Stored through TaskData instead of PlayerPrefs, so ReleasePromoActions does not clear
        // these bonus city entries.
        TaskData.SetInt(key, cityId);
    }

    public static int OnGetCityForBonus(string key)             //определить город для бонуса
    {
        // Returns -1 when no city has been set under the key.
        return TaskData.GetInt(key, -1);
    }

    public static List<int> GetUsedCitiesForElvisAction()   //получить список использованных городов
    {
        // An empty or missing entry takes the else branch and yields an empty list, never null.
        string text = PlayerPrefs.GetString(PromoActions.ElvisDayUsedCitiesKey, string.Empty);

        if (!string.IsNullOrEmpty(text))
        {
            // Items that fail to parse as integers, such as empty pieces from a trailing comma,
            // are skipped silently by the TryParse check below.
            string[] stringIds = text.Split(new char[] { ',' });

            List<int> cityIds = new List<int>();

            for (int i = 0; i < stringIds.Length; i++)
            {
                int id;

                if (int.TryParse(stringIds[i], out id) == true)
                {
                    cityIds.Add(id);
                }
            }

            return cityIds;
        }
        else
        {
            // A new list is built on every call, so changing the returned list does not change
            // what is stored until OnAddCityUsed writes it back.
            return new List<int>(); // empty list
        }
    }

    public static void ReleaseUsedCities()                                 //сброс списка городов
    {
        PlayerPrefs.DeleteKey(ElvisDayUsedCitiesKey);
    }

    public static void OnAddCityUsed(int newId)                   //обозначить, что найден еще один город
    {
        // The id is added without a check for duplicates, so adding the same city twice stores it
        // twice.
        List<int> list = GetUsedCitiesForElvisAction();
        list.Add(newId);

        // Rebuilds the whole string with commas only between ids: an empty list plus 9 gives "9",
        // and "3,7" plus 9 gives "3,7,9".
        string str = string.Empty;

        foreach (int id in list)
        {
            if (str.Length > 0)
            {
                str += ",";
            }

            str += id.ToString();
        }

        PlayerPrefs.SetString(PromoActions.ElvisDayUsedCitiesKey, str);
    }

    public static int GetElvisDayStep()             //получить количество побед
    {
        // Win count defaults to 0 and is cleared by ReleasePromoActions.
        return PlayerPrefs.GetInt(PromoActions.ElvisDayStepKey, 0);
    }

    public static void SetElvisDayStep(int step)    //обозначить количество побед
    {
        PlayerPrefs.SetInt(PromoActions.ElvisDayStepKey, step);
    }

    //--------------КОНЕЦ БЛОКА--------------//



    // ----------ДЕНЬ БАБУШЕК И ДЕДУШЕК---------//
    public static int GetGrandSaleBuyItemsCost()
    {
        // A stored price above zero is reused, so the price is fixed at the first call and stays
        // until ReleaseGrandSale deletes the key. A stored value of zero or below counts as absent
        // and is worked out again.
        if (PlayerPrefs.GetInt(PromoActions.GrandBuyPriceKey, 0) > 0)
        {
            return PlayerPrefs.GetInt(PromoActions.GrandBuyPriceKey, 0);
        }
        else
        {
            // Missing amounts against fixed totals of 20, 20 and 10. A loot count above its total
            // makes that term negative and lowers the sum.
            int first = 20 - Core.getAdditionalLoot("loot1");
            int second = 20 - Core.getAdditionalLoot("loot2");
            int third = 10 - Core.getAdditionalLoot("loot3");

            int neededSum = first + second + third;

            // The price is at least the player's gold plus 5. For example, loot 5, 12 and 10 give
            // 15 + 8 + 0 = 23; with 30 gold the price is max(35, 23) = 35.
            int resultPrice = Mathf.Max((int)Core.getGold() + 5, neededSum);

            // Written only on this branch, which fixes the price for later calls.
            PlayerPrefs.SetInt(PromoActions.GrandBuyPriceKey, resultPrice);

            return resultPrice;
        }
    }

    /// <summary>
    /// Subtracts by adding negative amounts and does not check the balance itself; callers confirm
    /// it first with CanBuyFirstDecor.
    /// </summary>
    public static void BuyFirstDecor()
    {
        Core.addAdditionalLoot(0 - PromoActions.FirstDecorSocks, "loot1");
        Core.addAdditionalLoot(0 - PromoActions.FirstDecorScarf, "loot2");
        Core.addAdditionalLoot(0 - PromoActions.FirstDecorMittens, "loot3");
    }

    public static void BuySecondDecor()
    {
        Core.addAdditionalLoot(0 - PromoActions.SecondDecorSocks, "loot1");
        Core.addAdditionalLoot(0 - PromoActions.SecondDecorScarf, "loot2");
        Core.addAdditionalLoot(0 - PromoActions.SecondDecorMittens, "loot3");
    }

    /// <summary>
    /// Takes the gold offer's price, for example 20 from loot2 and 5 from loot3, and 0 from loot1
    /// because GoldSocks is zero.
    /// </summary>
    public static void BuyGold()
    {
        Core.addAdditionalLoot(0 - PromoActions.GoldSocks, "loot1");
        Core.addAdditionalLoot(0 - PromoActions.GoldScarf, "loot2");
        Core.addAdditionalLoot(0 - PromoActions.GoldMittens, "loot3");
    }

    public static void BuyValentineDecor()
    {
        Core.addAdditionalLoot(0 - PromoActions.ValentineDayDecorAddLoot1, "loot1");
        Core.addAdditionalLoot(0 - PromoActions.ValentineDayDecorAddLoot2, "loot2");
    }

    public static void BuyFirstSpringDayDecor()
    {
        Core.addAdditionalLoot(0 - PromoActions.FirstSpringDayDecorAddLoot2, "loot2");
    }

    public static void BuyPatrickDayDecor()
    {
        Core.addAdditionalLoot(0 - PromoActions.PatrickDayDecorAddLoot2, "loot2");
    }

    public static void BuyAprilFoolsDayDecor()
    {
        Core.addAdditionalLoot(0 - PromoActions.AprilFoolsDayDecorAddLoot1, "loot1");
    }

    public static void BuyVictoryDayDecor()
    {
        Core.addAdditionalLoot(0 - PromoActions.VictoryDayDecorAddLoot1, "loot1");
    }

    /// <summary>
    /// General form of the Buy methods with prices passed in; CanBuyLootDecor with the same three
    /// values is the matching check.
    /// </summary>
    public static void BuyLootDecor(int loot_1, int loot_2, int loot_3)
    {
        Core.addAdditionalLoot(0 - loot_1, "loot1");
        Core.addAdditionalLoot(0 - loot_2, "loot2");
        Core.addAdditionalLoot(0 - loot_3, "loot3");
    }

    /// <summary>
    /// Each difference is the amount still missing, and zero or less means that loot type is
    /// covered.
    /// </summary>
    public static bool CanBuyLootDecor(int loot_1, int loot_2, int loot_3)
    {
        int first = loot_1 - Core.getAdditionalLoot("loot1");
        int second = loot_2 - Core.getAdditionalLoot("loot2");
        int third = loot_3 - Core.getAdditionalLoot("loot3");

        // Affordable only when all three types are covered. For example, prices 10, 0 and 5
        // against counts 12, 0 and 4 leave the third at 1, so this returns false.
        if (first <= 0 && second <= 0 && third <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same check as CanBuyLootDecor with the first decoration's prices of 20 socks, 10 scarves and
    /// 0 mittens.
    /// </summary>
    public static bool CanBuyFirstDecor()
    {
        int first = PromoActions.FirstDecorSocks - Core.getAdditionalLoot("loot1");
        int second = PromoActions.FirstDecorScarf - Core.getAdditionalLoot("loot2");
        int third = PromoActions.FirstDecorMittens - Core.getAdditionalLoot("loot3");

        if (first <= 0 && second <= 0 && third <= 0)
        {
            return true;
        }

        return false;
    }

    public static bool CanBuyValentineDecor()
    {
        int first = PromoActions.ValentineDayDecorAddLoot1 - Core.getAdditionalLoot("loot1");
        int second = PromoActions.ValentineDayDecorAddLoot2 - Core.getAdditionalLoot("loot2");

        if (first <= 0 && second <= 0)
        {
            return true;
        }

        return false;
    }

    public static bool CanBuyFirstSprigDayDecor()
    {
        int first = PromoActions.FirstSpringDayDecorAddLoot2 - Core.getAdditionalLoot("loot2");

        if (first <= 0)
        {
            return true;
        }

        return false;
    }

    public static bool CanBuyPatrickDayDecor()
    {
        int first = PromoActions.PatrickDayDecorAddLoot2 - Core.getAdditionalLoot("loot2");

        if (first <= 0)
        {
            return true;
        }

        return false;
    }

    public static bool CanBuyAprilFoolsDayDecor()
    {
        int first = PromoActions.AprilFoolsDayDecorAddLoot1 - Core.getAdditionalLoot("loot1");

        if (first <= 0)
        {
            return true;
        }

        return false;
    }

    public static bool CanBuyVictoryDayDecor()
    {
        int first = PromoActions.VictoryDayDecorAddLoot1 - Core.getAdditionalLoot("loot1");

        if (first <= 0)
        {
            return true;
        }

        return false;
    }

    public static bool CanBuySecondDecor()
    {
        int first = PromoActions.SecondDecorSocks - Core.getAdditionalLoot("loot1");
        int second = PromoActions.SecondDecorScarf - Core.getAdditionalLoot("loot2");
        int third = PromoActions.SecondDecorMittens - Core.getAdditionalLoot("loot3");

        if (first <= 0 && second <= 0 && third <= 0)
        {
            return true;
        }

        return false;
    }

    public static bool CanBuyGold()
    {
        int first = PromoActions.GoldSocks - Core.getAdditionalLoot("loot1");
        int second = PromoActions.GoldScarf - Core.getAdditionalLoot("loot2");
        int third = PromoActions.GoldMittens - Core.getAdditionalLoot("loot3");

        if (first <= 0 && second <= 0 && third <= 0)
        {
            return true;
        }

        return false;
    }

    public static bool IsGrandparentsLastStep()
    {
        // The step flag is stored as 1 for set; a missing key reads as 0 and counts as not set.
        return PlayerPrefs.GetInt(PromoActions.grandparentsStepKey, 0) == 1;
    }

    public static void SetGrandparentsLastStep()
    {
        PlayerPrefs.SetInt(PromoActions.grandparentsStepKey, 1);
    }

    public static bool IsGrandparentsItemsBought()
    {
        return PlayerPrefs.GetInt(PromoActions.grandparentsItemBoughtKey, 0) == 1;
    }

    public static void SetGrandparentsItemsBought()
    {
        PlayerPrefs.SetInt(PromoActions.grandparentsItemBoughtKey, 1);
    }

    /// <summary>
    /// Deletes the step flag, the cached price and the bought flag, so the next
    /// GetGrandSaleBuyItemsCost works out a new price.
    /// </summary>
    public static void ReleaseGrandSale()
    {
        PlayerPrefs.DeleteKey(PromoActions.grandparentsStepKey);
        PlayerPrefs.DeleteKey(PromoActions.GrandBuyPriceKey);
        PlayerPrefs.DeleteKey(PromoActions.grandparentsItemBoughtKey);
    }

    // ------------ДЕНЬ БАБУШЕК И ДЕДУШЕК-------//

    //-----------THANKSGIVING SALE-----------//
    public static int GetThanksgivingSaleBuyItemsCost()
    {
        // Same caching as the grandparents price: a stored positive value is returned unchanged
        // until ReleasehanksgivingSale deletes it.
        if (PlayerPrefs.GetInt(PromoActions.ThanksgivingBuyPriceKey, 0) > 0)
        {
            return PlayerPrefs.GetInt(PromoActions.ThanksgivingBuyPriceKey, 0);
        }
        else
        {
            // Missing amounts against the first thanksgiving decoration's prices of 50 and 40.
            int first = FirstTDSaleDecorAddLoot1 - Core.getAdditionalLoot("loot1");
            int second = FirstTDSaleDecorAddLoot2 - Core.getAdditionalLoot("loot2");

            int neededSum = first + second;

            // Floor of the player's gold plus 5. For example, loot 10 and 40 give 40 + 0 = 40;
            // with 50 gold the price is 55.
            int resultPrice = Mathf.Max((int)Core.getGold() + 5, neededSum);

            PlayerPrefs.SetInt(PromoActions.ThanksgivingBuyPriceKey, resultPrice);

            return resultPrice;
        }
    }

    /// <summary>
    /// Takes the loot without checking the balance; CanBuyThanksgivingDaySaleFirstDecor is the
    /// matching check.
    /// </summary>
    public static void BuyThanksgivingDaySaleFirstDecor()
    {
        Core.addAdditionalLoot(0 - FirstTDSaleDecorAddLoot1, "loot1");
        Core.addAdditionalLoot(0 - FirstTDSaleDecorAddLoot2, "loot2");

        // Marks the purchase right after the loot is taken, so IsThanksgivingItemsBought returns
        // true from then on.
        SetThanksgivingItemsBought();
    }

    /// <summary>
    /// Takes 50 from loot1 and 60 from loot2, then calls Core.addGold with the arguments 5 and
    /// 3500; it does not set the bought flag.
    /// </summary>
    public static void BuyThanksgivingDaySaleGold()
    {
        Core.addAdditionalLoot(0 - GoldTDSaleDecorAddLoot1, "loot1");
        Core.addAdditionalLoot(0 - GoldTDSaleDecorAddLoot2, "loot2");

        Core.addGold(5, 3500);
    }

    /// <summary>
    /// True only when loot1 is at least 50 and loot2 is at least 40.
    /// </summary>
    public static bool CanBuyThanksgivingDaySaleFirstDecor()
    {
        int first = FirstTDSaleDecorAddLoot1 - Core.getAdditionalLoot("loot1");
        int second = FirstTDSaleDecorAddLoot2 - Core.getAdditionalLoot("loot2");

        if (first <= 0 && second <= 0)
        {
            return true;
        }

        return false;
    }

    public static bool CanBuyThanksgivingDaySaleGold()
    {
        int first = GoldTDSaleDecorAddLoot1 - Core.getAdditionalLoot("loot1");
        int second = GoldTDSaleDecorAddLoot2 - Core.getAdditionalLoot("loot2");

        if (first <= 0 && second <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Read as true only when the stored value is exactly 1, which SetThanksgivingLastStep writes.
    /// </summary>
    public static bool IsThanksgivingLastStep()
    {
        return PlayerPrefs.GetInt(PromoActions.thanksgivingStepKey, 0) == 1;
    }

    public static void SetThanksgivingLastStep()
    {
        PlayerPrefs.SetInt(PromoActions.thanksgivingStepKey, 1);
    }

    public static bool IsThanksgivingItemsBought()
    {
        return PlayerPrefs.GetInt(PromoActions.thanksgivingItemBoughtKey, 0) == 1;
    }

    public static void SetThanksgivingItemsBought()
    {
        PlayerPrefs.SetInt(PromoActions.thanksgivingItemBoughtKey, 1);
    }

    /// <summary>
    /// Deletes the step flag, the cached price and the bought flag for the thanksgiving sale.
    /// </summary>
    public static void ReleasehanksgivingSale()
    {
        PlayerPrefs.DeleteKey(PromoActions.thanksgivingStepKey);
        PlayerPrefs.DeleteKey(PromoActions.ThanksgivingBuyPriceKey);
        PlayerPrefs.DeleteKey(PromoActions.thanksgivingItemBoughtKey);
    }
    //---------THANKSGIVING SALE-------------//

    //---------HELLOWEEN SALE------------//
    public static bool CanBuyPumpkinDecor()        //можно ли купить украшение за конфеты
    {
        // Candies are counted in loot3; with 50 or more this returns true.
        int first = PromoActions.HalloweenDecorCost - Core.getAdditionalLoot("loot3");

        if (first <= 0)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Returns true when a broom was spent and false when none were left. A loot2 broom is always
    /// used before a loot1 broom.
    /// </summary>
    public static bool giveBroomToWitch(Vector3 witchVector3)      //отдать метлу ведьме
    {
        int hammerCount = Core.getAdditionalLoot("loot1");
        int magicCount = Core.getAdditionalLoot("loot2");

        if (magicCount > 0)            //есть золотые метлы
        {
            // The broom is spent before the candy roll, so it is used up whether or not a candy
            // drops.
            Core.addAdditionalLoot(0 - 1, "loot2");

            // Rolls 0 to 100 against a percent chance worked out from the candy count before this
            // candy is added, so each candy makes the next one less likely.
            if (UnityEngine.Random.Range(0.0f, 100.0f) <= PromoActions.GetHalloweenCandyDropChance(true))     //падение конфеты
            {                                                                                                //передан только один лут
                // Shows one falling candy 0.75 units in front of the witch on the z axis; the
                // candy is counted on the next line.
                Functions.fallingStars(1, 0, new Vector3(witchVector3.x, witchVector3.y, witchVector3.z - 0.75f), Core.loadTexture(PromoActions.HalloweenCandyTexturePath));   //падающая конфета
                Core.addAdditionalLoot(1, "loot3");
                // Exact equality opens the dialog only on the candy that brings the count to 50,
                // not on later ones.
                if (Core.getAdditionalLoot("loot3") == 50)                       //накоплено 50 конфет
                {
                    DialogController.ShowBuyDecorationDialog(PromoActions.HalloweenDecor);           //предложить купить украшение
                }
            }

            return true;
        }
        else if (hammerCount > 0)                           //есть обычные метлы
        {
            // Same flow as the gold branch, but the roll uses the non-gold candy chance.
            Core.addAdditionalLoot(0 - 1, "loot1");

            if (UnityEngine.Random.Range(0.0f, 100.0f) <= PromoActions.GetHalloweenCandyDropChance(false))     //падение конфеты
            {                                                                                                //передан только один лут
                Functions.fallingStars(1, 0, new Vector3(witchVector3.x, witchVector3.y, witchVector3.z - 0.75f), Core.loadTexture(PromoActions.HalloweenCandyTexturePath));   //падающая конфета
                Core.addAdditionalLoot(1, "loot3");
                if (Core.getAdditionalLoot("loot3") == 50)                       //накоплено 50 конфет
                {
                    DialogController.ShowBuyDecorationDialog(PromoActions.HalloweenDecor);           //предложить купить украшение
                }
            }

            return true;
        }
        else
        {
            // With no brooms of either kind, nothing is spent and the hammer dialog is shown.
            DialogController.ShowHammerDialog();
        }

        return false;
    }
    //---------HELLOWEEN SALE------------//


    //---------ДЕНЬ КРАСНЫХ---------------//
    public static bool CanBuyRedsDecor()            //можно ли купить украшение красных
    {
        // Reds decoration needs at least 45 loot1, 25 loot2 and 20 loot3 at once.
        int first = PromoActions.DecorFeathers - Core.getAdditionalLoot("loot1");
        int second = PromoActions.DecorBrevnos - Core.getAdditionalLoot("loot2");
        int third = PromoActions.DecorSkins - Core.getAdditionalLoot("loot3");

        if (first <= 0 && second <= 0 && third <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Subtracts without checking; callers check CanBuyRedsDecor first.
    /// </summary>
    public static void BuyRedsDecor()                      //купить украшение красных
    {
        Core.addAdditionalLoot(0 - PromoActions.DecorFeathers, "loot1");
        Core.addAdditionalLoot(0 - PromoActions.DecorBrevnos, "loot2");
        Core.addAdditionalLoot(0 - PromoActions.DecorSkins, "loot3");
    }


    public static float GetNewYearPresentDropChance(bool isGold)
    {
        float loot = Core.getAdditionalLoot("loot1");
        float chance = 0.0f;

        if (isGold == false)
        {
            // Falls off as loot to the power 1.5: 100 loot1 gives 100 / (1 + 0.005 × 100 × 10) =
            // 100 / 6, about 16.7 percent.
            chance = 100.0f / (1 + 0.005f * loot * Mathf.Sqrt(loot));
        }
        else
        {
            // Gold gives a fixed 100 percent chance whatever the count.
            chance = 100.0f;
        }

        return chance;
    }

    /// <summary>
    /// Uses loot1, the feather count, for both branches.
    /// </summary>
    public static float GetRedsDayFeatherDropChance(bool isGold, int typeBird)
    {
        float loot = Core.getAdditionalLoot("loot1");
        float chance = 0.0f;

        if (isGold == false)
        {
            // Cubic falloff: 10 feathers give about 28.6 percent, and 20 give 100 / 21, about 4.8
            // percent.
            chance = 100.0f / (1 + 0.0025f * loot * loot * loot);
        }
        else
        {
            chance = 100.0f / (1 + 0.05f * loot * Mathf.Sqrt(loot));
        }

        return chance;
    }

    /// <summary>
    /// Both branches have a ceiling of 60 percent instead of 100.
    /// </summary>
    public static float GetHalloweenFeatherDropChance(bool isGold)
    {
        float ham = Core.getAdditionalLoot("loot3");
        float gold = Core.getAdditionalLoot("loot2");
        float chance = 0.0f;

        if (isGold == true)
        {
            // Gold uses the sum of loot2 and loot3 cubed: a sum of 10 gives 60 / 3.5, about 17.1
            // percent.
            chance = 60.0f / (1 + 0.0025f * (gold + ham) * (gold + ham) * (gold + ham));
        }
        else
        {
            // Non-gold uses loot3 alone: 4 gives 60 / (1 + 0.05 × 4 × 2) = 60 / 1.4, about 42.9
            // percent.
            chance = 60.0f / (1 + 0.05f * ham * Mathf.Sqrt(ham));
        }

        return chance;
    }

    /// <summary>
    /// Feeds the roll in giveBroomToWitch; both formulas use the loot3 candy count.
    /// </summary>
    public static float GetHalloweenCandyDropChance(bool isGold)
    {
        float loot = Core.getAdditionalLoot("loot3");
        float chance = 0.0f;

        if (isGold == false)
        {
            // Cubic falloff: 4 candies give 100 / 1.16, about 86.2 percent, and 10 give about 28.6
            // percent.
            chance = 100.0f / (1 + 0.0025f * loot * loot * loot);
        }
        else
        {
            // Power 1.5 falloff: 4 candies give about 71.4 percent and 10 give 100 / 2.58, about
            // 38.7 percent. Below about 5 candies this branch is lower than the cubic one, and
            // above that it is higher.
            chance = 100.0f / (1 + 0.05f * loot * Mathf.Sqrt(loot));
        }

        return chance;
    }

    public static float GetRedsDayWoodDropChance()
    {
        float loot = Core.getAdditionalLoot("loot2");

        // Wood count in loot2: 25 gives 100 / (1 + 0.05 × 25 × 5) = 100 / 7.25, about 13.8
        // percent.
        float chance = 100.0f / (1 + 0.05f * loot * Mathf.Sqrt(loot));

        return chance;
    }
    //--------КОНЕЦ БЛОКА--------//

    // --------- ДЕКОР ТРИПЛЭ СКИДКИ на ГОЛД, НЕ на золотые когти ---------- //

    public static bool IsTripleDiscount
    {
        // Backed by the static field isTripleDiscount, which is not stored between runs.
        get { return isTripleDiscount; }
        set { isTripleDiscount = value; }
    }
    // ---------- конец блока ----------- //

    public static void ReleasePromoActions()
    {
        // Clears the Elvis city list and win count, the grandparents step, price and bought flags,
        // and the two reds quest counters.
        ReleaseUsedCities();

        PlayerPrefs.DeleteKey(PromoActions.ElvisDayStepKey);
        PlayerPrefs.DeleteKey(PromoActions.ElvisDayUsedCitiesKey);
        PlayerPrefs.DeleteKey(PromoActions.grandparentsStepKey);
        ReleaseGrandSale();
        // These counters are deleted from PlayerPrefs here, so they are expected to be saved under
        // these keys elsewhere.
        PlayerPrefs.DeleteKey(PromoActions.RedsResQuestCount_1);
        PlayerPrefs.DeleteKey(PromoActions.RedsResQuestCount_2);
    }
}
