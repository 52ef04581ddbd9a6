/*
 * Each instance adds itself to a shared static list on Awake and caches its position at that
 * moment; the editor draws it as a green sphere.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReflectorLightSource : MonoBehaviour
{
	
	public static List<ReflectorLightSource> Sources = new List<ReflectorLightSource>();
	
	public Vector3 Position;
	
	void Awake()
	{
		Sources.Add(this);
		Position = transform.position;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color=Color.green;
		Gizmos.DrawSphere(this.transform.position, 1f);
	}
}
