/*
 * Lays out the defensive coverage zones for the current play and also saves and restores those
 * layouts. Each child of ZonePositioner is a zone: its child 0 holds the scaled area and its child
 * 1 holds the player alignment point. SetActiveZones configures the first ZoneCount children from
 * the play's ZoneData and records them for ZonePosition and GetZoneByID. The messenger overrides
 * reset zones at the snap and disable them when a game starts or ends. The static helpers find the
 * zones by scene path to preview and capture layouts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ZoneData : ICopyPaste {
	public Vector3 position;
	public Vector3 scale;
	public Vector3 playerAlignment;
	public DefensiveZone.ZoneTypes zoneType;
	
	/// <summary>
	/// Returns a new T filled from this instance. Copy casts both objects to ZoneData, so T must be
	/// ZoneData or a subclass, or the cast throws.
	/// </summary>
	public T Duplicate<T>() where T : new() {
		return Duplicate<T>(this);
	}
	
	public T Duplicate<T>(object src) where T : new() {
		T target = new T();
		return (T)Copy(src, target);
	}
	
	/// <summary>
	/// Copies all four fields. They are value types, so the target shares no state with the source.
	/// </summary>
	public object Copy(object srcObj, object targetObj) {
		ZoneData source = (ZoneData)srcObj;
		ZoneData target = (ZoneData)targetObj;
		target.position = source.position;
		target.scale = source.scale;
		target.playerAlignment = source.playerAlignment;
		target.zoneType = source.zoneType;
		return target;
	}
}

public class ZoneController : MessengerEnabledBehavior {
	static ZoneController _instance;
	/// <summary>
	/// Holds the zones configured for the current play, in play order. Their indices match
	/// ZoneDataList and the positioner's first children.
	/// </summary>
	private List<DefensiveZone> _activeZones;
	public Transform ZonePositioner;
	public bool ZoneRendererIsVisible = true;
	
	void Awake()  {
		_activeZones = new List<DefensiveZone>();
	}
	
	void Start () {
		DisableAllZones();
		
	}
	
	void Update () {
		
	}
	
	public void UpdateZonePosition() {
		// Keeps x and y and sets only z to the line of scrimmage. Zones are placed by local
		// position, so the whole layout follows the positioner.
		ZonePositioner.position = new Vector3(ZonePositioner.position.x, ZonePositioner.position.y, DownAndDistanceController.Instance.LineOfScrimmage);
		SetActiveZones(Team_Defense.Instance.CurrentPlay);
	}
	
	public Vector3 ZonePosition(int requestedZone) {
		if(requestedZone < _activeZones.Count) {
			return _activeZones[requestedZone].ZonePosition;
		}
		return Vector3.zero;
	}
	
	public DefensiveZone GetZoneByID(int requestedZone) {
		if(requestedZone < _activeZones.Count) {
			return _activeZones[requestedZone];
		}
		// Falls back to the positioner's child at that index when the zone is not active for the
		// play.
		DefensiveZone dz = ZonePositioner.GetChild(requestedZone).GetComponent<DefensiveZone>();
		
		if(dz == null) {
			Debug.LogError("The zone is still null, something is wrong");
		}
		return dz;
	}
	
	public void SetActiveZones(DefensivePlay dp) {
		DisableAllZones();
		DisableAllZonePreviews();
		_activeZones.Clear();
		Transform child = null;
		DefensiveZone zone = null;
		for(int i = 0; i < dp.ZoneCount; i++) {
			bool isActive = true;
			child = ZonePositioner.GetChild(i);
			
			if(child == null) {
				Debug.LogError("No Child Zone");
				break;
			}
			
			child.gameObject.SetActive(true);
			zone = child.GetComponent<DefensiveZone>();
			zone.ZoneType = dp.ZoneDataList[i].zoneType;
			// The position is set before the scale so that the depth limit below reads this zone's
			// new world z.
			child.localPosition = dp.ZoneDataList[i].position;
			child.GetChild(1).position = dp.ZoneDataList[i].playerAlignment;
			// Clamps the depth so the zone ends at world z 59.7. For example, a zone at z 40 that
			// asks for depth 30 gets 19.7.
			child.GetChild(0).localScale = MaxZoneScale(dp.ZoneDataList[i].scale, 59.7f - child.position.z);
			zone.ResetZone();
			
			if(isActive) {
				_activeZones.Add(zone);
			}
		}
		
		if(ZoneRendererIsVisible) {
			ShowZoneRenderers(true);
		}
		else {
			ShowZoneRenderers(false);
		}
		
	}
	
	public static Vector3 MaxZoneScale(Vector3 zoneScale, float maxZoneDepth) {
		Vector3 v = zoneScale;
		v.z = Mathf.Min(zoneScale.z, maxZoneDepth);
		return v;
	}
	
	private void DisableAllZones() {
		foreach(Transform child in ZonePositioner) {
			child.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Resets every zone under the positioner, active or not, and sets its renderer visibility.
	/// </summary>
	public void ShowZoneRenderers(bool isRendererEnabled) {
		DefensiveZone zone = null;
		foreach(Transform child in ZonePositioner) {
			zone = child.GetComponent<DefensiveZone>();
			zone.ResetZone();
			zone.ToggleZoneRenderer(isRendererEnabled);
		}
	}
	
	public void EnableZonePreviews() {
		ToggleZonePreviews(true);
	}
	
	public void DisableAllZonePreviews() {
		ToggleZonePreviews(false);
	}
	
	/// <summary>
	/// Showing previews affects only the zones the current play lists as pre-snap; hiding clears
	/// the preview on every zone.
	/// </summary>
	public void ToggleZonePreviews(bool isVisible) {
		DefensiveZone dz = null;
		if(isVisible) {
			List<int> currentPlay = Team_Defense.Instance.CurrentPlay.PreSnapZones();
			
			Transform t = null;
			foreach(int i in currentPlay) {
				t = ZonePositioner.GetChild(i);
				if(t != null) {
					dz = t.GetComponent<DefensiveZone>();
					dz.ShowPreview(isVisible);
				}
			}
			
		}
		else {
			foreach(Transform t in ZonePositioner) {
				dz = t.GetComponent<DefensiveZone>();
				dz.ShowPreview(isVisible);
			}
		}
	}

	protected override System.Collections.IEnumerator PreSnapStart()	{
		yield return null;
	}

	protected override System.Collections.IEnumerator Snapped( Football football )	{
		DisableAllZonePreviews();
		ResetAllZones();
		yield return null;
	}
	
	void LogAllZonePlayers() {
		foreach(Transform child in ZonePositioner) {
			child.GetComponent<DefensiveZone>().LogZonePlayers();
		}
	}
	
	void ResetAllZones() {
		ZonePositioner.gameObject.BroadcastMessage("ResetZone");
	}

	protected override IEnumerator PlayerReward(int nPlayer, string sType, int nRewardRef)	{
		//  Do Nothing
		yield return null;
	}

	protected override IEnumerator GameEndedFromSS()	{
		DisableAllZones();
		yield return null;
	}
	
	protected override IEnumerator GameStartedFromSS()	{
		DisableAllZones();
		yield return null;
	}
	
	public static ZoneController Instance {
		get {
			// Reuses the first ZoneController found in the scene. If none exists, one is added to
			// a "__GameplayControllers" object, which is created when missing.
			if(!_instance) {
				// check if an ZoneController is already available in the scene graph
                ZoneController[] controller = GameObject.FindObjectsOfType<ZoneController>();
                if (controller.Length > 0) {
                    _instance = controller[0];
                }
				
			}
						
			if (_instance == null) {				
                GameObject holder = GameObject.Find("__GameplayControllers");
                if (holder == null)
                {
                    holder = new GameObject();
                    holder.name = "__GameplayControllers";
                }
                _instance = holder.AddComponent<ZoneController>();
			}
			return _instance;
		}
	}
	
	public static List<Transform> GetZones() {
		// Looks up the positioner by scene path rather than through the instance, so no
		// ZoneController is needed. Returns an empty list when the positioner is absent.
		GameObject ZonePositioner = GameObject.Find("ZoneController/ZonePositioner");
		List<Transform> zones = new List<Transform>();
		if(ZonePositioner == null) {
			Debug.Log ("Can't Find ZonePositioner");	
			return zones;
		}
		foreach (Transform child in ZonePositioner.transform) {
            zones.Add(child);                      
        }
		return zones;
	}
	
	public static void PreviewZoneInEditor(List<ZoneData> zoneDataList) {
		
		List<Transform> zones = ZoneController.GetZones();		
		
		// Handles at most nine zone slots: slots with data are shown and set in world space, and
		// the rest are hidden. With fewer than nine children, it logs an error and stops.
		for(int i=0; i < 9; i++) {
			if(i >= zones.Count) {
				Debug.LogError("Zones don't match");
				break;
			}
			if(i < zoneDataList.Count) {
				zones[i].gameObject.SetActive(true);
				zones[i].position = zoneDataList[i].position;
				zones[i].GetChild(0).localScale = zoneDataList[i].scale;
				zones[i].GetChild(1).position = zoneDataList[i].playerAlignment;
				zones[i].GetComponent<DefensiveZone>().ZoneType = zoneDataList[i].zoneType;
			}
			else {
				zones[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Reads every zone child back into ZoneData with world positions, using the same fields
	/// PreviewZoneInEditor applies.
	/// </summary>
	public static List<ZoneData> CaptureZoneData() {
		List<Transform> zones = GetZones();
		List<ZoneData> zoneDataList = new List<ZoneData>();
		Debug.Log ("Loaded Zones" + zones.Count);
		for(int i=0; i < zones.Count; i++) {
			ZoneData zd = new ZoneData();
			zd.position = zones[i].position;
			zd.scale = zones[i].GetChild(0).localScale;
			zd.playerAlignment = zones[i].GetChild(1).position;
			zd.zoneType = zones[i].GetComponent<DefensiveZone>().ZoneType;
			
			zoneDataList.Add(zd);
		}
		Debug.Log ("ZoneDataListCount: " + zoneDataList.Count);
		return zoneDataList;
	}
}
