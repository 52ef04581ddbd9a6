/*
 * Uniform picker panel that pages through uniform packs as a grid of thumbnails, previews a chosen
 * uniform on the first player of the career team, and offers per-pack and all-pack purchases. On
 * each enable, StartOrEnable clears the equipable list, sets the preview, loads pack 0 and reads
 * the pack count from prefs. LoadPack fills the grid from sprites under Resources and adds the
 * uniforms of purchased packs to _equipableUniforms. UpdateUI then syncs the pack label, lock,
 * buttons, prices and preview state. The list is only cleared on enable, so it holds the uniforms
 * of every purchased pack viewed since then.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using Evolution;
using System.Collections.Generic;
using PlayerData;

public class UIMenuController_Uniforms : MonoBehaviour {

	public Transform thumbGrid;
	public GameObject unlockIcon;
	public GameObject unlockButton;
	public GameObject equipButton;
	public GameObject moreUniformsIndicator;

	//preview area
	public Transform previewLockGroup;
	public TextMeshProUGUI previewText;
	public Transform previewLockIcon;

	//uniform pack preview area
	public Transform packUnlockedMessage;
	public TextMeshProUGUI unlockAllPrice;
	public Transform IAPRoot;
	public TextMeshProUGUI packName;
	public TextMeshProUGUI packPrice;
	
	public GameObject unlockAllButton;

	/// <summary>
	/// Upper bound for pack paging. The inspector value is replaced on enable by the
	/// "UniformPacksAvailable" pref, which defaults to 11.
	/// </summary>
	public int maxPacksAvailable = 13;
	int _currentPackID;
	int _maxThumbsPerPack = 8;
	int _previewUniID;

	//keep track of what uniforms should be equipable
	List<int> _equipableUniforms;

	bool _started;

	void Awake(){

	}

	IEnumerator Start () {
		StartOrEnable();
		yield return null;

	}

	void OnEnable(){
		if (_started){
			StartOrEnable();
		}
	}


	/// <summary>
	/// The list is cleared before LoadPack so purchased uniforms are rebuilt from scratch. The
	/// guide step pref is set to 1 every time the panel is enabled.
	/// </summary>
	void StartOrEnable(){

		_started = true;
		ResetEquipableUniformsList();

		SetPreviewPlayer();
		UI_PlayerRenderer playerRender = GetComponent<UI_PlayerRenderer>();
		playerRender.SetCameraPosition(UIObjectRenderer.CameraPositions.FullBody);
		
		ShowPanel();

		RCPrefs.SetEncryptedInt(GT_Guide2.selectUniform_Step_01Str,1);
		maxPacksAvailable = RCPrefs.GetEncryptedInt("UniformPacksAvailable", 11);

		UIMenuController_TopMenuBar2.FindAndSetMenuBarTitle("UNIFORMS");

	}
	
	void OnDisable(){
	
	}

	void Update () {
		HandleAndroidNavigation();
	}

	/// <summary>
	/// The Android back key hides this panel and shows the team manager through the panel base
	/// component.
	/// </summary>
	void HandleAndroidNavigation(){
		if (GT_Helpers.CheckForAndroidBackKey()){
			GetComponent<Panel_Base>().HideAndShowTop("TeamManager");
		}
	}

	void ShowPanel () {
		//array of uniforms
		LoadPack (0);
	}



	public void SetPreviewPlayer(){

		SetPreviewPlayer(QBID());
	}

	public void SetPreviewPlayer(int playerID){
		UI_PlayerRenderer playerRend = GetComponent<UI_PlayerRenderer>();
		playerRend.SetPlayer(QBID(),true);
		UpdateUniformPreview(GetTeamUniID());
	}
	
	/// <summary>
	/// Takes the first ID from the team player list, so an empty list throws.
	/// </summary>
	int QBID(){
		List<int> teamPlayerIDs = PlayerFileManagement.GetTeamPlayerIDs(true,true,false,"nPosition",true);
		return teamPlayerIDs[0];
	}

	public void UpdateUniformPreview(int uniID){
		UI_PlayerRenderer playerRend = GetComponent<UI_PlayerRenderer>();
		_previewUniID = uniID;
		playerRend.UpdateUniform(uniID);
		UpdateUI();
	}
	
	/// <summary>
	/// The grid must have at least _maxThumbsPerPack children. Slots past the pack's sprite count
	/// are hidden and sprites past eight are ignored. For example, a pack with 5 sprites fills
	/// slots 0 to 4 and hides slots 5 to 7.
	/// </summary>
	void LoadPack(int packID){
		//reset more pack ui
		moreUniformsIndicator.gameObject.SetActive(false);
		// The more-uniforms hint shows only on the starter pack, and only until NextPack stores
		// MoreUniformsSeen as 1.
		if (packID == 0){
			moreUniformsIndicator.gameObject.SetActive (RCPrefs.GetEncryptedInt("MoreUniformsSeen") == 0 ? true : false);
		}

		//load all thumbs in array
		Sprite[] thumbs = Resources.LoadAll<Sprite>("Uniforms/UniformThumbnails/UniformPack_" + packID.ToString()); 
		
		//assign them on the UI
		Transform thumb, ug;
		UI_UniformThumbnail uniUI = null;
		bool isPackPurchased = IsPackPurchased(packID);

		for (int i = 0; i < _maxThumbsPerPack; i++){
			thumb = thumbGrid.GetChild(i);
			if (i < thumbs.Length){
				thumb.gameObject.SetActive(true);
				uniUI = thumb.GetComponent<UI_UniformThumbnail>();
				if (uniUI == null){
					Debug.LogError("Can't find component");
				}else{
					int uniID = UniIDFromFileName(thumbs[i].name);
					uniUI.SetThumbnail(uniID, thumbs[i]);
					//add to the list if the pack is purchased (the starter pack always is)
					if (isPackPurchased){
						AddUniformToEquipableList(uniID);
					}
				}
			}else{
				thumb.gameObject.SetActive(false);
			}
		}
		UpdateUI ();
	}
	
	/// <summary>
	/// Wraps around: with 11 packs, moving on from pack 10 returns to pack 0.
	/// </summary>
	public void NextPack(){
		RCPrefs.SetEncryptedInt("MoreUniformsSeen",1);

		if (_currentPackID < maxPacksAvailable - 1){
			_currentPackID ++;
		}else{
			_currentPackID = 0;
		}
		LoadPack(_currentPackID);
	}
	
	/// <summary>
	/// Wraps the other way: from pack 0 it goes to the last pack, maxPacksAvailable - 1.
	/// </summary>
	public void PreviousPack(){
		if (_currentPackID > 0){
			_currentPackID --;
		}else{
			_currentPackID = maxPacksAvailable - 1;
		}
		LoadPack(_currentPackID);
	}
	
	public void ThumbnailSelected(int uniID){
	
		UpdateUniformPreview(uniID);
	}
	
	public void EquipUniform(){
		GT_Team tempTeam = new GT_Team(Career.Instance.CareerTeamID);
		tempTeam.Uniform = _previewUniID;
		UpdateUI();
	}
	
	public void ShowStore(){
		PanelController2.Instance.ShowPanel("Store");
	}
	


	//UNIBILLER STUFF
	
	public void UnlockAllUniformPacks(){
		
		SIS.IAPManager.PurchaseConsumableProduct("gt2_uniform_pack_all");
	}

	
	/// <summary>
	/// The product ID is built from the pack index and matches the IDs read in IsPackPurchased and
	/// UpdatePackPrice.
	/// </summary>
	public void UnlockPackButtonPressed(){

		SIS.IAPManager.PurchaseConsumableProduct("gt2_uniform_pack_" + (_currentPackID).ToString());
	}

	/// <summary>
	/// Several steps write the lock icon, unlock button and unlocked message, so the last write
	/// wins. A purchased pack or an all-pack purchase ends unlocked, and an all-pack purchase also
	/// hides the unlock-all button. Prices refresh only for what is still for sale.
	/// </summary>
	void UpdateUI(){

		//update the pack info
		packName.text = PackName(_currentPackID);

		if (IsPackPurchased(_currentPackID)){
			UpdateLockIcon(false);
		}else{
			UpdateLockIcon(true);
		}

		//pack button
		if (IsPackPurchased(_currentPackID) || PurchasedAllPacks()){

			packUnlockedMessage.gameObject.SetActive(true);
			unlockButton.gameObject.SetActive(false);
			UpdateLockIcon(false);
		}else{
			packUnlockedMessage.gameObject.SetActive(false);
			unlockButton.gameObject.SetActive(true);
			UpdateLockIcon(true);
			UpdatePackPrice(_currentPackID);
		}
		
		//global button
		
		if (PurchasedAllPacks()){
			unlockAllButton.SetActive(false);
			UpdateLockIcon(false);
		}else{
			unlockAllButton.SetActive(true);
			UpdatePurchaseAllPrice();
		}
		
		UpdatePreviewInfo();
	}
	
	/// <summary>
	/// Leaves the old price text in place when the store has no item for the ID.
	/// </summary>
	void UpdatePackPrice(int packID){
		PurchasableItem item = Unibiller.GetPurchasableItemById("gt2_uniform_pack_" + packID.ToString());
		if (item != null){
			packPrice.text = item.localizedPriceString;
		}
	}
	
	void UpdatePurchaseAllPrice(){
		PurchasableItem item = Unibiller.GetPurchasableItemById("gt2_uniform_pack_all");
		if (item != null){
			unlockAllPrice.text = item.localizedPriceString;
		}
	}

	/// <summary>
	/// Leaves only the first child of IAPRoot active.
	/// </summary>
	void TurnOffIAPContainers(){
		for (int i = 0; i < IAPRoot.childCount; i++){
			if (i == 0){
				IAPRoot.GetChild(i).gameObject.SetActive(true);
			}else{
				IAPRoot.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	void UpdateLockIcon(bool locked){
		if (locked){
			unlockIcon.gameObject.SetActive(true);
			unlockButton.gameObject.SetActive(true);
			packUnlockedMessage.gameObject.SetActive(false);
		}else{
			unlockButton.gameObject.SetActive(false);
			unlockIcon.gameObject.SetActive(false);
			packUnlockedMessage.gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// Checks three cases in order. The team's current uniform shows the lock group without the
	/// lock icon. An equipable uniform, or any uniform after an all-pack purchase, shows the equip
	/// button. Anything else shows the lock group with the lock icon.
	/// </summary>
	void UpdatePreviewInfo(){	

		equipButton.gameObject.SetActive(false);
		previewLockGroup.gameObject.SetActive(false);



		//current uni for this team
		if (GetTeamUniID() == _previewUniID){
			UpdatePreviewLockedElement(true,false,"Current Uniform");

		//unlocked
		}else if (UniformIsEquipable(_previewUniID) || PurchasedAllPacks()){
			UpdatePreviewLockedElement(false,true,"Nothing");

		//locked
		}else{
			//the uniform is not equipable and the pack wasn't purchased either
			UpdatePreviewLockedElement(true,true,"Locked");
		}
	}
	
	/// <summary>
	/// isActive shows the lock group and hides the equip button, and false does the reverse. The
	/// message is always shown in upper case.
	/// </summary>
	void UpdatePreviewLockedElement(bool isActive, bool lockVisible,string message){
		equipButton.gameObject.SetActive(!isActive);
		previewLockGroup.gameObject.SetActive(isActive);
		previewLockIcon.gameObject.SetActive(lockVisible);
		previewText.gameObject.SetActive(true);
		previewText.text = message.ToUpper();
	}
	
	/// <summary>
	/// Pack 0 is the starter pack and packs 1 to 13 are numbered. Any other ID returns an empty
	/// string.
	/// </summary>
	string PackName(int packID){
		string packName = string.Empty;
		switch(packID){
		case 0:
			packName = "Starter Pack" ;
			break;
		case 1:
			packName = "Uniform Pack #1" ;
			break;
		case 2:
			packName = "Uniform Pack #2" ;
			break;
		case 3:
			packName = "Uniform Pack #3" ;
			break;
		case 4:
			packName = "Uniform Pack #4" ;
			break;
		case 5:
			packName = "Uniform Pack #5" ;
			break;
		case 6:
			packName = "Uniform Pack #6" ;
			break;
		case 7:
			packName = "Uniform Pack #7" ;
			break;
		case 8:
			packName = "Uniform Pack #8" ;
			break;
		case 9:
			packName = "Uniform Pack #9" ;
			break;
		case 10:
			packName = "Uniform Pack #10" ;
			break;
		case 11:
			packName = "Uniform Pack #11" ;
			break;
		case 12:
			packName = "Uniform Pack #12" ;
			break;
		case 13:
			packName = "Uniform Pack #13" ;
			break;
		}
		return packName.ToUpper();
	}
	
	/// <summary>
	/// The starter pack always counts as bought. Other packs need a purchase count above zero for
	/// their product ID.
	/// </summary>
	bool IsPackPurchased(int packID){
		//always return true if it's the starter pack
		if (packID == 0){
			return true;
		}
		Debug.Log("gt2_uniform_pack_" + packID.ToString() + " PC: " + Unibiller.GetPurchaseCount("gt2_uniform_pack_" + packID.ToString()));
		if (Unibiller.GetPurchaseCount("gt2_uniform_pack_" + packID.ToString()) > 0){
			return true;
		}
		return false;
	}
	
	bool PurchasedAllPacks(){
		if (Unibiller.GetPurchaseCount("gt2_uniform_pack_all") > 0) {
			return true;
		}		
		return false;
	}
	
	public void UpdateUniformUI(){
		LoadPack(_currentPackID);
	}
	
	public void FailedPurchase(){
		Debug.Log ("Received Failed Purchase");
		UpdateUI();
	}
	
	//UTILITY
	
	void ResetEquipableUniformsList(){
		if (_equipableUniforms == null){
			_equipableUniforms = new List<int>();
		}
		_equipableUniforms.Clear();
	}
	
	void AddUniformToEquipableList(int uniID){
		if (!_equipableUniforms.Contains(uniID)){
			_equipableUniforms.Add (uniID);
		}
	}
	
	bool UniformIsEquipable(int uniID){
		if (_equipableUniforms.Contains(uniID)){
			return true;
		}
		return false;
	}
	
	public int GetTeamUniID(){
		GT_Team tempTeam = new GT_Team(Career.Instance.CareerTeamID);
		return tempTeam.Uniform;
	}

	public void SetTeamUniID(int id){
		GT_Team tempTeam = new GT_Team(Career.Instance.CareerTeamID);
		tempTeam.Uniform = id;
	}
	
	/// <summary>
	/// Sends UpdateUniformUI to the object named UI2 and all its children, so an open uniform panel
	/// reloads its pack after a purchase. If nothing receives it, nothing happens.
	/// </summary>
	public static void ForceUpdateIAPUI(){
		GameObject go = GameObject.Find("UI2");
		if (go != null){
			go.BroadcastMessage("UpdateUniformUI",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Reads the third underscore-separated part of the sprite name as the uniform ID. A name with
	/// fewer parts throws, and a part that is not a number logs an error and yields 0.
	/// </summary>
	int UniIDFromFileName(string fileName){
		char [] delimChar = {'_'};
		string [] list = fileName.Split(delimChar);
		int num;
		if (!int.TryParse(list[2], out num)){
			Debug.LogError("Converted INT Failed");
		}
		return num;
	}
}
