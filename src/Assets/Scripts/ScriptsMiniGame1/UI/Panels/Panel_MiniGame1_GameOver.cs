using UnityEngine;

public class Panel_MiniGame1_GameOver : Panel_Base 
{

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void CloseAndAdvance()
	{
		HidePanel();
		SceneScript_Base.Instance.CurrentState = SceneScript_Base.SceneStates.None;
	}

} // class
