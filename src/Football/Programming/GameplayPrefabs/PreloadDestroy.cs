/*
 * Removes its own GameObject the moment it wakes, so the object never reaches Start or Update.
 */
using UnityEngine;

public class PreloadDestroy : MonoBehaviour 
{
	void Awake()
	{
		DestroyImmediate(gameObject);
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
