/*
 * Unity component that tags a rig node with node and target types. When it starts, it marks itself
 * live, looks for a TargetGroupManager_Base among its ancestors and remembers its first parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TargetRigNode : MonoBehaviour
{
	public enum NodeTypes
	{
		None,
		Root,
		SubRoot,
		ColliderNode,
	}

	public enum TargetSpecialTypes
	{
		None,
		Standard,
		Scaler,
		Spinner,
	}

	public enum TargetTypes 
	{
		None,
		Target,
		GoalTarget,
		Obstacle,
		Shield,
		Destructable,
		BonusTime,
		BonusBalls,
		Rig,
		ScoreableRig,
	}

	public enum TargetRigStates
	{
		None,
		Introduction,
		Engaged,
		Disengaged,
		Levoduction,
		SelfDestruct,
		CleanUpAndFinish,
	}

	protected TargetGroupManager_Base 	_targetGroupManager			= null;
	protected Transform					_initialParent				= null;
	public NodeTypes					nodeType					= NodeTypes.None;
	public TargetTypes					targetType					= TargetTypes.None;

	protected TargetRigStates			_targetRigState				= TargetRigStates.None;
	public List<GameObject>				reactors;
	protected bool						_isLive						= true;
	public virtual bool IsLive {
		set { _isLive = value; }
		get	{ return (_isLive); }
	}
	
	// Use this for initialization
	public virtual IEnumerator Start()
	{
		_isLive = true;
		
		// A parent named Settings.InstancesRootGameObjectName skips the search and leaves
		// _targetGroupManager null, as does having no parent.
		if (transform.parent != null && (transform.parent.name != Settings.InstancesRootGameObjectName)) {
			_targetGroupManager = GT_Helpers.FindInParents<TargetGroupManager_Base>(transform.parent.gameObject);
		}
		_initialParent = transform.parent;

		yield return null;
	}

	/// <summary>
	/// Writes the field directly, so overrides of the virtual IsLive setter are not run.
	/// </summary>
	public void SetIsLive(bool isLive)
	{
		_isLive = isLive;
	}
	

}
