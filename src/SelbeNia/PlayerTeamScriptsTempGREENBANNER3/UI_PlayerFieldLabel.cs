/*
 * Keeps an overall-rating label over one on-field player, picked by playerType from the
 * Team_Offense or Team_Defense singletons. Start caches the parent canvas and its scaler, then
 * StartOrEnable assigns the player and sets the label text, colour and visibility; later enables
 * repeat that setup. Each frame the player's world position is converted to canvas coordinates and
 * shifted by a per-position offset scaled to the reference resolution.
 */
using UnityEngine;
using TMPro;

public class UI_PlayerFieldLabel : MonoBehaviour {
	
	private bool _started = false;
	
	public PlayerTypes playerType = PlayerTypes.QB;
	public FP_Controller_Base player;
	public TextMeshProUGUI levelVal;
	public TextMeshProUGUI levelLabel;
	
	private Color _offenseColor = new Color(0.9485294f, 0.8208827f, 0.3347751f, 1f);
	private Color _defenseColor = new Color(0.9632353f, 0.5247971f, 0.2408088f, 1f);
	
	
	private RectTransform _rectTransform;
	private Canvas _canvas;
	private UnityEngine.UI.CanvasScaler _canvasScaler;
	
	public bool logThis = false;
	
	public float yOffsetTestAlign;
	public float xOffsetTestAlign;
	
	/// <summary>
	/// Its own numbering, separate from the player attribute position enum used in UpdateColor.
	/// </summary>
	public enum PlayerTypes {
		QB = 0,
		WRX = 1,
		WRY = 2,
		WRZ = 3,
		LB = 4,
		DBX = 5,
		DBY = 6,
		DBZ = 7
	}
	
	public float LOSYCenter = 0f;
	
	// Use this for initialization
	void Start () {
		// A parent Canvas with a CanvasScaler is needed; the later offset math divides and
		// multiplies by its reference resolution.
		_canvas = GetComponentInParent<Canvas>();
		_canvasScaler = _canvas.GetComponent<UnityEngine.UI.CanvasScaler>();
				
		StartOrEnable();
	}
	
	void OnEnable() {
		if(_started) {
			StartOrEnable();
		}
	}
	
	/// <summary>
	/// Player assignment comes first because the level, visibility and colour updates all depend on
	/// it.
	/// </summary>
	void StartOrEnable() {
		_started = true;
		if(_rectTransform == null) {
			_rectTransform = GetComponent<RectTransform>();
		}
		
		AssignPlayer();
		
		UpdateOverallLevel();
		UpdateVisibility();
		UpdateColor();
	}
	
	void Update() {
		if(player != null) {
			UpdateNamePlatePosition();
		}
	}
	
	void UpdateNamePlatePosition() {
		// Uses Camera.main for the conversion each frame.
		Vector2 tempPosition = _canvas.WorldToCanvas(player.transform.position, Camera.main);
		
		tempPosition += LabelOffset(tempPosition);
		_rectTransform.anchoredPosition = tempPosition;
	}
	
	void UpdateOverallLevel() {
		if(player == null) {
			return;	
		}
		
		levelVal.text = player.Attributes.Overall.ToString();
	}
	
	void UpdateVisibility() {
		float visible = 1f;
		if(player == null) {
			visible = 0f;	
		}
		
		// Needs a CanvasGroup on this object; the label is hidden through alpha 0 when no player
		// is assigned.
		GetComponent<CanvasGroup>().alpha = visible;
	}
	
	void UpdateColor() {
		if(player == null) {
			return;
		}
		
		//get the offense or defense based on position
		bool isOffense = ((int)player.Attributes.Position <5) ? true : false;
		
		if(isOffense) {
			levelLabel.color = _offenseColor;
			levelVal.color = Color.white;
		}
		else {
			levelLabel.color = _defenseColor;
			levelVal.color = Color.white;
		}
		
		
		
	}
	
	/// <summary>
	/// Offsets are fractions of the reference resolution; with 1920x1080 a receiver gets y =
	/// -0.05*1080 = -54, and DB or LB +118.8.
	/// </summary>
	Vector2 LabelOffset(Vector2 origPos) {
		Vector2 newPos = Vector2.zero;
		float offBasePos = -0.05f;
		float defBasePos = 0.11f;
		
		
		
		// The x offset is 5% of the label's own x: at x = 400 it gives 400/1920*0.05 ≈ 0.0104, or
		// 20 units after scaling.
		newPos.x = HorizontalMultipler(origPos.x);
		
		switch(playerType) {
			case PlayerTypes.QB:
				newPos.y += -0.035f;
				newPos.x += 0.01f;
				break;
			case PlayerTypes.WRX:
				newPos.y += offBasePos;
				break;
			case PlayerTypes.WRY:
				newPos.y += offBasePos;
				break;
			case PlayerTypes.WRZ:
				newPos.y += offBasePos;
				break;
			case PlayerTypes.DBX:
				newPos.y += defBasePos;
				break;
			case PlayerTypes.DBY:
				newPos.y += defBasePos;
				break;
			case PlayerTypes.DBZ:
				newPos.y += defBasePos;
				break;
			case PlayerTypes.LB:
				newPos.y += defBasePos;
				break;
				
		}
		
		
		
		
		
		newPos.y *= _canvasScaler.referenceResolution.y;
		newPos.x *= _canvasScaler.referenceResolution.x;
		
		return newPos;
	}
	
	float HorizontalMultipler(float xPos) {
		
		float adjustedXPos = xPos / _canvasScaler.referenceResolution.x;
		
		float negativeToPositiveMult = adjustedXPos *0.05f; 
		
		return negativeToPositiveMult;
	}
	
	float VerticalOffsetAdjustment(float yPos) {
		float adjustedYPos = yPos / _canvas.pixelRect.width;
		float baseYPos = LOSYCenter - adjustedYPos;
		float offsetPosition = baseYPos * yOffsetTestAlign;
		
		return offsetPosition;
	}
	
	/// <summary>
	/// If the team's slot is empty, the previously assigned player is kept.
	/// </summary>
	void AssignPlayer() {
		switch(playerType) {
			case PlayerTypes.QB:
				if(Team_Offense.Instance.QB != null) {
					player = Team_Offense.Instance.QB;
				}
				break;
			case PlayerTypes.WRX:
				if(Team_Offense.Instance.X_Receiver != null) {
					player = Team_Offense.Instance.X_Receiver;
				}
				break;
			case PlayerTypes.WRY:
				if(Team_Offense.Instance.Y_Receiver != null) {
					player = Team_Offense.Instance.Y_Receiver;
				}
				break;
			case PlayerTypes.WRZ:
				if(Team_Offense.Instance.Z_Receiver != null) {
					player = Team_Offense.Instance.Z_Receiver;
				}
				break;
			case PlayerTypes.DBX:
				if(Team_Defense.Instance.X_DB != null) {
					player = Team_Defense.Instance.X_DB;
				}
				break;
			case PlayerTypes.DBY:
				if(Team_Defense.Instance.Y_DB != null) {
					player = Team_Defense.Instance.Y_DB;
				}
				break;
			case PlayerTypes.DBZ:
				if(Team_Defense.Instance.Z_DB != null) {
					player = Team_Defense.Instance.Z_DB;
				}
				break;
			case PlayerTypes.LB:
				if(Team_Defense.Instance.LB != null) {
					player = Team_Defense.Instance.LB;
				}
				break;
		}
	}
}
