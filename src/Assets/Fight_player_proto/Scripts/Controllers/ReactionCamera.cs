/*
 * Runs a short orbiting close-up camera on one player after a play. StartReactionSequence picks
 * the target: the given transform, else the ball carrier, else the quarterback. It then starts
 * CamReactionStart, which swaps off the gameplay camera, finds a bone to follow and seeds random
 * height, dolly and spin speeds. Update then calls AnimateCamera each frame while
 * reactionCamEnabled is set. The pre-snap, intro and play-start overrides shut everything down
 * through DisableCam.
 */
using UnityEngine;
using System.Collections;

public class ReactionCamera : MessengerEnabledBehavior {

	public Transform camMovement;
	public Transform pivot;
	public Camera reactionCamera;
	public GameObject cameraLookTarget;
	public Transform playerTarget;
	public float initialCamHeightPos = 0.5f;
	public float rotateSpeed;
	public float dollySpeed;
	public float heightSpeed;
	public float initialCamYRot;
	
	public Vector3 testPlayerPos = new Vector3(0, 0, 52);
	
	void Start()
	{

	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		// Update stays idle until CamReactionStart sets this flag again.
		reactionCamEnabled = false;
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
	}

	public void StartReactionSequence()
	{
		// A null target makes the overload fall back to the ball carrier, then the quarterback;
		// scoreboard mode defaults on, so fireworks play.
		StartReactionSequence (null);
	}
	
	bool _limitAimTowardsScoreboard;
	
	public void StartReactionSequence(Transform pTarget , bool towardsScoreboard=true)
	{
		// SetInitialAnimValues reads this once, and AnimateCamera reads it every frame.
		_limitAimTowardsScoreboard = towardsScoreboard;
		if (pTarget != null)
		{
			playerTarget = pTarget;
		}
		else
		{
			playerTarget = GameBallController_Base.Instance.BallCarrier != null ? GameBallController_Base.Instance.BallCarrier.transform : null;
		}

		if (playerTarget == null)
		{
			playerTarget = Team_Offense.Instance.QB.transform;
		}

		StartCoroutine("CamReactionStart");
		if (towardsScoreboard)
		{
			SceneScript_Base.Instance.StartFireworks ();
			AudioController.Play ("Fireworks", 0.8f,0f,0f);
		}
	}
	
	private Transform _playerBoneRoot = null;
	bool reactionCamEnabled = false;
	
	private IEnumerator CamReactionStart()
	{
		if (playerTarget == null)
		{
			Debug.LogError("No Target Found");
			yield break;
		}
		// Position to target
		pivot.gameObject.SetActive(true);
		reactionCamera.gameObject.SetActive(true);
		
		SceneScript_Base.Instance.GameplayCamera.enabled = false;
		reactionCamera.enabled = true;
		reactionCamEnabled = true;
       
		// The rig moves to the player only once; pivot and camMovement offsets stay local to this
		// spot.
		transform.position = playerTarget.position;
        
		// The root bone is preferred because the animated body can drift from the player's
		// transform.
		FP_RootBoneLocator boneLocator = playerTarget.GetComponentInChildren<FP_RootBoneLocator>();
		if ( boneLocator != null)
		{
			_playerBoneRoot = boneLocator.transform;
		}
		else
		{
			_playerBoneRoot = playerTarget;
			print ("In player Target Instead");
		}
		
		SetReactionCamTarget(cameraLookTarget);
		// Set Initial animated values
		SetInitialAnimValues();
		reactionCamera.gameObject.GetComponent<SmoothLookAt>().smooth = true;

		// The Skip panel appears one second into the sequence.
		yield return new WaitForSeconds( 1.0f );
		PanelController2.Instance.ShowPanel("Skip");

		yield return null;
	}
		
	private void SetInitialAnimValues()
	{
		// Height
		Vector3 pos = camMovement.localPosition;
		pos.y = Random.Range(.5f, 1.4f);
		pos.y = initialCamHeightPos;
		// Heights above 0.9 drift down and lower ones drift up; for example, 0.5 gives heightSpeed
		// in 0.05..0.2.
		heightSpeed = pos.y > 0.9f ? Random.Range(-.2f, -.05f) : Random.Range(.05f, .2f);
		
		// dolly direction
		dollySpeed = Random.Range(0.75f, 1.5f);
		// The start distance grows with dolly speed: speed 1.0 gives z = 5.5, which AnimateCamera
		// later clamps to 2.45..10.
		pos.z = dollySpeed *  5 + 0.5f;
		camMovement.localPosition = pos;
		
		// spin
		rotateSpeed = Random.Range(20f, 30f);
		
		//Constrain spin to be close to scoreboard
		
		float rotationaLimitation = 180;
		if (_limitAimTowardsScoreboard)
			rotationaLimitation = 30;
		
		Vector3 startingRotation = new Vector3(0, Random.Range(0, rotationaLimitation),0);
		// The random sign spreads the start angle over ±limit, for example ±30 degrees in
		// scoreboard mode.
		startingRotation.y = Random.value> 0.5f ? -startingRotation.y : startingRotation.y;
		
		if (startingRotation.y >  0)
			rotateSpeed *= -1;
		
		// The start is pushed back against the spin. For angle 20 and speed 25, the spin flips to
		// -25 and the start becomes 20 + 32.5 = 52.5, so the sweep runs back toward zero.
		startingRotation.y -= rotateSpeed* 1.3f;
		
		pivot.localRotation = Quaternion.Euler(startingRotation);
	}
	
	public void SetReactionCamTarget(GameObject target)
	{
		if (target == null)
		{
			// With a null target, SmoothLookAt aims at this rig's root.
			target = this.gameObject;
		}
		reactionCamera.gameObject.SetActive(true);
		reactionCamera.gameObject.GetComponent<SmoothLookAt>().target = target.transform;
	}
	
	void Update()
	{
		if (!reactionCamEnabled)
			return;
		
		if (playerTarget == null)
		{
			return;
		}
		
		AnimateCamera();
	}
	
	Vector3 _scoreBoardLocation;
	private void AnimateCamera()
	{
	
		_scoreBoardLocation = new Vector3(0, 43f, 140);
		
		Vector3 directionTowardsScoredBoard = (_scoreBoardLocation - _playerBoneRoot.position).normalized;
		if (_limitAimTowardsScoreboard)
		{
			// The look point sits 1.2 units from the bone toward the scoreboard position.
			cameraLookTarget.transform.position = _playerBoneRoot.position + directionTowardsScoredBoard * 1.2f;
		}
		else
		{
			cameraLookTarget.transform.position = _playerBoneRoot.position;
		}
		float speedMultiplier = 4f;
		// Position
		Vector3 pos = camMovement.localPosition;

		// Each speed loses its own value times deltaTime; at 60 fps that is about 1.7% per frame,
		// so motion eases out.
		heightSpeed = heightSpeed - (heightSpeed * Time.deltaTime);
		dollySpeed = dollySpeed - (dollySpeed * Time.deltaTime);
		
		// The negative dolly pulls z toward the 2.45 floor, closing in on the player.
		pos.z = Mathf.Clamp(pos.z + -dollySpeed * Time.deltaTime * speedMultiplier, 2.45f, 10f); // zoom  
		pos.y = Mathf.Clamp(pos.y + heightSpeed * Time.deltaTime * speedMultiplier, 0.4f, 3.25f);
		
		camMovement.localPosition = pos;
		
		// Spin
		pivot.Rotate(Vector3.up, rotateSpeed * Time.deltaTime * speedMultiplier);
		rotateSpeed = rotateSpeed - Time.deltaTime * rotateSpeed;

	}
	
	protected override IEnumerator PreSnapStart()
	{
		DisableCam();
		yield return base.PreSnapStart();
	}
	
	protected override IEnumerator IntroStarted()
	{
		yield return null;
		DisableCam();
	}

	protected override IEnumerator PlayStart()
	{
		// The reaction view lingers half a second after the play starts.
		yield return new WaitForSeconds(0.5f);
		DisableCam();
	}
	
	private void DisableCam()
	{
		reactionCamera.gameObject.SetActive(false);
		AudioController.Stop ("Fireworks", 1.0f);
		SceneScript_Base.Instance.ShutOffFireworks ();
		reactionCamEnabled = false;
		pivot.gameObject.SetActive(false);
		reactionCamera.gameObject.GetComponent<SmoothLookAt>().target = null;
	}
	protected override IEnumerator GameOver()
	{
		// This skips DisableCam, so the camera object and fireworks are left as they are.
		reactionCamEnabled = false;
		yield return null;
	}
}
