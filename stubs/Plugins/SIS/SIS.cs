// Stand-in for the Simple IAP System plug-in (SIS, over Unibill): billing answers unpaid, every purchase fails.
using System;
using UnityEngine;

namespace SIS
{
    public enum IAPType { Consumable, NonConsumable, Subscription, Item }

    public static class IAPManager
    {
        public static event Action<string> inventoryRequestFailedEvent;
        public static event Action<string> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;

        public static void PurchaseConsumableProduct(string id)
        {
            Debug.Log("[Billing] purchase of " + id + " failed: billing is not available");
            if (purchaseFailedEvent != null) purchaseFailedEvent("Purchase failed: billing is not available");
        }

        public static void RestoreTransactions() { Debug.Log("[Billing] nothing to restore: billing is not available"); }

        // Test hook, for the tests' own calls only: the store reports `id` as paid.
        public static void SucceedPurchaseForTest(string id)
        {
            Unibiller.RecordPurchase(id);
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(id);
        }
    }

    public class IAPItem : MonoBehaviour
    {
        public string productId;
        public IAPType type;
        public bool purchased { get; private set; }
        public void Purchased(bool state) { purchased = state; }
        // The item's buy button (and UI_AutoIAP's "Purchase" message).
        public void Purchase() { IAPManager.PurchaseConsumableProduct(productId); }
    }

    public class ShopManager : MonoBehaviour
    {
        public static event Action<string> itemSelectedEvent;
        public static event Action<string> itemDeselectedEvent;

        public static ShopManager GetInstance() { return FindObjectOfType<ShopManager>(); }

        public static IAPItem GetIAPItem(string id)
        {
            var shop = GetInstance();
            return shop == null ? null : Array.Find(shop.GetComponentsInChildren<IAPItem>(true), i => i.productId == id);
        }
    }
}
