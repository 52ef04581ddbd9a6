/*
 * Drives a player's Animator from gameplay code by writing parameters through name hashes cached
 * when the component is created. Many actions pulse a parameter: they set a bool or integer, and a
 * coroutine puts it back after one frame or a fixed delay, so the Animator sees the change without
 * the value sticking. Speed, direction, acceleration, shoulder and ball values go through
 * properties that write only while InternalControl is true; the action methods write regardless of
 * that flag. Dive, both Tackle overloads and GetTackled start a coroutine that follows layer 0
 * state tags, stops the motor during NoLocomotion states and finally sets isStanding. OnDisable
 * cancels all of these coroutines.
 */
using UnityEngine;
using System.Collections;

public class FP_AvatarController : MonoBehaviour
{
    /// <summary>
    /// Last action requested through this component; the action methods set it and nothing here
    /// clears it, so it can name an animation that has already ended.
    /// </summary>
    public AnimationTypes currentAnimation;
    
    private Animator _animator;
	private FP_Controller_Base _controller;

    public enum AnimationTypes
    {
        None,
        Jump,
        SpinLeft,
        SpinRight,
        JukeLeft,
        JukeRight,
        Truck,
        ReactBad,
        ReactGood,
        Celebrate,
        SideMove,
        SpecialMoveRight,
        SpecialMoveLeft,
        Dive,
        StandUp,
        Idle,
        Tackle,
        GetTackled,
        CatchReach,
        CatchSuccessful,
        PassIdle,
        Pass,
        EndzoneDive,
    }

    /// <summary>
    /// When false, the property setters below drop their writes while the getters still read the
    /// Animator; the action methods never consult this flag.
    /// </summary>
    public bool InternalControl = true;
    /// <summary>
    /// Cleared by Dive and GetTackled, and set again by ForcePreSnapStance or when
    /// DisableLocomotionUntilStanding sees layer 0 leave its Tackled and NoLocomotion states.
    /// </summary>
    public bool isStanding = true;

    private bool _idleAnimationPlaying;
    private int _numIdles = 10;

    /// <summary>
    /// Each parameter name is hashed once per instance so calls skip a string lookup; every string
    /// must match a parameter name in the Animator controller exactly.
    /// </summary>
    private int _animIndexHash = Animator.StringToHash("AnimIndex");
    private int _speedHash = Animator.StringToHash("Speed");
    private int _accelHash = Animator.StringToHash("Accel");
    private int _directionHash = Animator.StringToHash("Direction");
    private int _jumpHash = Animator.StringToHash("Jump");
    private int _diveHash = Animator.StringToHash("Dive");
    private int _truckHash = Animator.StringToHash("Truck");
    private int _imOpenHash = Animator.StringToHash("ImOpen");
    private int _noLocomotionHash = Animator.StringToHash("NoLocomotion");
    private int _isRightHandedHash = Animator.StringToHash("IsRightHanded");
    private int _specialMoveIsRightHash = Animator.StringToHash("SpecialMoveIsRight");
    private int _shoulderSquareHash = Animator.StringToHash("ShouldersSquare");
    private int _sideMoveHash = Animator.StringToHash("SideMove");
    private int _forceFinishHash = Animator.StringToHash("ForceFinish");
    private int _idleHash = Animator.StringToHash("Idle");
    private int _idleIndexHash = Animator.StringToHash("IdleIndex");
    private int _locomotionIndexHash = Animator.StringToHash("LocomotionIndex");
    private int _tackleHash = Animator.StringToHash("Tackle");
	private int _qbPassState = Animator.StringToHash("QBPassState");

    private int _getTackledHash = Animator.StringToHash("GetTackled");
    private int _CatchHash = Animator.StringToHash("Catch");
    private int _celebrationTriggerHash = Animator.StringToHash("CelebrationTrigger");
    private int _celebrationIndexHash = Animator.StringToHash("CelebrationIndex");
    private int _finishGameHash = Animator.StringToHash("FinishGame");
    private int _introIdleHash = Animator.StringToHash("IntroIdle");
    private int _rightSideHash = Animator.StringToHash("RightSide");
    private int _stopWaveHash = Animator.StringToHash("StopWave");
    private int _endzoneDiveHash = Animator.StringToHash("EndzoneDive");
    private int _reactOverrideHash = Animator.StringToHash("ReactOverride");
    private int _reactStartHash = Animator.StringToHash("ReactStart");
    private int _reactGoodHash = Animator.StringToHash("ReactGood");
    private int _reactBadHash = Animator.StringToHash("ReactBad");
    private int _reactTypeHash = Animator.StringToHash("ReactType");
    private int _reactIsStaticHash = Animator.StringToHash("ReactIsStatic");
    private int _animIndexUpperHash = Animator.StringToHash("AnimIndexUpper");
    private int _hasBallHash = Animator.StringToHash("HasBall");
    private int _freezeHash = Animator.StringToHash("Freeze");
    private int _reactIndexHash = Animator.StringToHash("ReactIndex");
    private int _fieldIdleStartHash = Animator.StringToHash("FieldIdleStart");
    private int _tackleIndexHash = Animator.StringToHash("TackleIndex");

    private void Awake()
    {
        // The Animator may sit on this object or any child, while the controller and attributes
        // are read from this object only.
        _animator = transform.GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        if (_animator == null)
        {
            Debug.LogWarning("The Animator can't be Found");
        }

        // Sets the second animator layer, index 1, to full weight.
        _animator.SetLayerWeight(1, 1);
        _controller = GetComponent<FP_Controller_Base>();
    }

    private void OnEnable()
    {
        // Handedness is pushed half a second after each enable, through a coroutine that OnDisable
        // cancels.
        StartCoroutine(DelayEnable());
    }

    private IEnumerator DelayEnable()
    {
        yield return new WaitForSeconds(0.5f);
        // Needs an FP_PlayerAttributes component on this same GameObject; the value is read once
        // per enable, so later changes reach the Animator only after the next enable.
        if (GetComponent<FP_PlayerAttributes>().IsRightHanded)
            _animator.SetBool(_isRightHandedHash, true);
        else
            _animator.SetBool(_isRightHandedHash, false);
    }

    private void OnDisable()
    {
        // Cancels every pending reset and state watch, so a parameter pulsed just before disabling
        // stays at its set value.
        StopAllCoroutines();
    }

    public float Speed
    {
        get { return _animator.GetFloat(_speedHash); }
        set
        {
            if (InternalControl)
                _animator.SetFloat(_speedHash, value); 
            
        }
    }

    public float Direction
    {
        set
        {
            if (InternalControl)
                _animator.SetFloat(_directionHash, value);

        }
    }

    public bool ShouldersSquare
    {
        get
        {
            return _animator.GetBool(_shoulderSquareHash);
        } 
        set
        {
            if (InternalControl)
                _animator.SetBool(_shoulderSquareHash, value);
        }
    }

    public float Accel
    {
        get { return _animator.GetFloat(_accelHash); }
        set
        {
            if (InternalControl)
                _animator.SetFloat(_accelHash, value);
        }
    }

    public bool HasBall
    {
        get
        {
            return _animator.GetBool(_hasBallHash);
        }
        set
        {
            if (InternalControl)
            {
                _animator.SetBool(_hasBallHash, value);
            }
        }
    }

    public void Jump()
    {
        currentAnimation = AnimationTypes.Jump;
        _animator.SetBool(_jumpHash, true);
        // The one-frame reset keeps Jump true only until the next frame.
        StartCoroutine(ResetBoolean(_jumpHash));
    }

    public void EndZoneDive()
    {
        currentAnimation = AnimationTypes.Jump;
        _animator.SetTrigger(_endzoneDiveHash);
    }

    public void Freeze()
    {
        _animator.SetTrigger(_freezeHash);
    }

    #region "Special Moves"

    public void SpinLeft()
    {
        currentAnimation = AnimationTypes.SpinLeft;
        // SideMove pulses the shared SideMove bool; the side flag and AnimIndex set in the same
        // frame choose the variant, index 1 for spins and 0 for jukes.
        SideMove();
        _animator.SetBool(_specialMoveIsRightHash, false);
        _animator.SetInteger(_animIndexHash, 1);
    }

    public void SpinRight()
    {
        currentAnimation = AnimationTypes.SpinRight;
        SideMove();
        _animator.SetBool(_specialMoveIsRightHash, true);
        _animator.SetInteger(_animIndexHash, 1);
    }

    public void fixTransition()
    {
        // Prints the name hash of layer 0's current transition to the console.
        print(_animator.GetAnimatorTransitionInfo(0).nameHash.ToString());
    }

    public void JukeLeft()
    {
        currentAnimation = AnimationTypes.JukeLeft;
        SideMove();
        _animator.SetBool(_specialMoveIsRightHash, false);
        _animator.SetInteger(_animIndexHash, 0);
    }

    public void ForceFinishOn()
    {
        _animator.SetBool(_forceFinishHash, true);
        // ForceFinish stays true for 0.1 seconds before DelayForceFinishOff clears it.
        StartCoroutine(DelayForceFinishOff());
    }

    public void ForceFinishOff()
    {
        _animator.SetBool(_forceFinishHash, false);
    }

    private IEnumerator DelayForceFinishOff()
    {
        yield return new WaitForSeconds(0.1f);
        ForceFinishOff();
    }

    public void Truck()
    {
        currentAnimation = AnimationTypes.Truck;
        _animator.SetBool(_truckHash, true);
        StartCoroutine(ResetBoolean(_truckHash));
    }
    #endregion

    #region "Emotes"

    public void ReactBad(int animIndex, bool inPlace)
    {
        int reactLength = 6;
        currentAnimation = AnimationTypes.ReactBad;
        
        int randomReaction = animIndex;
        if (animIndex < 0)
        {
            // A negative animIndex picks a random variant; the integer Random.Range excludes its
            // upper bound, so Range(0, 6) yields 0 to 5, while a non-negative index is passed
            // through unchecked.
            randomReaction = Random.Range(0, reactLength);
        }
        // Both triggers, the in-place flag and the index are set in the same frame, so the
        // transition they fire can read all four together.
        _animator.SetTrigger(_reactStartHash);
        _animator.SetTrigger(_reactBadHash);
        _animator.SetBool(_reactIsStaticHash, inPlace);
        _animator.SetInteger(_reactIndexHash, randomReaction);
    }

    public void ReactGood(int animIndex, bool inPlace)
    {
        // Same as ReactBad but with five variants: Range(0, 5) yields 0 to 4.
        int reactLength = 5;
        currentAnimation = AnimationTypes.ReactGood;

        int randomReaction = animIndex;
        if (animIndex < 0)
        {
            randomReaction = Random.Range(0, reactLength);
        }

        _animator.SetTrigger(_reactStartHash);
        _animator.SetTrigger(_reactGoodHash);
        _animator.SetBool(_reactIsStaticHash, inPlace);
        _animator.SetInteger(_reactIndexHash, randomReaction);
    }

    /// <summary>
    /// Triggers stay set until a transition consumes them, so this clears any reaction triggers
    /// still pending and the in-place flag.
    /// </summary>
    public void ResetReactions()
    {
        _animator.ResetTrigger(_reactGoodHash);
        _animator.ResetTrigger(_reactBadHash);
        _animator.ResetTrigger(_reactStartHash);
        _animator.SetBool(_reactIsStaticHash, false);
    }

    public void Celebrate()
    {
        currentAnimation = AnimationTypes.Celebrate;
        _animator.SetTrigger(_celebrationTriggerHash);

    }

    public void React(ReactionController.ReactionTypes reaction, bool inPlace)
    {
        // Both bad types draw a random ReactBad, generic and first-down good draw a random
        // ReactGood, a good touchdown celebrates without using inPlace, and any other type leaves
        // the Animator untouched.
        switch (reaction)
        {
            case ReactionController.ReactionTypes.BadGeneric:
                ReactBad(-1, inPlace);
                break;
            case ReactionController.ReactionTypes.BadTouchdown:
                ReactBad(-1, inPlace);
                break;
            case ReactionController.ReactionTypes.GoodGeneric:
                ReactGood(-1, inPlace);
                break;
            case ReactionController.ReactionTypes.GoodFirstDown:
                ReactGood(-1, inPlace);
                break;
            case ReactionController.ReactionTypes.GoodTouchdown:
                Celebrate();
                break;
            default:
                break;
        }
    }

	private void ReactInPlace(ReactionController.ReactionTypes reaction)
	{

	}

    public void ImOpen(bool isOpen)
    {
        if (isOpen)
        {
            bool isLeft = true;
            // For a unit forward vector, a dot above 0.4 means it lies within about 66 degrees of
            // the axis. Facing +Z, the flag is false only when the controller stands at negative
            // X; facing +X, it is false only while moving toward +X; any other facing uses
            // handedness. The first test wins when both hold: a diagonal facing gives 0.707 on
            // each axis and takes the position branch.
            if (Vector3.Dot(Vector3.forward, _controller.Rotator.forward) > .4f)
            {
                if (_controller.transform.position.x < 0)
                    isLeft = false;
               
            }
            else if (Vector3.Dot(Vector3.right, _controller.Rotator.forward) > .4f)
            {
                if (_controller.Motor.CurrentVelocity.x > 0)
                    isLeft = false;
            }
            else
            {
                isLeft = _controller.Attributes.IsRightHanded;
            }

            _animator.SetBool(_imOpenHash, true);
            _animator.SetBool(_rightSideHash, isLeft);
        }
        else
        {
            _animator.SetBool(_imOpenHash, false);
        }
    }

    public void StopWave()
    {
        // Clears the same ImOpen bool as ImOpen(false) and leaves RightSide unchanged.
        _animator.SetBool(_imOpenHash, false);
    }

    public void JukeRight()
    {
        currentAnimation = AnimationTypes.JukeRight;
        SideMove();
        _animator.SetBool(_specialMoveIsRightHash, true);
        _animator.SetInteger(_animIndexHash, 0);
    }

    private void SideMove()
    {
        _animator.SetBool(_sideMoveHash, true);
        // Two calls in one frame still produce a single pulse, because both resets land on the
        // next frame.
        StartCoroutine(ResetBoolean(_sideMoveHash));
    }

    public void SpecialMoveRight()
    {
    }

    public void SpecialMoveLeft()
    {
    }

    public void SpecialMoveRandom()
    {
    }

    public void SpecialSideMove()
    {
    }

    #endregion

    #region "Dive"
    public void Dive()
    {
        currentAnimation = AnimationTypes.Dive;
        _animator.SetBool(_diveHash, true);
        StartCoroutine(ResetBoolean(_diveHash));
        // Started by name, so it must remain a method of this class. It begins with a one-frame
        // wait, so setting isStanding to false right after the call is not overwritten by the
        // coroutine.
        StartCoroutine("DisableLocomotionUntilStanding");
        isStanding = false;
    }
    #endregion

    #region "StandUp"
    public void StandUp(int AnimNum)
    {
        currentAnimation = AnimationTypes.StandUp;
        _animator.SetBool(_idleHash, true);
        // Idle pulses for one frame while AnimIndex carries the stand-up variant over that same
        // frame, then AnimIndex drops back to 0.
        StartCoroutine(ResetBoolean(_idleHash));
        _animator.SetInteger(_animIndexHash, AnimNum);
        StartCoroutine(ResetInteger(_animIndexHash, 0));
    }
    #endregion
    #region "Idle"

    public void Idle(int AnimNum)
    {
        // A randomized idle sends IdleIndex 0 instead of AnimNum.
        Idle(AnimNum,true);
    }

	public void ForcePreSnapStance(string stateName)
	{
		isStanding = true;
		
		// Play jumps straight into the PreSnapStance state without waiting for a transition.
		_animator.Play("PreSnapStance");
	}

    public void ForceQBReadyPass()
    {
        // Value 4 has no reset here, and while it holds, PassIdle does nothing, because it acts
        // only when QBPassState is 0.
        _animator.SetInteger(_qbPassState, 4);
    }

	public void ForcePreSnapStance(int animNum)
	{
		isStanding = true;

		// Idles only when layer 0 is not already in a PreSnapStance-tagged state, so repeated
		// calls do not restart the stance; animNum is sent unrandomized as IdleIndex.
		if(!_animator.GetCurrentAnimatorStateInfo(0).IsTag("PreSnapStance"))
			Idle (animNum, false);


	}

	public void Idle(int animNum, bool randomizeIdle)
	{
		currentAnimation = AnimationTypes.Idle;

		_animator.SetBool (_idleHash, true);
		
		// Randomizing sends 0, so a caller passing animNum 0 without randomizing sends the same
		// value.
		if(randomizeIdle)
			_animator.SetInteger (_idleIndexHash, 0);
		else
			_animator.SetInteger (_idleIndexHash, animNum);
		

		StartCoroutine (ResetBoolean (_idleHash));
	}

    public void FieldIdle()
    {
        // Extra logging only for objects whose name contains X.
        if (gameObject.name.Contains("X"))
        {
            Debug.Log("Field Idle: " + gameObject.name);
        }
        _animator.SetTrigger(_fieldIdleStartHash);
    }

    public void IntroIdle()
    {
        // Integer Random.Range(1, 7) yields 1 to 6, so AnimIndex is never 0 during the intro
        // pulse.
        StartCoroutine(IntroIdle(UnityEngine.Random.Range(1, 7)));
    }

    IEnumerator IntroIdle(int animNum)
    {
        // A random wait from 0 to 0.9 seconds staggers players started in the same frame;
        // IntroIdle and AnimIndex then hold for 0.2 seconds before resetting.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, .9f));
        _animator.SetBool(_introIdleHash, true);
        StartCoroutine(ResetBoolean(_introIdleHash, .2f));
        _animator.SetInteger(_animIndexHash, animNum);
        StartCoroutine(ResetInteger(_animIndexHash, 0, .2f));
    }

    public void FinishGameCelebration(int celebrationIndex)
    {
        _animator.SetTrigger("FinishGameCelebration");
    }
    #endregion

    #region "Tackle"
    public void Tackle(HelperStructs.Directions tackleDir)
    {
        currentAnimation = AnimationTypes.Tackle;                  
        // The direction's integer value goes straight into the Tackle parameter and indexes a
        // nine-entry count table, so it must lie between 0 and 8.
        _animator.SetInteger(_tackleHash, (int)tackleDir);
        // Variants start at 3: with a count of 4, Random.Range(3, 4) always gives 3.
        int tackleAnimIndexNum = Random.Range(3, GetTackledAnimCount(tackleDir));
        StartCoroutine("DisableLocomotionUntilStanding");
        _animator.SetInteger(_animIndexHash, tackleAnimIndexNum);
                
        // Tackle and AnimIndex both return to 0 one frame later.
        StartCoroutine(ResetInteger(_tackleHash, 0));
        StartCoroutine(ResetInteger(_animIndexHash, 0));
    }

    public void Tackle(int tackleIndexNum)
    {
        currentAnimation = AnimationTypes.Tackle;
        print("Should Trigger Tackle");
        // Only Tackle is set here; AnimIndex keeps whatever value it already holds.
        _animator.SetInteger(_tackleHash, tackleIndexNum);
        StartCoroutine(ResetInteger(_tackleHash, 0));
        StartCoroutine("DisableLocomotionUntilStanding");
    }

    private int TackleAnimCount(HelperStructs.Directions dir)
    {
        // Indexed by the direction's integer value; only value 1 has a nonzero count.
        int[] tackleAnimCounts = new int[9] { 0, 5, 0, 0, 0, 0, 0, 0, 0 };
        return tackleAnimCounts[(int)dir];
    }

    #endregion

    #region "GetTackled"
    public void GetTackled(HelperStructs.Directions tackleDir)
    {
        currentAnimation = AnimationTypes.GetTackled;                  
        // Unlike Tackle, both parameters hold for 0.2 seconds before resetting. isStanding is
        // cleared after the watch starts, which works because the watch waits a frame first.
        _animator.SetInteger(_getTackledHash, (int)tackleDir);
        int tackledAnimIndexNum = Random.Range(0, GetTackledAnimCount(tackleDir));
		tackledAnimIndexNum = 0;
        _animator.SetInteger(_animIndexHash, tackledAnimIndexNum);
        StartCoroutine("DisableLocomotionUntilStanding");
        StartCoroutine(ResetInteger(_getTackledHash, 0, .2f));
        StartCoroutine(ResetInteger(_animIndexHash, 0, .2f));

        isStanding = false;
    }

    private int GetTackledAnimCount(HelperStructs.Directions dir)
    {
        // Variant counts per direction value: values 1 and 2 have four each, the rest none.
        int[] tackledAnimCounts = new int[9] { 0, 4, 4, 0, 0, 0, 0, 0, 0};
        return tackledAnimCounts[(int)dir];
    }
    #endregion


    #region "Catch"

    public void CatchReach()
    {
        // Catch returns to 0 after 0.1 seconds; a CatchSuccessful made inside that window is
        // overwritten by this pending reset.
        _animator.SetInteger(_CatchHash, 1);
        StartCoroutine("DelayedCatchReset");
               
    }

    private IEnumerator DelayedCatchReset()
    {
        yield return new WaitForSeconds(0.1f);
        CatchReset();
    }

    public void CatchSuccessful()
    {
        currentAnimation = AnimationTypes.CatchSuccessful;
        // Catch 2 has no timed reset and stays until CatchReset or a pending reset from CatchReach
        // sets it back.
        _animator.SetInteger(_CatchHash, 2);
        
    }

    public void CatchReset()
    {
        _animator.SetInteger(_CatchHash, 0);
    }
    #endregion

    public void StopExcessiveMotion()
    {
        _animator.SetBool(_noLocomotionHash, true);
        // NoLocomotion stays true for 0.1 seconds.
        StartCoroutine(ResetBoolean(_noLocomotionHash, .1f));
    }

    IEnumerator DisableLocomotionUntilStanding()
    {
        // The one-frame wait lets the Animator take in parameters set in the calling frame before
        // state info is read.
        yield return null;
        bool tackleStarted = false;
        // Waits while layer 0's next state, the target of a running transition, is tagged Tackled;
        // it ends on the first frame where it is not, including when no transition runs.
        while(!tackleStarted)
        {
            AnimatorStateInfo nextAnimationStateInfo = _animator.GetNextAnimatorStateInfo(0);

            if(nextAnimationStateInfo.IsTag("Tackled"))
            {
                yield return null;
            }
            else
            {
                tackleStarted = true;
            }
        }

        bool hasStoodUp = false;
        // A Tackled current state just waits, a NoLocomotion state stops the motor on every frame
        // it persists, and any other state ends the watch; each pass yields at least once, and the
        // Tackled case twice.
        while(!hasStoodUp)
        {
            AnimatorStateInfo currentAnimationStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
     
            if(currentAnimationStateInfo.IsTag("Tackled"))
            {
                yield return null;
            }
            else if(currentAnimationStateInfo.IsTag("NoLocomotion"))
            {
                _controller.Motor.StopMotion();
            }
            else
            {
                hasStoodUp = true;
            }
            yield return null;
        }

        // Several watches can run at once, since each Dive or tackle starts a new one; the first
        // to finish sets isStanding.
        isStanding = true;

    }

    #region "ThrowAnims"

    public void PassIdle()
    {
        currentAnimation = AnimationTypes.PassIdle;
        // Sends state 1 only when layer 0 is not in a PassIdle-tagged state and no other pass
        // state is pending. The reset waits zero seconds, which still lasts into a later frame.
        if (!_animator.GetCurrentAnimatorStateInfo(0).IsTag("PassIdle") && _animator.GetInteger(_qbPassState) == 0)
        {
            _animator.SetInteger(_qbPassState, 1);
            StartCoroutine(ResetInteger(_qbPassState, 0, 0f));
        }

    }

    public void Pass()
    {
        currentAnimation = AnimationTypes.Pass;
        // State 2 holds for 0.1 seconds, and PassIdle sends nothing while it does.
        _animator.SetInteger(_qbPassState, 2);
        StartCoroutine(ResetInteger(_qbPassState, 0, .1f));
    }


    #endregion

	#region "CoroutineHelpers"

    /// <summary>
    /// Each helper sets a parameter back after a delay, and the overloads without one wait a single
    /// frame. A pending reset still fires if the parameter was set again meanwhile, cutting the
    /// newer pulse short.
    /// </summary>
    private IEnumerator ResetBoolean(int hashID, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        _animator.SetBool(hashID, false);
    }

    private IEnumerator ResetBoolean(string booleanToReset, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        _animator.SetBool(booleanToReset, false);
    }

    private IEnumerator ResetBoolean(int hashID)
    {
        yield return null;
        _animator.SetBool(hashID, false);
    }

    private IEnumerator ResetBoolean(string booleanToReset)
    {
        yield return null;
        _animator.SetBool(booleanToReset, false);
    }

    private IEnumerator ResetInteger(int hashID, int resetValue, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        _animator.SetInteger(hashID, resetValue);
    }

    private IEnumerator ResetInteger(string integerToReset, int resetValue, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        _animator.SetInteger(integerToReset, resetValue);
    }

    private IEnumerator ResetInteger(int hashID, int resetValue)
    {
        yield return null;
        _animator.SetInteger(hashID, resetValue);
    }

    private IEnumerator ResetInteger(string integerToReset, int resetValue)
    {
        yield return null;
        _animator.SetInteger(integerToReset, resetValue);
    }

    /// <summary>
    /// Assigning a new Animator redirects every later call to it, including running coroutines; its
    /// controller needs the same parameter names for the cached hashes to work.
    /// </summary>
    public Animator MyAnimator
    {
        get
        {
            return _animator;
        }
        set
        {
            _animator = value;
        }
    }
    #endregion

    void Log(string name, float val)
    {
        // Only objects whose name contains X_DB forward values to DebugGraph.
        if (transform.name.Contains("X_DB"))
        {
            DebugGraph.Log(name, val);
        }
    }
}
