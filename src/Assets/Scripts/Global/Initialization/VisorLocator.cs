using UnityEngine;

public class VisorLocator : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
}
