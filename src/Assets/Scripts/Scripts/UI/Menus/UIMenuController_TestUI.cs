/*
 * Each public method forwards one call to a singleton controller, a static audio or notification
 * API, or Heyzap, opening panels, changing energy and cash, or controlling music; the class keeps
 * no state.
 */
using UnityEngine;

public class UIMenuController_TestUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	public void ShowPanel(string panelToShow){
		PanelController2.Instance.ShowPanel(panelToShow);
	}
	
	/// <summary>
	/// Opens the summary in GameSummary mode, then hides TeamManager with false as the second
	/// argument, unlike HidePanel below.
	/// </summary>
	public void ShowGameSummaryEndGame(){
			GameObject panelGO = PanelController2.Instance.FetchPanelGameObject("GameSummary");

			PanelController2.Instance.ShowGameSummaryPanel(UIMenuController_GameSummary2.ControllerModes.GameSummary,true);
			
			PanelController2.Instance.HidePanel("TeamManager",false);
		
	}
	
	public void ShowGameSummaryStats(){
			GameObject panelGO = PanelController2.Instance.FetchPanelGameObject("GameSummary");
			PanelController2.Instance.ShowGameSummaryPanel(UIMenuController_GameSummary2.ControllerModes.InGameStats,true);
	}

	public void ShowHezapSuite(){
		Heyzap.HeyzapAds.ShowMediationTestSuite();
	}
	
	public void RefillEnergy(){
		EnergyController.Instance.FillEnergy();
	}
	
	public void DrainEnergy(){
		EnergyController.Instance.IncrementDrain();
	}
	
	public void AddCash(){
		// Each call adds a fixed 5000.
		AccountController.Instance.AddCash(5000);
	}
	
	public void HidePanel (string panelToHide) {
		PanelController2.Instance.HidePanel(panelToHide);
	}

	
	public void BonusPrizeVideo(){
		PanelController2.Instance.ShowCollectBonusPanel(UIMenuController_CollectBonus.BonusTypes.Video);
	}
	
	public void BonusPrizeDaily(){
		PanelController2.Instance.ShowCollectBonusPanel(UIMenuController_CollectBonus.BonusTypes.Daily);
	}
	
	public void Close () {
		gameObject.SetActive(false);
	}
	
	public void StartMusic(){
		AudioController.PlayMusic("MenuMusic");
	}
	
	public void StopMusic(){
		AudioController.StopMusic();
	}

	public void TestNotifications () {
		NotificationsController.TestNotifications();
	}
	
	/// <summary>
	/// Pausing passes 0, resuming passes 0.5, and resuming is skipped unless music reports paused,
	/// so false does nothing while music plays.
	/// </summary>
	public void PauseMusic (bool shouldPause) {

		if (shouldPause) {
			AudioController.PauseMusic(0);
		} else {
			if (AudioController.IsMusicPaused()) {
				AudioController.UnpauseMusic(0.5f);
			}
		}
	}

	/// <summary>
	/// Same as PauseMusic, except that resuming skips the paused-state check.
	/// </summary>
	public void PauseMusicNoCheck(bool shouldPause) {
		if (shouldPause) {
			AudioController.PauseMusic(0);
		} else {
			AudioController.UnpauseMusic(0.5f);
		}
	}
}
