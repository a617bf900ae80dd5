using UnityEngine;

// Wish description
// ================
// Wish consist of collection of items + charge of dynamite in predefined amount
// Charge id = -charge - 1

public class WishInfo : MonoBehaviour
{
    public static int getWishIDForCollection(int collId, int itemId)
    {
        // Six item slots per collection; e.g. collection 3, item 2 gives wish id 20.
        return (collId * 6) + itemId;
    }

    public static int getCollectionIdForWish(int wishId)
    {
        return wishId / 6;
    }

    public static int getItemIdForWish(int wishId)
    {
        return wishId % 6;
    }

    public static bool isItemForCharge(int wishId)
    {
        // Negative ids are dynamite charges, keeping them apart from collection ids, which are not
        // negative for non-negative inputs.
        return wishId < 0;
    }

    public static int getChargeForWish(int wishId)
    {
        // Inverse of getWishIDForCharge; e.g. charge 0 maps to -1 and back.
        return -(wishId+1);
    }

    public static int getWishIDForCharge(int charge)
    {
        return - 1 - charge;
    }
}
