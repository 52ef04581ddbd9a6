/*
 * Tracks the offensive and defensive players inside one trigger volume on the field. Receivers
 * that leave a Deepest zone while moving mostly forward are recorded as going deep. ZoneEmpty and
 * ZoneCount count both in-zone receivers and deep receivers, so a zone stays occupied after a
 * receiver runs through it. Call ResetZone between plays to clear all three lists.
 */
using UnityEngine;
using System.Collections.Generic;

using TMPro;
[ExecuteInEditMode]
public class DefensiveZone : MonoBehaviour
{	
    public enum ZoneTypes
    {
        None,
        Shallow,
        Deepest,
    }

	#region Class MemberVars	
    public int ZoneID;

    public Transform ZoneTriggerRegion;
    public Transform PlayerAlignment;
    public TextMeshPro ZoneIDDisplay;

    public ZoneTypes ZoneType = ZoneTypes.None;    

    public Vector3 ZonePosition
    {
        get 
        {
            // Gives the point half the region's z scale ahead of its centre; with scale z = 10 it
            // is 5 units forward.
            return ZoneTriggerRegion.position + new Vector3(0f, 0f, ZoneTriggerRegion.localScale.z * 0.5f);
        }
    }

    public Vector3 PlayerAlignmentPos
    {
        get { return PlayerAlignment.position; }
    }

    public List<ZonePlayer> ReceiversInZone;
    public List<ZonePlayer> DefendersInZone;
    public List<ZonePlayer> ReceiversGoingDeep;
	#endregion

	void Awake(){
		InitializeLists ();
	}
	void OnRenderObject(){
	}
	/// <summary>
	/// Only ReceiversInZone is checked, but all three lists are created together, so they are
	/// either all null or all set.
	/// </summary>
	void InitializeLists ()
	{
		if (ReceiversInZone == null) {
			ReceiversInZone = new List<ZonePlayer> ();
			DefendersInZone = new List<ZonePlayer> ();
			ReceiversGoingDeep = new List<ZonePlayer>();
		}
	}

	public void ResetZone()
	{
		// Makes ResetZone usable even if Awake has not run yet.
		InitializeLists();    
		ReceiversInZone.Clear();
		DefendersInZone.Clear();
		ReceiversGoingDeep.Clear();
	}
	public bool ZoneEmpty(){
		if(ReceiversInZone.Count > 0 || ReceiversGoingDeep.Count > 0){
			return false;
		}else
			return true;
	}

	public int ZoneCount(){
		return ReceiversInZone.Count + ReceiversGoingDeep.Count;
	}
	public void OnTriggerEnter(Collider other)
	{
		//We need the trigger to be added to either the receivers or the defenders list
		if (other.GetComponent<Rigidbody>() != null)
		{
			return;
		}

		if (other.tag == "OffensivePlayer") {
			// Each enter adds a new entry without checking for duplicates, so a collider that
			// enters twice is listed twice.
			ZonePlayer zPlayer = new ZonePlayer();
			zPlayer.Player = other.GetComponent<FP_Controller_Base>();
			ReceiversInZone.Add(zPlayer);
		}else if (other.tag == "DefensivePlayer") {			
			ZonePlayer zPlayer = new ZonePlayer();
			zPlayer.Player = other.GetComponent<FP_Controller_Base>();
			DefendersInZone.Add(zPlayer);
		}
	}
	public void OnTriggerExit(Collider other){	

		if (other.GetComponent<Rigidbody>() != null)
		{
			return;
		}	

		if (other.tag == "OffensivePlayer") {
			RemovePlayerFromList (other.gameObject, ReceiversInZone);

			bool hasChangedZone = false;
			ZonePlayer changePlayer = null;
			
			//If this is the deep zone, check for the ZoneType and the direction of the player
			//if zone is deep && reciever is moving within that zone
			if(this.ZoneType == ZoneTypes.Deepest){
				// Angles under 75 degrees from world forward mean the receiver is heading upfield
				// out of the deep zone. Nothing in this class removes these entries except
				// ResetZone.
				float angle = Vector3.Angle(Vector3.forward, other.GetComponent<FP_Controller_Base>().Motor.CurrentVelocity.normalized);
				if(angle < 75){
					changePlayer = new ZonePlayer();
					changePlayer.Player =  other.GetComponent<FP_Controller_Base>() ;
					hasChangedZone = true;
				}
				
			}

			if (hasChangedZone && changePlayer != null) {
				ReceiversGoingDeep.Add (changePlayer);
			}

		}else if (other.tag == "DefensivePlayer") {
			RemovePlayerFromList (other.gameObject, DefendersInZone);
		}
	}

	public void ToggleZoneRenderer(bool isVisible){
		ZoneTriggerRegion.GetComponent<Renderer>().enabled = isVisible;
		ZoneIDDisplay.GetComponent<Renderer> ().enabled = isVisible;
	}

	public void ShowPreview(bool isVisible){
		// Toggles the direct children of the trigger region, not the region itself.
		foreach (Transform item in ZoneTriggerRegion) {
			item.gameObject.SetActive(isVisible);
		}
	}
	public void LogZonePlayers(){
		string playersList = "InZone " + ZoneID + " : ";
		foreach (var item in ReceiversInZone) {			
			playersList += item.Player.gameObject.name + ", ";
		}
		playersList += " GoingDeep: ";
		foreach (var item in ReceiversGoingDeep) {			
			playersList += item.Player.gameObject.name + ", ";
		}
		Debug.Log (playersList);
	}
	private void UpdateRegionNumber(){
		ZoneIDDisplay.text = ZoneID.ToString ();
	}
	#region Helper
	/// <summary>
	/// Removes only the first matching entry, so one exit undoes one enter.
	/// </summary>
	void RemovePlayerFromList(GameObject player, List<ZonePlayer> list){
		for(int i = 0; i < list.Count; i++){			
			if(list[i].Player.gameObject == player){
				list.RemoveAt(i);
				break;
			}
		}
	}
	#endregion
}
