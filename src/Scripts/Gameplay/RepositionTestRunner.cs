/*
 * When the pre-snap stage runs, this moves the object to a configured starting point and then
 * waits one frame.
 */
using UnityEngine;
using System.Collections;

public class RepositionTestRunner : MessengerEnabledBehavior 
{
	public Vector3 startingPoint;
	
	void Start () 
	{
	
	}
	
	
	protected override IEnumerator PreSnapStart ()
	{
		transform.position = startingPoint;
		yield return null;
	}
}
