/*
 * Keeps a duplicate-free list of pursuer transforms and answers "who is closest" queries by
 * sorting that list in place by squared distance to a point. The list is reordered by every
 * sorting query, so an index only means something relative to the most recent sort. PreSnapStart
 * and PlayEnd both empty the list between plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Pursuers : MessengerEnabledBehavior
{
	List<Transform> _pursuerList;
	[SerializeField]
	public  List<Transform> PursuitList;

	void Awake()
	{

		// The list exists only after Awake, so registration depends on Awake having run first.
		_pursuerList = new List<Transform>();
	}

	void Start ()
	{
	}

	public void ResetPursuerList()
	{
		_pursuerList.Clear();
	}

	public void RegisterAsPursuer( Transform pursuer )
	{
		if ( !_pursuerList.Contains( pursuer ) )
		{
			_pursuerList.Add( pursuer );
		}
	}

	public void DeRegister(Transform pursuer )
	{
		_pursuerList.Remove( pursuer );
	}


	IEnumerator UpdatePursuerList()
	{
		// Polls every quarter second while two or more pursuers are registered.
		while ( _pursuerList.Count > 1)
		{
			yield return new WaitForSeconds(.25f);
		}


	}

	void SortByDistance()
	{
		SortByDistanceToPoint(transform.position);
	}

	void SortByDistanceToPoint(Vector3 targetPoint)
	{

		// Sorts in place, nearest first, and this order persists for later index-based calls such
		// as PursuerAtIndex.
		_pursuerList.Sort( (Transform t1, Transform t2)=>
		                  {
			
			return Dist ( t1.position, targetPoint).CompareTo(Dist ( t2.position, targetPoint));
		}
			
		);





	}

	float Dist(Transform pursuer)
	{
		return Dist (pursuer.position, transform.position);
	}

	float Dist( Vector3 targetPos, Vector3 pursuerPos)
	{
		// Squared distance keeps the same ordering as true distance without a square root, e.g.
		// distances 2 and 3 compare as 4 and 9.
		return Vector3.SqrMagnitude(pursuerPos - targetPos);

	}







	public List<Transform> SortedPursuerList()
	{
		SortByDistance();
		return _pursuerList;
	}

	/// <summary>
	/// Returns null when nobody is registered. Behaves the same as ClosestPurserToPoint.
	/// </summary>
	public Transform ClosestPursuer( Vector3 ThisLocation )
	{
		SortByDistanceToPoint( ThisLocation );

		if (_pursuerList.Count > 0)
		{
			return _pursuerList[0];
		}
		return null;

	}

	public Transform ClosestPurserToPoint(Vector3 ThisLocation)
	{
		SortByDistanceToPoint( ThisLocation );

		if ( _pursuerList.Count > 0 )
		{
			return _pursuerList[0];
		}

		return null;
	}


	/// <summary>
	/// Returns the pursuer's rank by distance (0 is nearest), or -1 if it is not registered.
	/// </summary>
	public int WhichPursuerAmI(Transform pursuer, Vector3 targetPoint)
	{
		SortByDistanceToPoint(targetPoint);

		for( int i = 0; i < _pursuerList.Count; i++)
		{
			if ( _pursuerList[i].Equals(pursuer))
			{
				return i;
			}
		}
		return -1;
	}

	public int WhichPursuerAmI(Transform pursuer)
	{

		return WhichPursuerAmI (pursuer, transform.position );


	}

	public Transform GetPursuer(Vector3 closestToThisPoint, int pursuerNumber )
	{
		// The list is only sorted when the requested rank exists; otherwise it returns null
		// without reordering.
		if (_pursuerList.Count > pursuerNumber)
		{
			SortByDistanceToPoint (closestToThisPoint);
			return _pursuerList[pursuerNumber];
		}
		else
		{
			return null;
		}

	}

	/// <summary>
	/// Does not sort; the index refers to whatever order the last sort left.
	/// </summary>
	public Transform PursuerAtIndex(int index)
	{
		if (_pursuerList.Count > index)
		{
			return _pursuerList[index];
		}
		return null;
	}



	protected override IEnumerator PreSnapStart ()
	{
		ResetPursuerList();
		yield return null;
	}

	protected override IEnumerator PlayEnd ()
	{
		ResetPursuerList();
		yield return null;
	}

} //class
