/*
 * Keeps a nameplate over one on-field player chosen by playerType. The player is looked up from
 * the offense or defense team singleton and retried each frame until found. The name label and
 * overall stats wheel are filled from the player's attributes, and if no player is found on enable
 * the nameplate deactivates itself. Each frame the player's world position is projected through
 * the UI camera into local UI coordinates.
 */
using UnityEngine;

public class UI_NamePlateDisplay : MonoBehaviour
{
	

	public enum PlayerTypes{QB,WRX,WRY,WRZ,LB,DBX,DBY,DBZ};
	
	public PlayerTypes playerType;
	
	public UILabel nameLabel;	
	public UI_StatsWheel2 statsWheel;
	
	public FP_Controller_Base player;
	
	public Camera uiCamera;
	
	
	
	void Start()
	{
		// OnEnable runs before Start, so the player it assigned is cleared here and looked up
		// again on the next Update.
		player = null;
		
		
			if(uiCamera == null)
			{
				GameObject uiCam = GameObject.Find("GamePlayCamera");
				uiCamera = uiCam.GetComponent<Camera>();
			}
		
	}
	
	private void Update()
	{
		if(player == null)
		{
			AssignPlayer();
		}
		
		if(player != null)
		{
			UpdateNamePlatePosition();
		}
	}
	
	private void OnEnable()
	{
		AssignPlayer();		
		DisplayNameAndOverall();	
	}
	
	private void OnDisable(){}
	
	private void AssignPlayer()
	{
		// A null team slot leaves the previous player in place.
		switch(playerType)
		{
			case PlayerTypes.QB:
				if(Team_Offense.Instance.QB != null)
				{
					player = Team_Offense.Instance.QB;
				}
				
				break;
				
			case PlayerTypes.WRX:
				if(Team_Offense.Instance.X_Receiver != null)
				{
					player = Team_Offense.Instance.X_Receiver;
				}
				
				break;
				
			case PlayerTypes.WRY:
				if(Team_Offense.Instance.Y_Receiver != null)
				{
					player = Team_Offense.Instance.Y_Receiver;
				}
				
				break;
				
			case PlayerTypes.WRZ:
				if(Team_Offense.Instance.Z_Receiver != null)
				{
					player = Team_Offense.Instance.Z_Receiver;
				}
				
				break;
				
			case PlayerTypes.DBX:
				if(Team_Defense.Instance.X_DB != null)
				{
					player = Team_Defense.Instance.X_DB;
				}
				
				break;
				
			case PlayerTypes.DBY:
				if(Team_Defense.Instance.Y_DB != null)
				{
					player = Team_Defense.Instance.Y_DB;
				}
				
				break;
				
			case PlayerTypes.DBZ:
				if(Team_Defense.Instance.Z_DB != null)
				{
					player = Team_Defense.Instance.Z_DB;
				}
				
				break;
				
				
				
			case PlayerTypes.LB:
				if(Team_Defense.Instance.LB != null)
				{
					player = Team_Defense.Instance.LB;
				}
				
				break;
		}
	}
	
	public void RefreshMeter()
	{
		DisplayNameAndOverall();
	}
	
	
	private void DisplayNameAndOverall()
	{
		if(player == null){
			gameObject.SetActive(false);
			return;
		}
		FP_PlayerAttributes playerData = player.Attributes;
		
		nameLabel.text = playerData.LastName.ToUpper();
        // Overall is truncated to an int for the wheel.
        statsWheel.SetStatsWheelValue((int)playerData.Overall, true);
	}
	
	private void UpdateNamePlatePosition()
	{
		// Example after UnitPos: a y of 0.7 for a DBY gives (0.7 - 0.5 + 0.126) × 640 = 208.64.
		// The x value is also centred, gets no offset, and is scaled by 960 times
		// HorizontalUIMultiplier.
		Vector2 trackingPosition = (Vector2)uiCamera.WorldToScreenPoint(player.transform.position);
		
		trackingPosition = GT_Helpers.UnitPos(trackingPosition);
		trackingPosition.x -= .5f;
		trackingPosition.y -= .5f;
		
		trackingPosition += tagOffset();
		
		trackingPosition.x *= 960 * AspectRatioMod();
		trackingPosition.y *= 640;
		
		transform.localPosition = (Vector3)trackingPosition;
		
	}
	
	/// <summary>
	/// Offense plates move down and defense plates up: QB -0.018, WRX and WRZ -0.06, WRY -0.09, DBY
	/// 0.126, and DBX, DBZ and LB 0.09.
	/// </summary>
	Vector2 tagOffset()
	{
		Vector2 offset = Vector2.zero;
		
		float offSetQBandWR = -.06f;
		float offsetDEF = .09f;
		
		switch(playerType)
		{
			case PlayerTypes.QB:
				offset.y += offSetQBandWR * .3f;
				break;
				
			case PlayerTypes.WRX:
				offset.y += offSetQBandWR;
				break;
				
			case PlayerTypes.WRY:
				offset.y += offSetQBandWR * 1.5f;
				break;
				
			case PlayerTypes.WRZ:
				offset.y += offSetQBandWR;
				break;
				
			case PlayerTypes.DBX:
				offset.y += offsetDEF;
				break;
				
			case PlayerTypes.DBY:
				offset.y += offsetDEF * 1.4f;
				break;
				
			case PlayerTypes.DBZ:
				offset.y += offsetDEF;
				break;
				
			case PlayerTypes.LB:
				offset.y += offsetDEF;
				break;
			
		}
		
		return offset;
	}
	
	
	float AspectRatioMod()
	{
		return Settings.Instance.HorizontalUIMultiplier;
	}
	
	
	
}
