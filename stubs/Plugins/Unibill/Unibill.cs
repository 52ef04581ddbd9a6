// Stand-in for the Unibill billing plug-in: no store here, so no item is offered and nothing is paid for (counts stay 0).
using System.Collections.Generic;
using UnityEngine;

public class PurchasableItem
{
    public string localizedPriceString;
}

public static class Unibiller
{
    // The store's record of this device's purchases (a data folder is a device): kept in memory, as no saved file or
    // setting is the store's, so only a test's own call (SIS's test hook) puts a purchase here.
    static readonly Dictionary<string, int> Purchases = new Dictionary<string, int>();

    public static int GetPurchaseCount(string id)
    {
        int n;
        return Purchases.TryGetValue(Application.persistentDataPath + "|" + id, out n) ? n : 0;
    }

    public static PurchasableItem GetPurchasableItemById(string id) { return null; }

    // Only SIS's test hook comes here.
    internal static void RecordPurchase(string id) { Purchases[Application.persistentDataPath + "|" + id] = GetPurchaseCount(id) + 1; }
}
