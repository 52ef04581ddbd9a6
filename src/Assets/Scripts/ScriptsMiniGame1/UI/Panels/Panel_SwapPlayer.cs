using UnityEngine;

public class Panel_SwapPlayer : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

} // class
