/*
 * Shows one player's name, attributes and the current upgrade of the selected class, or FULLY
 * UPGRADED when there is none. UpdateUI rebuilds all of this, and the panel calls it on enable, on
 * a class change and when that player's upgrade completes. Buying works in two steps. BuyUpgrade
 * checks cash and opens the confirmation dialogue with this object as the recipient. The
 * dialogue's "Confirm" message then reaches Confirm, which takes the cash and reports
 * StartUpgrade. Training progress arrives through the overridden base coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

// training store for one player: the next upgrade of the chosen class (UpgradesController.UpgradeClass),
// bought with cash and then timed by the UpgradesController
public class UIMenuController_ProStore2 : UIMenuController_Base
{
	public TextMeshProUGUI playerNameLabel;
	public TextMeshProUGUI upgradeNameLabel;
	public TextMeshProUGUI upgradeDescriptionLabel;
	public TextMeshProUGUI costLabel;
	public TextMeshProUGUI attributesLabel;
	public Button buyButton;

	int _playerID;
	/// <summary>
	/// Stays at class 1 until SetPlayerAndUpgrade or SelectUpgradeClass picks another.
	/// </summary>
	int _upgradeClass = 1;
	UpgradesController.UI_Upgrade _upgrade;

	public override void OnEnable()
	{
		base.OnEnable();
		UpdateUI();
	}

	/// <summary>
	/// Passing updateNow as false lets a caller set the player before the panel is enabled, and
	/// OnEnable then draws it once.
	/// </summary>
	public void SetPlayerAndUpgrade(int playerID, int upgradeClass, bool updateNow)
	{
		_playerID = playerID;
		_upgradeClass = upgradeClass;
		if(updateNow)
		{
			UpdateUI();
		}
	}

	public void SelectUpgradeClass(int upgradeClass)
	{
		SetPlayerAndUpgrade(_playerID, upgradeClass, true);
	}

	void UpdateUI()
	{
		_upgrade = null;
		// A player ID of 0 or less loads nothing, so the name and attribute labels keep their old
		// text while the upgrade shows FULLY UPGRADED.
		PlayerAttributes attr = _playerID > 0 ? PlayerFileManagement.LoadPlayerData(_playerID) : null;
		if(attr != null)
		{
			playerNameLabel.text = (attr._firstName + " " + attr._lastName).ToUpper();
			attributesLabel.text = string.Format("SPD {0:0}  ACC {1:0}  AGI {2:0}  STR {3:0}  JMP {4:0}  AWR {5:0}  CTH {6:0}  THR {7:0}",
				attr._speed, attr._acceleration, attr._agility, attr._strength, attr._jump, attr._awareness, attr._catch, attr._throwPower);
			foreach(UpgradesController.UI_Upgrade upgrade in PlayerFileManagement.GetCurrentUpgrades(attr))
			{
				// Each match overwrites the previous one, so the last unfinished upgrade of the
				// class in the list is the one shown.
				if(upgrade.nClass == _upgradeClass && !upgrade.bComplete)
				{
					_upgrade = upgrade;
				}
			}
		}

		bool available = _upgrade != null;
		upgradeNameLabel.text = available ? (_upgrade.sName + " LEVEL " + _upgrade.nTier).ToUpper() : "FULLY UPGRADED";
		upgradeDescriptionLabel.text = available ? _upgrade.sDescription : string.Empty;
		// The format adds thousands separators: a cost of 12500 shows as "$12,500".
		costLabel.text = available ? "$" + _upgrade.nCost.ToString("#,##0") : string.Empty;
		buyButton.interactable = available;
	}

	public void BuyUpgrade()
	{
		// With too little cash the method returns without any message or dialogue.
		if(_upgrade == null || !AccountController.Instance.HasEnoughCash(_upgrade.nCost))
		{
			return;
		}
		// This GameObject is passed as the recipient, so pressing TRAIN sends "Confirm", which
		// lands on Confirm below.
		PanelController2.Instance.ShowConfirmDialogue(gameObject, "TRAIN PLAYER", "Start " + _upgrade.sName + " Training For $" + _upgrade.nCost.ToString(), "CANCEL", "TRAIN", "confirm");
	}

	public void Confirm()
	{
		// Uses the upgrade that was shown when the buy was started, and the cash is withdrawn only
		// after the player agrees.
		AccountController.Instance.CashWithdrawl(_upgrade.nCost);
		ArrayList upgradeArgs = new ArrayList();
		// The event arguments go in the order upgrade ID, then player ID.
		upgradeArgs.Add(_upgrade.nID);
		upgradeArgs.Add(_playerID);
		Messenger.ReportGenericEvent(Messenger.GenericEvents.StartUpgrade, upgradeArgs);
		buyButton.interactable = false;
	}

	// while the shown upgrade is training, its progress replaces the price and it can't be bought again
	protected override IEnumerator UpdateUpgradeStatus(int nPlayer, int upgradeID, float fStatus, float maxTime)
	{
		if(_upgrade != null && nPlayer == _playerID && upgradeID == _upgrade.nID)
		{
			buyButton.interactable = false;
			// The status is clamped to 0–1 and then floored as a percentage: 0.437 shows "TRAINING
			// 43%".
			costLabel.text = "TRAINING " + Mathf.FloorToInt(Mathf.Clamp01(fStatus) * 100f).ToString() + "%";
		}
		yield return null;
	}

	protected override IEnumerator UpgradeComplete(int upgradeID, int player)
	{
		if(player == _playerID)
		{
			// Reloading shows the next unfinished tier of the class, or FULLY UPGRADED.
			UpdateUI();
		}
		yield return null;
	}
}
