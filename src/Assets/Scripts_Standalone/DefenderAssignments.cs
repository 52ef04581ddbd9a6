/*
 * Serializable per-defender assignment data: alignment for man and zone coverage, which coverage
 * to use at shift, snap and pass rush, a blitz flag, and zone index lists. The ICopyPaste methods
 * make a deep copy, so a duplicate never shares its zone lists with the source.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DefenderAssignments : ICopyPaste {
	#region Variables
	
	public Align AlignMan;
	public Align AlignZone;
	/// <summary>
	/// Shift and PassRush default to Ditto, while Snap defaults to the enum's first value, Zone.
	/// </summary>
	public Cover Shift = Cover.Ditto;
	public Cover Snap;
	public Cover PassRush = Cover.Ditto;
	
	public bool Blitzer = true;
	
	public List<int> Zones;
	public List<int> PassRushZones;
	
	public enum Cover {
		Zone,
		XWR,
		YWR,
		ZWR,
		DblXWR,
		DblYWR,
		DblZWR,
		PassRush,
		DblBest,
		DblFastest,
		DblTopScorer,
		DblRandom,
		DblDeepest,
		SplitDeepest,
		UnderShadow,
		CenterField,
		DeepCenterField,
		Ditto,
		None,
		DblShallowest
	};
	
	
	public enum Align {
		XWR,
		YWR,
		ZWR,
		QB,
		Zone0,
		Zone1,
		Zone2,
		Zone3,
		Zone4,
		Zone5,
		Zone6,
		Zone7,
		Zone8,
		None
	}
	
	#endregion
	
	#region Constructor
	
	public DefenderAssignments() {
		// Both lists start empty, so Copy can iterate them on a freshly built instance.
		Zones = new List<int>();
		PassRushZones = new List<int>();
	}
	
	#endregion
	
	public T Duplicate<T>()
            where T : new() {
		return Duplicate<T>(this);
	}
	
	public T Duplicate<T>(object src)
            where T : new() {
		// For a class T, default(T) is null, so a new T() becomes the copy target. Copy then casts
		// it to DefenderAssignments, so T must be that type.
		T target = default(T) == null ? new T() : default(T);
		
		return (T)Copy(src, target);
	}
	
	/// <summary>
	/// Both arguments must be DefenderAssignments. The target is filled in place and also returned.
	/// </summary>
	public object Copy(object srcObj, object targetObj) {
		DefenderAssignments src = (DefenderAssignments)srcObj;
		DefenderAssignments target =(DefenderAssignments)targetObj;
		
		target.AlignMan = src.AlignMan;
		target.AlignZone = src.AlignZone;
		target.Snap = src.Snap;
		target.Shift = src.Shift;
		target.PassRush = src.PassRush;
		
		target.Blitzer = src.Blitzer;
		
		// New lists are filled element by element, so later edits to one object's zones do not
		// show in the other.
		target.Zones = new List<int>();
		foreach(int zone in src.Zones)
			target.Zones.Add(zone);
		
		target.PassRushZones = new List<int>();
		foreach(int zone in src.PassRushZones)
			target.PassRushZones.Add(zone);
		
		return target;
	}
}
