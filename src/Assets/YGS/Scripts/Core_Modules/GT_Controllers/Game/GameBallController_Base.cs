/*
 * Keeps track of the ball in play, its status and its carrier, through game-event coroutine
 * overrides. Before the snap it resets both and despawns every object tagged Football. On the snap
 * it makes the offense's QB the carrier with QBPass status. A pass stores the thrown Football. A
 * catch or a scramble gives the new carrier CaughtByOffense. Event subscriptions follow enable and
 * disable. The ball count members do nothing here and are overridden by the mini-game subclass.
 */
using UnityEngine;
using System.Collections;

public class GameBallController_Base : MessengerEnabledBehavior 
{
	private static GameBallController_Base _instance;
	private FP_Controller_Base _ballCarrier;
	private GameBallStatuses _ballStatus = GameBallStatuses.None;
	protected Football _football;
	
	private void Start()
	{
		BallCarrier = null;
	}
	
	override public void OnEnable()
	{
		EnableEventSubscriptions();
	}
	
	override public void OnDisable()
	{
		DisableEventSubscriptions();
	}
	
	public Football ActiveBall
	{
		get 
		{ 
			return _football;
		}
	}
	
	public GameBallStatuses BallStatus
	{
		get { return _ballStatus; }
		set { _ballStatus = value; }
	}

	public FP_Controller_Base BallCarrier
	{
		get { return _ballCarrier; }
		set { _ballCarrier = value; }
	}
	
	virtual public int BallsRemaining
	{
		// -1 signals that this controller keeps no ball count; the setter only logs.
		get { return -1; }
		set { Debug.Log("Should not be using " + value.ToString()); }
	}

	virtual public void ReportBonusBalls(int ballBonus) 
	{
		
	}


	override protected IEnumerator Passed(Football football)
	{
		// Records the thrown ball without changing BallStatus.
		_football = football;
		yield return null;
	}

	override protected IEnumerator Catch(FP_Controller_Base ballCarrier) 
	{
		BallStatus = GameBallStatuses.CaughtByOffense;
		BallCarrier = ballCarrier;		
		yield return null;
	}
	
	override protected IEnumerator Snapped(Football football)
	{
		// The base handler finishes first; only then do the carrier and status move to the
		// quarterback.
		yield return base.Snapped(football);
		BallStatus = GameBallStatuses.QBPass;	
		BallCarrier = Team_Offense.Instance.QB;		
	}
	
	override protected IEnumerator QBScramble(FP_Controller_Base ballCarrier)
	{
		BallStatus = GameBallStatuses.CaughtByOffense;
		BallCarrier = ballCarrier;
		yield return null;
	}

	override protected IEnumerator PassRushStarted() 
	{
		yield return null; 
	}
	
	override protected IEnumerator PreSnapStart()
	{
		yield return base.PreSnapStart();
		
		BallStatus = GameBallStatuses.None;
		BallCarrier = null; 
		
		// Only active objects with the Football tag are found; any whose Football component is
		// missing are skipped.
		GameObject[] footballs = GameObject.FindGameObjectsWithTag("Football");
		foreach (GameObject go in footballs) 
		{
			Football fb = go.GetComponent<Football>();
			if (fb != null) 
			{ 
				fb.Despawn();
			}
		}
	}
	
	
	public static GameBallController_Base Instance 
	{
		get 
		{
			if (!_instance)  
			{  
				// check if an GameBallController_Base is already available in the scene graph  
				GameBallController_Base[] instanceArray = FindObjectsOfType(typeof(GameBallController_Base)) as GameBallController_Base[];
				if (instanceArray.Length > 0 ) {
					// set _instance to the found object
					_instance = instanceArray[0];
				}  
			}
			// if it is not available, create it (there is no GameBallController_Base in the scene)
			if (_instance == null) 
			{
				// Attaches to an existing "__GameplayControllers" object when there is one, so the
				// gameplay controllers share a GameObject.
				GameObject g = GameObject.Find("__GameplayControllers");
				if(g == null)
				{
					g = new GameObject();
					g.name = "__GameplayControllers";
				}
				
				_instance = g.AddComponent<GameBallController_Base>() as GameBallController_Base;
			}
			return _instance;
		}
	} 	
	
	
	public enum GameBallStatuses
	{
		None,
		QBPass,
		InAir,
		Tipped,
		CaughtByOffense,
		CaughtByDefense
	}
}
