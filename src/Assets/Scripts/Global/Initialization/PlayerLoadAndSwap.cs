/*
 * Debug screen that cycles through saved players: each press of the Next Player button destroys
 * the previously loaded player object, loads player number playerCount, and shows its name and
 * overall rating in nameLabel.
 */
using UnityEngine;
using PathologicalGames;

public class PlayerLoadAndSwap : MonoBehaviour {
	
	public UILabel nameLabel;
	
	GameObject player;
	public int playerCount = 1;

	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(0,20,200,50),"Next Player"))
		{
			LoadInitialPlayer();
		}
		
		
		if(GUI.Button(new Rect(0,60,200,50),"ChangeUnis"))
		{
			
		}
	}
	
	void LoadInitialPlayer()
	{
		
		if(player != null)
		{
			Destroy(player);	
		}
		
		 player = PlayerFileManagement.LoadPlayer(playerCount);
		
		FP_PlayerAttributes attributes = player.GetComponent<FP_PlayerAttributes>();
		
		
		nameLabel.text = attributes.FirstName + " " + attributes.LastName + " OVR: " + attributes.Overall;
		
		// Cycles playerCount through 1 to 8, so after player 8 is loaded the next press loads
		// player 1 again.
		if(playerCount == 8)
		{
			playerCount = 1;	
		}
		else
		{
			playerCount++;	
		}
	}
	
	void LoadNextPlayer()
	{
		PlayerFileManagement.LoadPlayer(3);	
	}
}
