/*
 * Decides who ends up with a thrown football when one or two players touch it. The first touch
 * starts a catch. A drop roll either knocks the ball loose at once, or a coroutine pins the ball
 * to that player's hand for a short window. A second player arriving inside that window stops the
 * coroutine and starts a contest, which ends in a catch by either player or a tip.
 * _competingPlayersList, _football and _tipCount carry state between these steps, and ResetCatch
 * clears them; it also runs before every snap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CatchDecider : MessengerEnabledBehavior {
	
	#region Variables
	
	private static CatchDecider _instance;
	private float _catchStartTime;
	private Football _football;
	private bool _usePlayersHandPosForFootball;
	private int _tipCount;
	private List<FP_Controller_Base> _competingPlayersList;
	
	/// <summary>
	/// Seconds the ball stays pinned to the first player's hand; a second player arriving within
	/// this window turns the catch into a contest.
	/// </summary>
	private float _catchTimeThreshold = 0.15f;
	
	private float dropPassRangeMin = 3.0f;
	private float dropPassRangeMax = 20.0f;
	
	public Vector3 tipPower;
	#endregion
	
	#region Setup
	
	private void Start() {
		_competingPlayersList = new List<FP_Controller_Base>();
	}
	
	/// <summary>
	/// Called each time a player touches the ball. An empty list marks a fresh catch; otherwise the
	/// caller is a challenger. A repeat call from the first player is ignored, so nobody contests
	/// himself.
	/// </summary>
	public void AddPlayerToCompetingPlayers(FP_Controller_Base player, Football football) {
		if (_competingPlayersList.Count < 1) {
			ResetCatch();
			
			_competingPlayersList.Add(player);
			_catchStartTime = Time.time;
			_football = football;
			
			// A modifier of 1.0 leaves the drop roll unscaled; on a drop the tag only chooses
			// which event is raised, and both cases send the ball loose through TipFootball.
			if (BallDropped(player, 1.0f)) {
				if (player.tag == "OffensivePlayer") {
					ActionEventController.Instance.StartPassDropped(player);
					Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Dropped, player);
				}
				else {
					ActionEventController.Instance.StartPassTipped(player);
				}
				
				TipFootball();
			}
			else {
				Transform hand = player.HandTransform();
				// Started by name so the contest branch below can stop it with StopCoroutine;
				// stopping it that way also skips its closing ResetCatch, leaving the list intact
				// for CatchBattle.
				StartCoroutine("TrackFootballInHandPosition", hand);
				if (player.tag == "OffensivePlayer" && player.CurrentState != FP_Controller_Base.PlayerStates.DiveCatch && player.CurrentState != FP_Controller_Base.PlayerStates.DiveReceptionEndPlay)
					player.CurrentState = FP_Controller_Base.PlayerStates.RunToEndzone;
			}
		}
		else {
			if (player.GetInstanceID() == _competingPlayersList[0].GetInstanceID()) {
				return;
			}
			
			_competingPlayersList.Add(player);
			StopCoroutine("TrackFootballInHandPosition");
			CatchBattle();
		}
	}
	
	#endregion
	
	#region Catch Methods
	
	/// <summary>
	/// Contests the ball between the first and second players in the list, named offensive and
	/// defensive here whatever their tags. The first roll picks who gets hands on the ball; the
	/// second decides whether that player holds on against the other, and failing it breaks the
	/// pass up.
	/// </summary>
	private void CatchBattle() {
		if (_competingPlayersList.Count == 1) {
			ballCaught(_competingPlayersList[0]);
			return;
		}
		
		FP_Controller_Base offensive = _competingPlayersList[0];
		FP_Controller_Base defensive = _competingPlayersList[1];
		
		FP_Controller_Base recieveWinner = null;
		FP_Controller_Base recieveLoser = null;
		
		float recieveSpecialModifier = 1.25f;
		// Catch 80 against 60 gives 80*1.25/140 ≈ 0.71, and equal ratings give 0.625; once the
		// first player's Catch is at least four times the second's the chance reaches 1 and the
		// first player always wins this roll.
		float recieveWinnerChance = ((offensive.Attributes.Catch * recieveSpecialModifier) / (offensive.Attributes.Catch + defensive.Attributes.Catch));
		
		float rand = Random.value;
		if (rand < recieveWinnerChance) {
			recieveWinner = offensive;
			recieveLoser = defensive;
		}
		else {
			recieveWinner = defensive;
			recieveLoser = offensive;
		}	
		
		float recieveWinnerWeight = recieveWinner.Attributes.Strength + recieveWinner.Attributes.Catch;
		float recieveLoserWeight = recieveLoser.Attributes.Strength + recieveLoser.Attributes.Catch;
		
		// Strength plus Catch on each side, e.g. winner 70+80=150 against loser 60+60=120 gives
		// 150/270 ≈ 0.56, so a roll above that (about 44%) breaks the pass up.
		float strengthCatchChance = recieveWinnerWeight / (recieveWinnerWeight + recieveLoserWeight);
		
		rand = Random.value;
		if (rand > strengthCatchChance) {
			// Credit goes to the second player when the first is tagged OffensivePlayer, otherwise
			// to the first.
			FP_Controller_Base breakupPlayer = offensive.tag == "OffensivePlayer" ? defensive : offensive;
			ActionEventController.Instance.StartPassBrokenUp(breakupPlayer);
			
			BreakUpPass();
			
			Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Dropped, offensive);
			
			return;
		}
		else {
			if (recieveWinner.GetInstanceID() == offensive.GetInstanceID()) {
				ballCaught(offensive);
				return;
			}
			float positionDropModifier = 1.0f;
			
			
			float defenderDist = Vector3.Distance(defensive.transform.position, offensive.transform.position);
			float defenderTipDist = Vector3.Distance(defensive.transform.position, _football.transform.position);
			
			// The drop test is random*modifier < chance, so the 0.4 used when the second player is
			// not nearer the ball than the first player shrinks the roll and makes a drop more
			// likely.
			positionDropModifier = defenderTipDist < defenderDist ? 1.0f : .4f;
			if (BallDropped(defensive, positionDropModifier)) {
				FP_Controller_Base breakupPlayer = defensive.tag == "OffensivePlayer" ? offensive : defensive;
				ActionEventController.Instance.StartPassBrokenUp(breakupPlayer);
				
				TipFootball();
			}
			else {
				ballCaught(defensive);
			}
		}
	}
	
	/// <summary>
	/// Removes any hand-held ball from every competitor, gives the winner one and despawns the
	/// flying ball; nulling _football makes the hand-tracking coroutine skip its own award if it is
	/// still running.
	/// </summary>
	private void ballCaught(FP_Controller_Base winningPlayer) {
		foreach (FP_Controller_Base competitor in _competingPlayersList) {
			competitor.DespawnFootballInHand();
		}
		
		winningPlayer.SpawnFootballInHand();
		winningPlayer.CaughtPass();
		
		_football.BallIsLive = false;
		
		if (_football != null) {
			_football.Despawn();
			_football = null;
		}
	}
	
	/// <summary>
	/// Returns true when the ball comes loose. Catch mode never drops. Drop mode forces one drop
	/// and then switches to Weighted, so it applies to a single touch. Weighted mode compares a
	/// random roll with catchingPercentage, which is the drop chance despite its name.
	/// </summary>
	private bool BallDropped(FP_Controller_Base player, float positionDropModifier) {
		if (Settings.Instance.CatchMode == Settings.CatchingModes.Catch)
			return false;
		
		if (Settings.Instance.CatchMode == Settings.CatchingModes.Drop) {
			Settings.Instance.CatchMode = Settings.CatchingModes.Weighted;
			return true;
		}
		
		float catchingPercentage = (GT_Helpers.RangeValue(dropPassRangeMin, dropPassRangeMax, 100.0f - player.Attributes.Catch) + dropPassRangeMin) * 0.01f;
		if (player.CurrentState == FP_Controller_Base.PlayerStates.DiveCatch)
			catchingPercentage *= 1.5f;
		
		if (player.transform.tag == "DefensivePlayer") {
			float difficultyModifier = 1.1f;
			catchingPercentage = catchingPercentage * DifficultyController.Instance.defenderDropMultiplier * difficultyModifier;
			
			// A defender behind the line of scrimmage on the z axis gets a fixed 0.95 drop chance,
			// replacing the difficulty scaling above.
			if (player.transform.position.z < DownAndDistanceController.Instance.LineOfScrimmage) {
				catchingPercentage = 0.95f;
			}
		}
		
		float randomNumber = Random.value * positionDropModifier;
		// Tutorial mode never drops, though the random roll is still drawn first.
		if (SceneScript_Base.Instance.tutorialMode) {
			return false;
		}
		else {
			if (randomNumber < catchingPercentage) {
				return true;
			}
			else {
				return false;
			}
		}
	}
	
	private void TempCatchOverride(Football football, FP_Controller_Base player) {
		player.CaughtPass();
		player.SpawnFootballInHand();
		
		Destroy(football.gameObject);
	}
	
	#endregion
	
	#region Broken Up
	
	/// <summary>
	/// Knocks the ball loose with random impulses along its local axes; a _tipCount of 1 uses the
	/// wider ranges, any other count the narrower. The z impulse is a fraction of the reversed z
	/// velocity, pushing the ball back against its travel. Ends with ResetCatch so the next touch
	/// starts a fresh catch.
	/// </summary>
	private void TipFootball() {
		_tipCount++;
		
		// Must come before the forces, since a kinematic body pinned to a hand ignores
		// AddRelativeForce.
		ReactivateFootball();
		
		Rigidbody footballRB = _football.transform.root.GetComponent<Rigidbody>();
		
		if (footballRB != null) {
			float upForceRead = 0;
			float ySpinRead = 0;
			float zThrowRead = 0;
			
			if (_tipCount == 1) {
				upForceRead = UnityEngine.Random.Range(-5.0f, 5.0f);
				ySpinRead = UnityEngine.Random.Range(-0.5f, 6.5f);
				zThrowRead = UnityEngine.Random.Range(0.0f, 1.0f) * -footballRB.velocity.z;
			}
			else {
				upForceRead = UnityEngine.Random.Range(-4f, 4f);
				ySpinRead = UnityEngine.Random.Range(-1.0f, 2.0f);
				zThrowRead = UnityEngine.Random.Range(0.0f, 0.2f) * -footballRB.velocity.z;
			}
			footballRB.AddRelativeTorque(
				UnityEngine.Random.Range(-100f, 100f), 
				UnityEngine.Random.Range(-300f, 300f), 
				UnityEngine.Random.Range(-20f, 20f), 
			ForceMode.Impulse);
			
			footballRB.AddRelativeForce(
				upForceRead, 
				ySpinRead, 
				zThrowRead, 
				ForceMode.Impulse);
		}
		
		AudioController.Play("Tackle", _football.transform);
		
		_competingPlayersList[0].CurrentState = FP_Controller_Base.PlayerStates.ChaseBall;
		
		_football.IsTipped = true;
		
		Messenger.ReportBallEvent(Messenger.BallEvents.Tipped, _football);
		
		ResetCatch();
	}
	
	/// <summary>
	/// Hides the mesh, makes the collider a trigger and the body kinematic so the ball can be
	/// placed at the hand each frame without physics moving it.
	/// </summary>
	private void DeactivateFootball() {
		MeshRenderer mr = _football.transform.FindChild("FootballZTransform/FootballMesh").GetComponent<MeshRenderer>();
        mr.enabled = false;
		
		MeshCollider meshCollider = _football.GetComponent<MeshCollider>();
        meshCollider.isTrigger = true;

        Rigidbody　rb = _football.GetComponent<Rigidbody>();
		rb.isKinematic = true;
	}
	
	private void ReactivateFootball() {
		foreach (FP_Controller_Base competitor in _competingPlayersList) {
			competitor.DespawnFootballInHand();
		}
		
		if (_football != null) {
            MeshRenderer mr = _football.transform.FindChild("FootballZTransform/FootballMesh").GetComponent<MeshRenderer>();
			mr.enabled = true;
			
			Rigidbody　rb = _football.GetComponent<Rigidbody>();
			rb.isKinematic = false;
			
			MeshCollider meshCollider = _football.GetComponent<MeshCollider>();
        	meshCollider.isTrigger = false;

			_football.BallIsLive = true;
		}
	}
	
	private void BreakUpPass() {
		
		TipFootball();
	}
	
	#endregion
	
	#region Private Timers
	
	/// <summary>
	/// Moves the ball to the hand every frame until _catchTimeThreshold seconds pass since
	/// _catchStartTime, then awards the catch to the first player if the ball still exists.
	/// </summary>
	private IEnumerator TrackFootballInHandPosition(Transform handPosition) {
		DeactivateFootball();
		
		_usePlayersHandPosForFootball = true;
		while(_usePlayersHandPosForFootball) {
			_football.transform.position = handPosition.position;
			
			if (Time.time - _catchStartTime > _catchTimeThreshold) {
				_usePlayersHandPosForFootball = false;
			}
			
			yield return null;
		}
		
		if (_football != null) {
			ballCaught(_competingPlayersList[0]);
		}
		
		ResetCatch();
	}
	
	private void ResetCatch() {
		_tipCount = 0;
		_competingPlayersList.Clear();
		
		_usePlayersHandPosForFootball = false;
	}
	
	#endregion
	
	#region Gameplay Event Response
	
	protected override IEnumerator PreSnapStart() {
		yield return null;
		
		ResetCatch();
	}
	
	#endregion
	
	#region Static References
	
	/// <summary>
	/// Lazily finds the scene's CatchDecider, or adds one to a "__GameplayControllers" object,
	/// reusing that object when it exists.
	/// </summary>
	public static CatchDecider Instance {
		get {
			if (!_instance) {
				_instance = (CatchDecider)FindObjectOfType(typeof(CatchDecider));
		       	if (!_instance) {
					GameObject container = GameObject.Find("__GameplayControllers");
					if (container == null) {
						container = new GameObject();
						container.name = "__GameplayControllers";
					}
					
					_instance = container.AddComponent<CatchDecider>() as CatchDecider;
				}
			}
			
			return _instance;
		}
	}
	
	#endregion
}
