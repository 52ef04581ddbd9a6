// Stand-in for the Unibill billing plug-in: no store here, so no item is offered and nothing is paid for (counts stay 0).
using UnityEngine;

public class PurchasableItem
{
    public string localizedPriceString;
}

public static class Unibiller
{
    // Unibill keeps its purchase record on the device.
    const string Prefix = "unibill.purchases.";

    public static int GetPurchaseCount(string id) { return PlayerPrefs.GetInt(Prefix + id, 0); }

    public static PurchasableItem GetPurchasableItemById(string id) { return null; }

    // Only SIS's test hook comes here.
    internal static void RecordPurchase(string id) { PlayerPrefs.SetInt(Prefix + id, GetPurchaseCount(id) + 1); }
}
