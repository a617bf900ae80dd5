/*
 * Holds a fixed table of six purchase packages and computes what each grants once the current sale
 * discount is applied. The parallel arrays are indexed by package number, 0 to
 * GetNumberOfPaymentItems() - 1, and every getter indexes them directly, so any other index
 * throws. UpdatePaymentDiscount picks the active percentage, and the Money and Gold getters add
 * GetSaleQuantity of it to base and bonus separately.
 */
using System.Collections;
using UnityEngine;

public class Bank {
	/// <summary>
	/// Percentage of extra quantity; 0 means no sale. It keeps its last value until
	/// UpdatePaymentDiscount or SetPaymentDiscount changes it.
	/// </summary>
	private static int paymentDiscount = 0;

	private static int elriNix_ratio = 70;

	private static int[] paymentMoneyBase = {
		9000, 18000, 42000, 120000, 300000, 600000
	};

	private static int[] paymentMoneyBonus = {
		0, 3000, 12000, 45000, 150000, 400000
	};

	private static int[] paymentGoldBase = {
		3, 6, 14, 40, 100, 200
	};

	private static int[] paymentGoldBonus = {
		0, 1, 4, 15, 50, 120,
	};

	private static float[] paymentPrice = {
		1.5f, 3f, 7f, 20f, 50f, 100f
	};

	private static float starterKitPrice = 3.99f;

	public static int GetNumberOfPaymentItems() {
		return paymentGoldBase.Length;
	}

	public static void UpdatePaymentDiscount() {
		// Checks news entries in a fixed order and uses the first one found. SpringSale is
		// considered only when PromoActions.isSpringSaleDone is true. If "args" does not parse as
		// an integer, the discount becomes 0.
		Hashtable sale = Core.GetLatestNews("ValentineSaleGold");
		if (sale == null)
			sale = Core.GetLatestNews("CasualGoldSale");
		if (sale == null)
			sale = PromoActions.isSpringSaleDone ? Core.GetLatestNews("SpringSale") : null;
		if (sale == null)
			sale = Core.GetLatestNews("NewIndependentDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("NewFathersDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("NewElvisDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("NewGrandparentsSale");
		if (sale == null)
			sale = Core.GetLatestNews("NewRedsDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("BossDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("HalloweenDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("ThanksgivingDaySale_Old");
		if (sale == null)
			sale = Core.GetLatestNews("old_NewYearSale");
		if (sale == null)
			sale = Core.GetLatestNews("ArtistsMoveDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("old_GroundhogDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("ValentineMoveDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("FirstSpringDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("PatrickDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("AprilFoolsDaySale");
		if (sale == null)
			sale = Core.GetLatestNews("VictoryDaySale1");
		if (sale != null && int.TryParse(sale["args"].ToString(), out paymentDiscount)) {
			//do nothing
		} else {
			paymentDiscount = 0;
		}

		// A recent authorization overrides any sale with 200, which triples amounts: package 0
		// money becomes 9000 + 18000 = 27000.
		if (DataServerCS.AuthorizedRecently())
		{
			paymentDiscount = 200;
		}
	}

	public static int GetPaymentDiscount() {
		return paymentDiscount;
	}

	public static void SetPaymentDiscount(int val) {
		paymentDiscount = val;
	}

	// This is the extra item quantity in purchase offer, added by a discount (paymentDiscount)
	// e.g. GetSaleQuantity(6, 20) = 1, since 20% of 6 is 1.2 -> floors to 1
	public static int GetSaleQuantity(int normalQuantity, int discount) {
		// A zero quantity stays zero under any discount, so package 0's zero bonuses never get the
		// one-item minimum below.
		if (normalQuantity == 0) {
			return 0;
		}
		int saleItem = (int)Mathf.Floor(normalQuantity * discount / 100f);
		// Any nonzero discount grants at least one item: GetSaleQuantity(3, 20) floors 0.6 to 0
		// and returns 1.
		if (discount != 0 && saleItem == 0) {
			saleItem = 1;
		}
		return saleItem;
	}

	public static int GetPaymentMoneyBase(int i) {
		return GetPaymentMoneyBase(i, true);
	}

	public static int GetPaymentMoneyBase(int i, bool includeDiscount) {
		return paymentMoneyBase[i] + (includeDiscount ? GetSaleQuantity(paymentMoneyBase[i], GetPaymentDiscount()) : 0);
	}

	public static int GetPaymentMoneyBonus(int i) {
		return GetPaymentMoneyBonus(i, true);
	}

	public static int GetPaymentMoneyBonus(int i, bool includeDiscount) {
		return paymentMoneyBonus[i] + (includeDiscount ? GetSaleQuantity(paymentMoneyBonus[i], GetPaymentDiscount()) : 0);
	}

	public static int GetPaymentMoney(int i) {
		return GetPaymentMoneyBase(i) + GetPaymentMoneyBonus(i);
	}

	public static int GetPaymentGoldBase(int i) {
		return GetPaymentGoldBase(i, true);
	}

	public static int GetPaymentGoldBase(int i, bool includeDiscount) {
		return paymentGoldBase[i] + (includeDiscount ? GetSaleQuantity(paymentGoldBase[i], GetPaymentDiscount()) : 0);
	}

	public static int GetPaymentGoldBonus(int i) {
		return GetPaymentGoldBonus(i, true);
	}

	public static int GetPaymentGoldBonus(int i, bool includeDiscount) {
		return paymentGoldBonus[i] + (includeDiscount ? GetSaleQuantity(paymentGoldBonus[i], GetPaymentDiscount()) : 0);
	}

	/// <summary>
	/// Base and bonus are rounded separately. Package 1 gold at 20% is 7 + 2 = 9, while discounting
	/// the combined 7 would give 8.
	/// </summary>
	public static int GetPaymentGold(int i) {
		return GetPaymentGoldBase(i) + GetPaymentGoldBonus(i);
	}

	public static float GetPaymentPrice(int i) {
		return paymentPrice[i];
	}

	/// <summary>
	/// Multiplies the price by 70 and truncates: package 0 gives 105, and the starter kit's 279.3
	/// becomes 279.
	/// </summary>
	public static int GetElriNixPaymentPrice(int i) {
		return (int)(elriNix_ratio * paymentPrice[i]);
	}

	public static float GetStarterKitPrice() {
		return starterKitPrice;
	}

	public static int GetElriNixStarterKitPrice() {
		return (int)(elriNix_ratio * starterKitPrice);
	}
}
