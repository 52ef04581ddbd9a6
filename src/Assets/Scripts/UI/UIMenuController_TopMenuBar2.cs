/*
 * Drives the top menu bar: it sets and reads the title label, swaps the add-cash and close-cash
 * buttons as the cash panel opens or closes, and dismisses the currency panels. Static helpers
 * find the bar by its scene object name, so other menus can set the title without holding a
 * reference.
 */
using UnityEngine;
using System.Collections;
using TMPro;
public class UIMenuController_TopMenuBar2 : UIMenuController_Base{

	public TextMeshProUGUI menuBarTitleLabel;
	public GameObject addCash;
	public GameObject closeCash;

	protected override IEnumerator CashPanelStatus(bool isOpen){
		// The base coroutine runs to its end before the buttons are toggled.
		yield return base.CashPanelStatus(isOpen);

		addCash.SetActive(!isOpen);
		closeCash.SetActive(isOpen);
	}

	public void SetMenuBarTitle(string menuTitle){
		if(menuBarTitleLabel != null){
			menuBarTitleLabel.text = menuTitle;
		}
	}

	public string GetMenuBarTitle(){
		if(menuBarTitleLabel != null){
			return menuBarTitleLabel.text;
		}
		return string.Empty;
	}

	public static void FindAndSetMenuBarTitle(string menuTitle){
		// GameObject.Find sees only active objects, so an inactive or absent bar makes this do
		// nothing.
		GameObject topMenuBar = GameObject.Find("Panel-TopMenuBar");
		if(topMenuBar != null){
			topMenuBar.GetComponent<UIMenuController_TopMenuBar2>().SetMenuBarTitle(menuTitle);
		}
	}

	public static string FindAndGetMenuBarTitle(){
		GameObject topMenuBar = GameObject.Find("Panel-TopMenuBar");
		if(topMenuBar != null){
			return topMenuBar.GetComponent<UIMenuController_TopMenuBar2>().GetMenuBarTitle();
		}
		return string.Empty;
	}

	public void OpenStore(){
		PanelController2.Instance.ShowPanel("Store");
	}

	public IEnumerator CloseCurrencyManagerPanel(){
		yield return null;
		DismissPanel("Panel-CurrencyManager");
		DismissPanel("Panel-Cash");
		DismissPanel("Panel-Confirmation");

		addCash.gameObject.SetActive(true);
		closeCash.gameObject.SetActive(false);

		// The menu bar is hidden again only while the gameplay scene is running a game. Elsewhere
		// it stays as it was.
		if(UnityEngine.Application.loadedLevelName.Equals(Settings.GameplayScene) && SceneScript_Base.Instance.CurrentState == SceneScript_Base.SceneStates.GameRunning){
			PanelController.Instance.SetMenuBarVisible(false);
		}
	}

	void DismissPanel(string panel){
		GameObject panelObj = GameObject.Find(panel);
		// Panels that Find cannot locate are skipped, not dismissed.
		if(panelObj != null){
			PanelController.Instance.DismissPanelNoAnimation(panel);
		}
	}
}
