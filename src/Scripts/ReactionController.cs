/*
 * Records how the current play ended and turns that outcome into reactions. Each player gets a
 * reaction kind and a destination, and a reaction camera is aimed at a chosen player with
 * on-screen text. The message handlers reset state at PlayStart and record catches, interceptions,
 * safeties, incompletions and scores as they happen. PlayEnd then settles completions, first downs
 * and turnovers on downs. Every handler shares _playResult; Intercepted, Safety and Incomplete
 * only write it while it is still None, but Score and PlayEnd overwrite it. The static Instance
 * finds or creates a controller, and OnEnable removes extras.
 */
using UnityEngine;
using System.Collections;

public class ReactionController : MessengerEnabledBehavior 
{
	public enum ReactionTypes
	{
		None,
		GoodGeneric,
		GoodFirstDown,
		GoodTouchdown,
		BadGeneric,
		BadTouchdown
	}
	
	public enum PlayResults
	{
		None,
		Touchdown,
		FirstDown,
		Interception,
		Incomplete,
		Completion,
		TuroverOnDowns,
		Safety
	}
	
	private static ReactionController _instance;
	
	public GameObject reactionCameraRig;
	/// <summary>
	/// Seconds to wait before a camera sequence starts in PlayEnd, Intercepted and Safety.
	/// </summary>
	public float reactionCamDelay = 0.5f;
	
	private PlayResults _playResult;
	private bool _wasCompletion;
	/// <summary>
	/// The line of scrimmage captured at PlayStart; PlayEnd compares the ball's final position
	/// against it.
	/// </summary>
	private float _playStartPosition;
	
	
	void Start()
	{
		
		if (reactionCameraRig == null)
		{
			// If no rig is assigned in the inspector, it is looked up by these names through
			// GT_Helpers.FindInactiveObject.
			reactionCameraRig = GT_Helpers.FindInactiveObject("Cameras","ReactionCameraRig");
		}
		
	}
	
	public override void OnEnable() 
	{
		base.OnEnable();
		ReactionController[] objs = FindObjectsOfType(typeof (ReactionController)) as ReactionController[];
		
		// If another ReactionController is found, the whole GameObject holding this one is
		// destroyed, not just this component.
		if(objs.Length > 1)
		{
			Destroy(this.gameObject);
		}
	}
	
	public override void OnDisable() 
	{
		base.OnDisable();
	}
	
	public static ReactionController Instance
	{
		get
		{
			// Unity's boolean test on objects also treats a destroyed instance as false, so a
			// stale cached reference triggers a new search.
			if (!_instance)
			{
				// check if an instance of the ReactionController already exists to avoid a duplicate
				ReactionController[] objs = FindObjectsOfType(typeof (ReactionController)) as ReactionController[]; 
				
				if(objs.Length > 0) // just grab the first instance found
				{
					_instance = objs[0];
				}
			}
			
			// If none exists in the scene, a controller is added to the "__GameplayControllers"
			// object, which is created with an error log if it is missing.
			if (_instance == null)
			{
				// check for a GO to use as a parent
				GameObject go = GameObject.Find("__GameplayControllers");
				
				if (go == null)
				{
					go = new GameObject();
					go.name = "__GameplayControllers";
					Debug.LogError("We are spawning a reaction Controller!!!");
				}
				
				_instance = go.AddComponent<ReactionController>();
			}
			
			return _instance;
		}
	}

    public PlayResults PlayResult
    {
        get { return _playResult; }
        set { _playResult = value; }
    }
	
	public virtual ReactionTypes GetReaction(FP_Controller_Base player)
	{
		// Only the "OffensivePlayer" tag selects the offense table; any other tag gets the defense
		// reaction.
		if(player.transform.tag == "OffensivePlayer")
		{
			return GetOffenseReaction(player);
		}
		
		return GetDefenseReaction(player);
	}
	
	/// <summary>
	/// Positions are built around the ball's field position. For example, with ballY 20 the
	/// offensive QB lands at z 13 to 16, other offensive players at z 11 to 14, and defenders at z
	/// 26 to 30. On a touchdown, Random.Range(-2f,-2f) always returns -2, so z is 38 for offense
	/// and 41 for defense.
	/// </summary>
	public virtual Vector3 GetReactionDestination(FP_Controller_Base player)
	{
		float ballY = DownAndDistanceController.Instance.BallFieldPosition;
		
		if(player.transform.tag == "OffensivePlayer")
		{
			if(player.Attributes.Position == FP_PlayerAttributes.Positions.QB)
			{
				return new Vector3(Random.Range(-2f,2f),0f,ballY+ Random.Range(-4f,-7f));
			}
			else if(PlayResult == PlayResults.Touchdown)
			{
				return  new Vector3(Random.Range(-3f,3f),0f,40f + Random.Range(-2f,-2f));
			}
			else
			{
				return  new Vector3(Random.Range(-3f,3f),0f,ballY + Random.Range(-6f,-9f));
			}
		}
		else
		{
			if(PlayResult == PlayResults.Touchdown)
			{
				return new Vector3(Random.Range(-3f,3f),0f, 43f + Random.Range(-2f,-2f));
			}
			else
			{
				return  new Vector3(Random.Range(-3f,3f),0f,ballY + Random.Range(6f,10f));
			}
		}
	}
	
	/// <summary>
	/// FirstDown gives GoodGeneric and Touchdown gives GoodTouchdown. A Completion gives
	/// GoodGeneric only when Random.value exceeds 0.9 and otherwise None. Incomplete and None give
	/// None.
	/// </summary>
	ReactionTypes GetOffenseReaction(FP_Controller_Base player)
	{
		if(_playResult == PlayResults.FirstDown)
		{
			return ReactionTypes.GoodGeneric;
		}
		else if(_playResult == PlayResults.Touchdown)
		{
			return ReactionTypes.GoodTouchdown;
		}
		else if(_playResult == PlayResults.Completion && Random.value > 0.9f)
		{
			return ReactionTypes.GoodGeneric;
		}
		else if(_playResult == PlayResults.Interception)
		{
			return ReactionTypes.BadGeneric;
		}
		else if(_playResult == PlayResults.TuroverOnDowns)
		{
			return ReactionTypes.BadGeneric;
		}
		else if(_playResult == PlayResults.Safety)
		{
			return ReactionTypes.BadGeneric;
		}
		
		return ReactionTypes.None;
	}
	
	ReactionTypes GetDefenseReaction(FP_Controller_Base player)
	{
		// FirstDown, Touchdown and Completion always give BadGeneric. Interception, turnover on
		// downs and safety give GoodGeneric.
		if(_playResult == PlayResults.FirstDown || _playResult == PlayResults.Touchdown || _playResult == PlayResults.Completion)
		{
			return ReactionTypes.BadGeneric;
		}
		else if(_playResult == PlayResults.Interception)
		{
			return ReactionTypes.GoodGeneric;
		}
		else if(_playResult == PlayResults.Completion && Random.value > 0.5f)
		{
			return ReactionTypes.BadGeneric;
		}
		else if(_playResult == PlayResults.TuroverOnDowns)
		{
			return ReactionTypes.GoodGeneric;
		}
		else if(_playResult == PlayResults.Safety)
		{
			return ReactionTypes.GoodGeneric;
		}
		
		return ReactionTypes.None;
	}
	
	public void TurnReactionCameraOff()
	{
		// This expects reactionCameraRig to be set, and only the first Camera found under the rig
		// is disabled.
		Camera cam = reactionCameraRig.GetComponentInChildren<Camera>();
		if(cam != null)
		{
			cam.enabled = false;
		}
	}
	
	
	#region MessageHandlers
	
	protected override IEnumerator PlayStart()
	{
		// The per-play state is reset before the base handler runs, so the previous play's result
		// and catch flag don't carry over.
		_playStartPosition = DownAndDistanceController.Instance.LineOfScrimmage;
		_playResult = PlayResults.None;
		_wasCompletion = false;
		yield return base.PlayStart();
	}
	
	protected override IEnumerator PlayEnd()
	{
		// An offensive catch becomes Completion only when no other result, such as an
		// interception, was recorded first.
		if(_wasCompletion && _playResult == PlayResults.None)
		{
			_playResult = PlayResults.Completion;
		}
		
		// This is checked only when the down counter reads 1, the result is not a touchdown,
		// interception or safety, and no conversion is in progress.
		if(DownAndDistanceController.Instance.Down == 1 && _playResult != PlayResults.Touchdown && _playResult != PlayResults.Interception && _playResult != PlayResults.Safety
		   && ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.None)
		{
			// A ball ending past the starting line counts as a first down. For example, a line of
			// scrimmage at 20 and a ball at 25 gives FirstDown.
			if(DownAndDistanceController.Instance.BallFieldPosition > _playStartPosition)
			{
				_playResult = PlayResults.FirstDown;
				yield return new WaitForSeconds(reactionCamDelay);
				PanelController2.Instance.ShowFirstDownText();
				ScoreBoardCameraController.Instance.ShowRandomFieldCamerass();
				StartReactionCameraSequence(GameBallController_Base.Instance.BallCarrier,false);
			}
			// This can run right after the first-down block; if both apply, TuroverOnDowns
			// replaces FirstDown.
			if(DownAndDistanceController.Instance.TurnOverOnDowns)
			{
				_playResult = PlayResults.TuroverOnDowns;
				yield return new WaitForSeconds(reactionCamDelay);
				var players = Team_Defense.Instance.AvailablePlayers();
				// The integer overload of Random.Range excludes its upper bound, so the index
				// stays between 0 and Count-1.
				StartReactionCameraSequence(players[Random.Range(0,players.Count)] ,false);
				PanelController2.Instance.ShowFailedConversionText();
				ScoreBoardCameraController.Instance.ShowRandomFieldCamerass();
			}
		}
	}
	
	protected override IEnumerator Score()
	{
		// A touchdown replaces any earlier result. The carrier is captured before the 0.75 s wait,
		// so the player who scored stays the camera target.
		_playResult = PlayResults.Touchdown;
		Transform ballCarrier = GameBallController_Base.Instance.BallCarrier.transform;
		yield return new WaitForSeconds(0.75f);
		if(reactionCameraRig != null)
		{
			// The sequence faces the scoreboard about a quarter of the time.
			bool showScoreboard = Random.value > 0.75f ? true : false;
			reactionCameraRig.GetComponent<ReactionCamera>().StartReactionSequence(ballCarrier, showScoreboard);
		}
		ScoreBoardCameraController.Instance.ShowRandomScoreCamera();
		yield return base.Score();
	}
	
	protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
	{
		if(ballCarrier.tag == "OffensivePlayer")
		{
			// Only catches by offensive players count toward a completion at PlayEnd.
			_wasCompletion = true;
		}
		// The base enumerator is returned directly, not yielded, so this method is not a coroutine
		// itself.
		return base.Catch(ballCarrier);
	}
	
	protected override IEnumerator Intercepted(Football football)
	{
		// Only the first recorded result triggers the camera and text, but the field camera is
		// shown every time.
		if (_playResult == PlayResults.None)
		{
			_playResult = PlayResults.Interception;
			yield return new WaitForSeconds(reactionCamDelay);
			// one to one odds to see if the runner or QB reacts to the interception
			if(Random.value > 0.5f)
			{
				StartReactionCameraSequence(GameBallController_Base.Instance.BallCarrier, false);
			}
			else
			{
				StartReactionCameraSequence(Team_Offense.Instance.QB, false);
			}
			PanelController2.Instance.ShowInterceptionText();
		}
		ScoreBoardCameraController.Instance.ShowRandomFieldCamerass();
		yield return base.Intercepted(football);
	}
	
	protected override IEnumerator Safety()
	{
		if (_playResult == PlayResults.None)
		{
			_playResult = PlayResults.Safety;
			yield return new WaitForSeconds(reactionCamDelay);
			
			// get any available player to be the source of the reaction;
			var availablePlayers = Team_Defense.Instance.AvailablePlayers();
			
			// A random available defender is the reaction source. A null entry ends the coroutine
			// early, so the safety text and field camera are skipped.
			FP_Controller_Base defensivePlayer = availablePlayers[Random.Range(0, availablePlayers.Count)];
			
			if (defensivePlayer == null)
			{
				yield break;
			}
			StartReactionCameraSequence(defensivePlayer, false);
			PanelController2.Instance.ShowSafetyText();
		}
		ScoreBoardCameraController.Instance.ShowRandomFieldCamerass();
		yield return null;
	}
	
	protected override IEnumerator Incomplete(Football football)
	{
		if(_playResult == PlayResults.None)
		{
			// Incomplete is recorded only if no earlier result claimed the play.
			_playResult = PlayResults.Incomplete;
		}
		yield return base.Incomplete(football);
	}
	
	#endregion
	
	void StartReactionCameraSequence(FP_Controller_Base player, bool faceTowardsScoreboard)
	{
		// Without a rig or a player this does nothing.
		if(reactionCameraRig != null && player != null)
		{
			reactionCameraRig.GetComponent<ReactionCamera>().StartReactionSequence(player.transform, faceTowardsScoreboard);
		}
	}
}
