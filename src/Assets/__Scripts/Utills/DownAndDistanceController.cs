/*
 * Tracks the current down, distance to gain and line of scrimmage during a play, and positions the
 * line-of-scrimmage and first-down markers to match. Game messages such as Snapped, Passed and
 * Catch choose which transform counts as the ball. While a play runs, a per-frame loop follows
 * that transform, records forward progress, and detects out-of-bounds and scoring. When PlayEnd
 * arrives, HandlePlayOver decides whether the result is a first down, the next down, a turnover on
 * downs or a reset. The markers are then moved and the new down and distance are pushed to
 * subscribers through the static UpdateDownAndDistanceDisplay event.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Subclasses override the virtual state coroutines and message handlers to change or remove parts
/// of this flow.
/// </summary>
public class DownAndDistanceController : MessengerEnabledBehavior
{

    #region Singleton

    /// <summary>
    /// The cached instance. Its `!_instance` check uses Unity's object truth test, so a destroyed
    /// component also counts as missing.
    /// </summary>
    private static DownAndDistanceController _instance;

    /// <summary>
    /// The getter first searches the scene for any existing controller and takes the first one
    /// found. It creates a fresh GameObject with this component only when none is found.
    /// </summary>
    public static DownAndDistanceController Instance
    {
        get
        {
            if(!_instance)
            {
                // First try to get the instance via FindObjectOfType
                DownAndDistanceController[] tmpC = FindObjectsOfType(typeof(DownAndDistanceController)) as DownAndDistanceController[];

                if (tmpC.Length > 0)
                {
                    // We found one, so assign it so we get a reference to it
                    _instance = tmpC[0];
                }
            }
            // This runs only when the scene search found nothing. The new object is named
            // "__GameplayControllers" so it can be picked out in the editor.
            if(_instance == null)
            {
                Debug.Log("I am spawning a new one even thought I shouldn't!!!!!");
                // Create a GameObject dynamically
                GameObject newObj = new GameObject();
                    
                // Add the DownAndDistanceController singleton
                _instance = newObj.AddComponent<DownAndDistanceController>();
                
                // Name it for easier identification within the editor
                newObj.name = "__GameplayControllers";
                
            }
            
            // Return singleton instance
            return _instance;
        }
    }
    
    #endregion

    /// <summary>
    /// Static, so subscribers receive updates from whichever controller instance raises it. It is
    /// raised only through UpdateDownAndDistanceDisplays, with (down, distance).
    /// </summary>
    public static event DownAndDistanceUpdated UpdateDownAndDistanceDisplay;
    public delegate void DownAndDistanceUpdated(int down, float distance);

    /// <summary>
    /// Each name must match a coroutine method of the same name, because UpdateStates starts the
    /// state coroutine by converting the enum value to a string.
    /// </summary>
    public enum DownAndDistStates
    {
        None,				
        PlayRunning,				
        ChallengeRunning
    }

    protected int _down;
    protected float _distance;
    protected float _lineOfScrimmage;
    protected float _ballFieldPosition;
    /// <summary>
    /// The furthest z reached by an offensive ball carrier during the play. HandlePlayOver uses it
    /// for safety, first-down and new line-of-scrimmage decisions.
    /// </summary>
    protected float _forwardProgress;            
    /// <summary>
    /// Once set, forward progress can only move forward (greater z). Before that, it follows the
    /// carrier both ways.
    /// </summary>
    protected bool _forwardProgressTackleStarted;
    public static float EndzoneLine = 50f;
    public Transform BallLocationTransform;
    public Transform LineOfScrimmageMarkerPrefab;                                 
    public Transform FirstDownLineMarkerPrefab;
    public Transform LineOfScrimmageMarker;
    public Transform FirstDownLineMarker;
    
    /// <summary>
    /// Set true when a fourth down fails, and cleared again on the next snap.
    /// </summary>
    public bool TurnOverOnDowns;

    [SerializeField]
    protected Transform _lineOfscrimmageGroup;

    /// <summary>
    /// Lazily resolves the group. It first looks for a scene object named "LineOfScrimmageObjects",
    /// then tries to instantiate a Resources prefab of that name. It returns null if both fail.
    /// </summary>
    public virtual Transform LineOfScrimmageGroup 
    {
        get
        {
            if(_lineOfscrimmageGroup == null)
            {
                string prefabName = "LineOfScrimmageObjects";
                GameObject newRoot = GameObject.Find(prefabName);
                
                if(newRoot != null) {
                    _lineOfscrimmageGroup = newRoot.transform;
                }
                else {
                    newRoot = Instantiate(Resources.Load(prefabName)) as GameObject;
                    if(newRoot != null) {
                        newRoot.name = prefabName;
                        _lineOfscrimmageGroup = newRoot.transform;
                    }
                }
            }

            return _lineOfscrimmageGroup;
        }
        set
        {
            _lineOfscrimmageGroup = value;
        }
    }

    /// <summary>
    /// The field rect is tested with (x, z) positions, so the rect's y axis stands for field z.
    /// </summary>
    protected Rect _fieldBoundsRect;
    protected Rect _errantBallRect;

    /// <summary>
    /// Keeps the UpdateStates loop alive. The shown code only ever sets it to true.
    /// </summary>
    protected bool _fsmRunning;
    protected DownAndDistStates _currentState;
    protected DownAndDistStates _prevState;
    /// <summary>
    /// These per-play result flags are cleared at the start of PlayRunning, set by the message
    /// handlers, and read by HandlePlayOver.
    /// </summary>
    protected bool _didScore;                   
    protected bool _interception;                                                 
    protected bool _incomplete;                                                   
    protected bool _outOfBounds;                                         
    protected int _initialFirstDownDistance = 10;
    
    public virtual float Distance 
    { 
        get { return _distance; }
        set { _distance = value; }
    }
    
    public virtual int Down
    {
        get { return _down; }
        set { _down = value; }
    }
    
    public virtual int InitialFirstDownDistance
    {
        get { return _initialFirstDownDistance; }
        set { _initialFirstDownDistance = value; }
    }

    public virtual float LineOfScrimmage
    {
        get { return _lineOfScrimmage; }
        set { _lineOfScrimmage = value; }
    }

    public virtual Rect FieldBoundsRect
    {
        get { return _fieldBoundsRect; }
        set { _fieldBoundsRect = value; }
    }
    
    public virtual DownAndDistStates CurrentState
    {
        get { return _currentState; }
        set { _currentState = value; }
    }

    public virtual DownAndDistStates PrevState
    {
        get { return _prevState; }
        set { _prevState = value; }
    }

    public virtual float BallFieldPosition
    {
        get { return _ballFieldPosition; }
        set { _ballFieldPosition = value; }
    }
    
    public virtual Rect ErrantBallRect
    {
        get { return _errantBallRect; }
        set { _errantBallRect = value; }
    }

    /// <summary>
    /// Awake and OnEnable have already run by now, so the group and markers exist before Reset
    /// positions them. The 4-second wait delays the first display push after setup.
    /// </summary>
    public virtual IEnumerator Start()
    {
        Inits();
        yield return new WaitForSeconds(4f); 
        UpdateDownAndDistanceDisplays();   
    }

    protected virtual void Inits()
    {  
        // Field bounds span x from -18 to 18 and z from -59.7 to 59.8. The errant-ball area spans
        // x from -43 to 40 and z from -70 to 95.
        FieldBoundsRect = new Rect(-18f, -59.7f, 36f, 119.5f);
        ErrantBallRect = new Rect(-43f, -70f, 83f, 165f);

        // The FSM starts before Reset, so the first state coroutine it launches reflects whatever
        // state was current. Reset then sets it to None.
        StartFSM();
        Reset();
    }
	
	public virtual void Awake ()	
    {		
        // Reading the property forces the lazy lookup or instantiation at Awake time.
        _lineOfscrimmageGroup = LineOfScrimmageGroup;
    }

    public override void OnEnable ()
    {
        base.OnEnable();
        // Markers are created on every enable and destroyed on every disable, so they exist only
        // while this component is enabled.
        SpawnDownAndDistanceMarkers();
    }

    public override void OnDisable ()
    {
        base.OnDisable();
        DestroyDownAndDistanceMarkers();
    }

    /// <summary>
    /// It bails out only when the line-of-scrimmage prefab is unassigned. Each marker is
    /// instantiated only if its reference is still empty, so repeated enables do not duplicate live
    /// markers.
    /// </summary>
    private void SpawnDownAndDistanceMarkers()	
    {
        if(LineOfScrimmageMarkerPrefab == null)
        {
            Debug.LogWarning("Line Of SCrimmage Isn't set");
            return;
        }

        GameObject tmpMarker = null;
        Transform rootTrans = Settings.InstacesRootTransform();

        if(LineOfScrimmageMarker == null)
        {
            tmpMarker = Instantiate(LineOfScrimmageMarkerPrefab.gameObject) as GameObject;
            tmpMarker.transform.parent = rootTrans;
            LineOfScrimmageMarker = tmpMarker.transform;
        }
        if(FirstDownLineMarker == null)
        {
            tmpMarker = Instantiate(FirstDownLineMarkerPrefab.gameObject) as GameObject;
            tmpMarker.transform.parent = rootTrans;
            FirstDownLineMarker = tmpMarker.transform;
        }
    }

    private void DestroyDownAndDistanceMarkers()	
    {
        if(LineOfScrimmageMarker != null)
        {
            Destroy(LineOfScrimmageMarker.gameObject);
        }
        
        if(FirstDownLineMarker != null)
        {
            Destroy(FirstDownLineMarker.gameObject);
        }
    }
    
    /// <summary>
    /// Stopping by name before starting means that calling this again, as GameStartedFromSS does,
    /// replaces the running loop instead of adding a second one. That works only because the loop
    /// is started by string name.
    /// </summary>
    protected virtual void StartFSM()
    {
        StopCoroutine("UpdateStates");
        StartCoroutine("UpdateStates");
    }

    /// <summary>
    /// Each pass runs the coroutine named after the current state and waits for it to finish. The
    /// state coroutines return only once the state changes, so the next pass picks up the new
    /// state.
    /// </summary>
    protected virtual IEnumerator UpdateStates()
    {
        _fsmRunning = true;

        while(_fsmRunning) 
        {
            yield return StartCoroutine(_currentState.ToString());
            _prevState = _currentState;
        }

        yield return null;
    }

    public virtual void ResetPlayResults()
    {
    }
	
    /// <summary>
    /// Clears the play's result flags and seeds forward progress from the quarterback's z. It then
    /// calls UpdateDownAndDistance every frame until something moves the state away from
    /// PlayRunning.
    /// </summary>
    protected virtual IEnumerator PlayRunning()
    {
        _forwardProgressTackleStarted = false;
        _forwardProgress = Team_Offense.Instance.QB.transform.position.z;
        _didScore = false;                  
        _interception = false;
        _incomplete = false;
        _outOfBounds = false;
        
        while(CurrentState == DownAndDistStates.PlayRunning)
        {
            UpdateDownAndDistance();
            yield return null;
        }
    }
	
    protected virtual IEnumerator ChallengeRunning()
    { 
        while(CurrentState == DownAndDistStates.ChallengeRunning)
        {
            yield return null;
        }
    }
    
    protected virtual IEnumerator None()
    { 
       while(CurrentState == DownAndDistStates.None)
        {
            yield return null;
        }
    }
        
    /// <summary>
    /// Puts the line of scrimmage at the difficulty's start position on first down. The group
    /// becomes the tracked ball location until the next snap, and the markers and display are
    /// refreshed before the state is set to None.
    /// </summary>
    protected virtual void Reset()
    {
        _initialFirstDownDistance = 10;
        _ballFieldPosition = DifficultyController.Instance.startFieldPos;
        ResetDownAndDistance(_ballFieldPosition);
        BallLocationTransform = LineOfScrimmageGroup;
        UpdateMarkerPositions();
        CurrentState = DownAndDistStates.None;
    }

    /// <summary>
    /// It returns early without moving anything or updating the display if the line-of-scrimmage
    /// marker is missing. Otherwise it moves that marker and the group to the line of scrimmage
    /// along z, keeping their x and y.
    /// </summary>
    public virtual void UpdateMarkerPositions()
    {
        Vector3 tmpVect = Vector3.zero;
        if(LineOfScrimmageMarker != null)
        {
            tmpVect = LineOfScrimmageMarker.position;
        }
        else 
        {
            tmpVect = Vector3.zero;
            return;
        }

        tmpVect.z = _lineOfScrimmage;        
        LineOfScrimmageMarker.position = tmpVect;            
        LineOfScrimmageGroup.position = tmpVect;
        
        // The first-down marker is re-placed only on first down. On later downs it stays where it
        // was, so the distance shrinks as the line advances. For example, with a line at -20 on
        // first down the marker goes to -10 (distance 10); if the line is later -14 on third down,
        // the distance is 4.
        if(Down == 1)
        {    
            tmpVect = FirstDownLineMarker.position;
            tmpVect.z = _lineOfScrimmage + _initialFirstDownDistance;
            FirstDownLineMarker.position = tmpVect;
            Distance = 10;
        }

        // When the first-down marker lies past z 50, the distance is reported as -1 and the marker
        // is hidden. For example, a first down with the line at 45 places the marker at 55, which
        // triggers this case.
        if(FirstDownLineMarker.position.z > 50f)
        {
            Distance = -1;
            FirstDownLineMarker.gameObject.SetActive(false);
        }
        else
        {
        
            FirstDownLineMarker.gameObject.SetActive(true);     
        
            if(Down == 1)
            {
                Distance = 10f;
                FirstDownLineMarker.position = new Vector3(FirstDownLineMarker.position.x,
                                                    FirstDownLineMarker.position.y,
                                                    _lineOfScrimmage + Distance);
            }
            else
            {
                // The distance is the gap from the line of scrimmage to the stored first-down
                // marker position.
                Distance = FirstDownLineMarker.position.z - LineOfScrimmage;
            }
        }
        
        UpdateDownAndDistanceDisplays();

    }

    /// <summary>
    /// Subscribers get the current Down and Distance, including -1 when the first-down marker is
    /// hidden.
    /// </summary>
    public virtual void UpdateDownAndDistanceDisplays()
    {
        if (UpdateDownAndDistanceDisplay != null) {
            UpdateDownAndDistanceDisplay(Down, Distance);
        }
       
    }
    
    /// <summary>
    /// The check is strictly past the marker, so reaching exactly the marker's z does not count as
    /// a first down.
    /// </summary>
    protected virtual bool CheckFirstDown(float fieldPosition)	
    {
        if (fieldPosition > FirstDownLineMarker.position.z) {
            return true;
        }
		
        return false;
    }

    /// <summary>
    /// Any position behind z -50 counts.
    /// </summary>
    protected virtual bool CheckForSafety(float fieldPosition)
    {
        if(fieldPosition < -50)
        {
            return true;
        }
        
        return false;
    }

    protected virtual void UpdateDownDAndD()
    {
    }

    protected virtual void HideMarkers()
    {
        ToggleMarkerVisibility(false);
    }

    protected virtual void ShowMarkers()
    {
        ToggleMarkerVisibility(true);
    }

    protected virtual void ToggleMarkerVisibility(bool isVisible)
    {
        LineOfScrimmageMarker.GetComponent<Renderer>().enabled = isVisible;
        FirstDownLineMarker.GetComponent<Renderer>().enabled = isVisible;
    }

    /// <summary>
    /// The default spot is 47. When a stored positive distance exists, the line goes to 50 minus
    /// that value, so a stored 3 also gives 47. The markers are not moved here.
    /// </summary>
    public virtual void ResetDownAndDistanceFor2PointConversion()
    {
        int tmpFinal = 47;
        int tmpD = RCPrefs.GetEncryptedInt("2PointConversionDistance");
        if(tmpD > 0)
        {
            tmpFinal = 50 - tmpD;
        }
        Debug.Log("Final Distance: " + tmpFinal);
        ResetDownAndDistance(tmpFinal);
    }

    public virtual void ResetDownAndDistance() {
        ResetDownAndDistance(DifficultyController.Instance.startFieldPos);
    }
    
    /// <summary>
    /// Sets only the down and the line. The markers and display catch up at the next
    /// UpdateMarkerPositions.
    /// </summary>
    public virtual void ResetDownAndDistance(float fieldPosition)	{
        _down = 1;
        _lineOfScrimmage = fieldPosition;
    }

    /// <summary>
    /// Unlike ResetDownAndDistance, this keeps the current down and immediately moves the markers.
    /// </summary>
    public virtual void SetDownAndDistance(float fieldPosition)
    {
        _lineOfScrimmage = fieldPosition;
        _ballFieldPosition = fieldPosition;
        UpdateMarkerPositions();
    }
    
    public void ForwardProgressTackleStarted()
    {
        _forwardProgressTackleStarted = true;
    }

     protected virtual void UpdateDownAndDistance()
    {                        
        // Update Down and Distance based on ball position.
        if(BallLocationTransform == null)
        {
            return;
        }
        
        // The ball position is refreshed every frame from whatever transform is currently tracked:
        // the QB, a receiver or the football.
        _ballFieldPosition = BallLocationTransform.transform.position.z;

        if(BallLocationTransform.tag == "OffensivePlayer")
        {
            // Forward progress is updated only while an offensive player carries the ball, so a
            // thrown football in flight never moves it.
            if(!_forwardProgressTackleStarted)
            {
                _forwardProgress = BallLocationTransform.position.z;
            }
            else
            {
                if(BallLocationTransform.position.z > _forwardProgress)
                {
                    _forwardProgress = BallLocationTransform.position.z;
                }    
            }
        }
        
        // Positions are tested as (x, z) against FieldBoundsRect.
        if(CheckOutOfBounds(new Vector2(BallLocationTransform.position.x, BallLocationTransform.position.z)))
        {
            if(BallLocationTransform.tag == "OffensivePlayer") {
                
                _outOfBounds = true;
                // Setting the state to None ends the PlayRunning loop after this frame. The clock
                // is stopped right away and again one frame later through DelayTurnOffClock.
                CurrentState = DownAndDistStates.None;
                Clocks.Instance.ClockRunning = false;                
                Messenger.ReportBallCarrierEvent(Messenger.BallCarrierEvents.Down, BallLocationTransform.GetComponent<FP_Controller_Base>());
                StartCoroutine("DelayTurnOffClock");
            }
            else if(BallLocationTransform.tag == "Football") {
                
                // A football leaving the field is not treated as a dead ball here; it is only
                // checked against the wider errant-ball area.
                HandleErrantBall(BallLocationTransform.position);
            }

            return;
        }
        else
        {
            // An in-bounds offensive carrier whose z is from 50 up to 60 reports a score and ends
            // the play state.
            if(BallLocationTransform.position.z >= 50)
            {
                if(BallLocationTransform.position.z < 60)
                {
                    if(BallLocationTransform.tag == "OffensivePlayer")
                    {

                        //Dont allow the football guy to catch the ball after the player has already scored.
                        
                        Messenger.ReportGameplayEvent(Messenger.GameplayEvents.Score);
                        CurrentState = DownAndDistStates.None;
                    }
                }
            }
        }
    }
    
    private IEnumerator DelayTurnOffClock()
    {
        yield return null;
        Clocks.Instance.ClockRunning = false;
    }

    protected virtual bool CheckOutOfBounds(Vector2 pos)
    {
        if(FieldBoundsRect.Contains(pos))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Copies z into y so that Rect.Contains, which reads x and y, tests the field's x and z. A
    /// ball outside the errant area points the gameplay camera's blend target back to the
    /// quarterback.
    /// </summary>
    protected virtual void HandleErrantBall(Vector3 pos)
    {
        bool outOfBounds = false;
        
        pos.y = pos.z;
        if(!ErrantBallRect.Contains(pos))
        {
            outOfBounds = true;
        }

        if(outOfBounds)
        {                                 
            GameObject gameplayCamera = GameObject.Find("GamePlayCamera");
            gameplayCamera.GetComponent<SmoothBlend>().TargetB = Team_Offense.Instance.QB.transform;
            return;
        }
    }


    #region Game State Handlers
    
    //---- Game State Handlers
    
    protected override IEnumerator GameQuit()
    {
        yield return null;   
        StopAll();
    }

  
    
    /// <summary>
    /// The state is set to None and the play result is resolved first. The markers are moved only
    /// after half a second and the end of that frame.
    /// </summary>
    protected override IEnumerator PlayEnd()
    {
        CurrentState = DownAndDistStates.None;
        HandlePlayOver();
        
        yield return new WaitForSeconds(0.5f); 
        yield return new WaitForEndOfFrame();
        
        UpdateMarkerPositions();
    }

    /// <summary>
    /// Waits one frame before pushing the display, then runs the base handler's own sequence.
    /// </summary>
    protected override IEnumerator PlaySelection()
    {   
        yield return null;
        UpdateDownAndDistanceDisplays();
        
        yield return base.PlaySelection();
    }

    protected override IEnumerator PreSnapStart()
    {
        UpdateMarkerPositions();
        yield return null;
    }
  
    /// <summary>
    /// There is no yield, so _didScore is set at the moment the handler is called, not when its
    /// enumerator is run.
    /// </summary>
    protected override IEnumerator Score()
    {         
        _didScore = true;

        return base.Score();
    }
                
    
    protected override IEnumerator SuddenDeathStarted()
    {
        ResetDownAndDistance(DifficultyController.Instance.startFieldPos);
        yield return base.SuddenDeathStarted();
    }

    //--------- FROM SELECTION SCREEN MESSAGES ------------------
    protected override IEnumerator GameStartedFromSS ()
    {
        // After one frame, the FSM is restarted and the line returns to the difficulty start on
        // first down.
        yield return null;
        
        StartFSM();

        ResetDownAndDistance(DifficultyController.Instance.startFieldPos);
    }    

    protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier)
    {
        // Scramblers have diferent ball tags.
        BallLocationTransform = ballCarrier.transform;
        yield return null;
    }
    
    protected override IEnumerator Passed(Football football)
    {
        // Track the football
        BallLocationTransform = football.transform;        
        yield return null;
    }
    
    /// <summary>
    /// Each snap clears the turnover flag and starts PlayRunning. The line-of-scrimmage marker
    /// stands in as the ball location when there is no quarterback.
    /// </summary>
    protected override IEnumerator Snapped(Football football)
    {
        TurnOverOnDowns = false;
        CurrentState = DownAndDistStates.PlayRunning; 

        if(Team_Offense.Instance.QB != null)
        {
            // Track the QB first, then switch to the football upon passed message.
            BallLocationTransform = Team_Offense.Instance.QB.transform;       
        }
        else
        {
            BallLocationTransform = LineOfScrimmageMarker;
        }
        
        yield return null;
    }
    
    /// <summary>
    /// There is no yield here, so this body runs as soon as the handler is called. A catch by an
    /// offensive player out of bounds becomes incomplete. A catch by any other tag becomes
    /// incomplete or intercepted depending on the bounds.
    /// </summary>
    protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
    {      
        //Ball has been caught....
        if(ballCarrier.tag == "OffensivePlayer")
        {        
            if(CheckOutOfBounds(new Vector2(ballCarrier.transform.position.x, ballCarrier.transform.position.z)))
            {
                //out of bounds incomplete pass.            
                Messenger.ReportBallEvent(Messenger.BallEvents.Incomplete);
            }
            else
            {   
                // In tutorial mode the catch is neither recorded nor tracked, so the ball location
                // stays on the football.
                if(!SceneScript_Base.Instance.tutorialMode)
                {
                    StatsTracker.Instance.RecordCatch(ballCarrier);
                    BallLocationTransform = ballCarrier.transform;
                }

            }
        }
        else
        {
            if(CheckOutOfBounds(new Vector2(ballCarrier.transform.position.x, ballCarrier.transform.position.z)))
            {
                Messenger.ReportBallEvent(Messenger.BallEvents.Incomplete);
            }
            else
            { 
                Messenger.ReportBallEvent(Messenger.BallEvents.Intercepted);
            }
        }
        
        return base.Catch(ballCarrier);
    }
    
    protected override IEnumerator Intercepted(Football football)
    {
        _interception = true;        
        return base.Intercepted(football);
    }
    
    /// <summary>
    /// Because this body contains a yield, the flag is set only when the returned enumerator starts
    /// running.
    /// </summary>
    protected override IEnumerator Incomplete(Football football)
    {
        _incomplete = true;
        yield return base.Incomplete(football);

    }
    
    /// <summary>
    /// The outcomes are checked in a fixed order, and the first match returns: safety, score,
    /// interception, conversion start, first down, fourth down, then the next down.
    /// </summary>
    protected virtual void HandlePlayOver()
    {
        if(CheckForSafety(_forwardProgress))
        {        
            Messenger.ReportGameplayEvent(Messenger.GameplayEvents.Safety);
            _down = 1;
            ResetDownAndDistance();
            return;
        }
        
        if(_didScore)
        {
            ResetDownAndDistance();
            return;
        }
                
        if(_interception)
        {  
                        _down = 1;
                        ResetDownAndDistance();
            return;
        }
        
        if(ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.Start)
        {
            _down = 1;
            ResetDownAndDistance();
            return;
        }

        if(ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.Start)
        {         
            /*
             * For a PAT attempt, Down and Distance shouldn't reset. 
             * So just jump out of this state. Helps for Time Clock.
             * */
            Debug.Log("Conversion Attempt from Down and Distance");
            UpdateDownAndDistance();
            return;
        }
        
        // For example, on second down with the line at -20 and the marker at -10, forward progress
        // of -5 gives first down at -5. PlayEnd's later marker update moves the marker to 5.
        if(CheckFirstDown(_forwardProgress))
        {
            ResetDownAndDistance(_forwardProgress);
            AudioController.Play("CrowdExcited");
            AudioController.Play ("VO_FirstDownReact");
            
            if(_outOfBounds)
            {
                // The first-down time bonus is called with false when the play ended out of
                // bounds, and with true otherwise.
                Clocks.Instance.FirstDownTimeBonus(false);
            }
            else
            {
                Clocks.Instance.FirstDownTimeBonus(true);
            }   

            return;
        }
        
        // A failed fourth down sends the line back to the difficulty start on first down and sets
        // TurnOverOnDowns.
        if(_down == 4)
        {
            ResetDownAndDistance(DifficultyController.Instance.startFieldPos);

            AudioController.Play ("VO_FailedConversion");            
            
            ScoreKeeper_Base.Instance.FailedFirstDownConversion();
            Clocks.Instance.FailedConversion();
            _down = 1;

            TurnOverOnDowns = true;
            return;
        }
        else
        {
            _down++;

            // After an incomplete pass the line stays where it was, and only the down advances.
            if(_incomplete == false)
            {
                _lineOfScrimmage = _forwardProgress;
            }
        }

        // Only this path pushes the display immediately. The earlier return paths rely on
        // PlayEnd's later UpdateMarkerPositions to do it.
        UpdateDownAndDistanceDisplays();
    }
        
    #endregion
}
