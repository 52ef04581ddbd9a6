/*
 * Reacts to store events. A successful purchase grants the matching in-game reward, inventory and
 * purchase failures are shown as notifications, and selection changes are only logged when debug
 * is on. OnEnable subscribes and OnDisable unsubscribes the same handlers, so each enable adds one
 * subscription and a disabled listener receives no events.
 */
using UnityEngine;


namespace SIS{
	public class IAPListener : MonoBehaviour {
		public bool debug;
	
		void OnEnable() {
			IAPManager.inventoryRequestFailedEvent += HandleFailedInventory;
			IAPManager.purchaseSucceededEvent += HandleSuccessfulPurchase;
			IAPManager.purchaseFailedEvent += HandleFailedPurchase;
			
			ShopManager.itemSelectedEvent += HandleSelectedItem;
			ShopManager.itemDeselectedEvent += HandleDeselectedItem;
		}
		
		void OnDisable() {
			IAPManager.inventoryRequestFailedEvent -= HandleFailedInventory;
			IAPManager.purchaseSucceededEvent -= HandleSuccessfulPurchase;
			IAPManager.purchaseFailedEvent -= HandleFailedPurchase;
			
			ShopManager.itemSelectedEvent -= HandleSelectedItem;
			ShopManager.itemDeselectedEvent -= HandleDeselectedItem;
		}
		
		/// <summary>
		/// First marks the store item as purchased, but only when a ShopManager instance exists and
		/// the item's type is Item, NonConsumable or Consumable. It then grants the reward by ID;
		/// an ID with no matching case gets only that first step.
		/// </summary>
		public void HandleSuccessfulPurchase(string id) {
			if (debug) 
			{
				Debug.Log("HandleSuccessfulPurchase: " + id);
			}
			
			IAPItem iapItem = null;
			
			if (ShopManager.GetInstance()) 
			{
				iapItem = ShopManager.GetIAPItem(id);
			}			
			
			if (iapItem != null) 
			{
				if (iapItem.type == IAPType.Item || iapItem.type == IAPType.NonConsumable || iapItem.type == IAPType.Consumable) 
				{
					iapItem.Purchased(true);
				}
			}						
						
			switch(id)
			{
				case("gt2_starter_cash"):
					CashPurchased(id);
					break;	
				case("gt2_pro_cash"):
					CashPurchased(id);
					break;	
				case("gt2_all_pro_cash"):
					CashPurchased(id);
					break;	
				case("gt2_platinum_cash"):
					CashPurchased(id);
					break;						
				case("gt2_playbook_all"):
                    UIMenuController_Plays2.UnlockAllPlaysAndUpdateUI();					
					break;
				case("gt2_uniform_pack_1"):
					UniformPurchased(id, "Uniform Pack 1 Purchased");
					break;	
				case("gt2_uniform_pack_2"):
					UniformPurchased(id, "Uniform Pack 2 Purchased");
					break;	
				case("gt2_uniform_pack_3"):
					UniformPurchased(id, "Uniform Pack 3 Purchased");
					break;	
				case("gt2_uniform_pack_4"):
					UniformPurchased(id, "Uniform Pack 4 Purchased");
					break;	
				case("gt2_uniform_pack_5"):
					UniformPurchased(id, "Uniform Pack 5 Purchased");
					break;	
				case("gt2_uniform_pack_6"):
					UniformPurchased(id, "Uniform Pack 6 Purchased");
					break;	
				case("gt2_uniform_pack_7"):
					UniformPurchased(id, "Uniform Pack 7 Purchased");
					break;	
				case("gt2_uniform_pack_8"):
					UniformPurchased(id, "Uniform Pack 8 Purchased");
					break;	
				case("gt2_uniform_pack_9"):
					UniformPurchased(id, "Uniform Pack 9 Purchased");
					break;	
				case("gt2_uniform_pack_10"):
					UniformPurchased(id, "Uniform Pack 10 Purchased");
					break;	
				case("gt2_uniform_pack_11"):
					UniformPurchased(id, "Uniform Pack 11 Purchased");
					break;	
				case("gt2_uniform_pack_12"):
					UniformPurchased(id, "Uniform Pack 12 Purchased");
					break;	
				case("gt2_uniform_pack_13"):
					UniformPurchased(id, "Uniform Pack 13 Purchased");
					break;	
				case("gt2_uniform_pack_all"):
					UniformPurchased(id, "All Uniform Packs Unlocked");
					break;
				case("gt2_unlimited_energy"):
					EnergyController.Instance.FillEnergy();
					EnergyController.Instance.CheckIfUnlimitedEnergyPurchased();
					EnergyController.Instance.SetUnlimitedPurchase(true);
				
				break;
				
				// The restore case only plays the unlock sound; it grants no cash, uniform or
				// energy reward.
				case("restore"):
					AudioController.Play("Unlocked");
				break;
			}
		}
		
		/// <summary>
		/// The cash amount for each pack is stored in encrypted preferences under the purchase ID
		/// plus "_value", so a pack worth 25000 shows "25,000 Salary Cap Cash Purchased". With a
		/// value of 0, the "#,###" format prints nothing before the text.
		/// </summary>
		void CashPurchased(string iapID)
		{
			int cashValue = RCPrefs.GetEncryptedInt(iapID + "_value");
			
			AccountController.Instance.AddCash(cashValue);			
			AudioController.Play("Unlocked");			
			ShowMessage(cashValue.ToString("#,###") + " Salary Cap Cash Purchased");							
		}
		
		void UniformPurchased(string iapID, string message)
		{
			AudioController.Play("Unlocked");
			
			UIMenuController_Uniforms.ForceUpdateIAPUI();
			
			ShowMessage(message);
		}
		
		void ShowMessage(string text)
		{
			Messenger.ReportNotification(text);
		}
		
		/// <summary>
		/// Both failure handlers pass the error text to the notification system unchanged.
		/// </summary>
		void HandleFailedInventory(string error) {
			Messenger.ReportNotification(error);
		}
		
		void HandleFailedPurchase(string error) {
			Messenger.ReportNotification(error);
		}
		
		/// <summary>
		/// Selection events only produce log output, and only when debug is set.
		/// </summary>
		void HandleSelectedItem(string id) {
			if (debug) 
			{
				Debug.Log("Selected: " + id);
			}
		}
		
		void HandleDeselectedItem(string id) {
			if (debug) 
			{
				Debug.Log("Deselected: " + id);
			}
		}
	}
}
