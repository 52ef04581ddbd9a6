/*
 * Runs the down-and-distance controller in a reduced form for a mini-game. Start skips the base
 * wait. Reset uses a fixed line at -20, and GameStartedFromSS moves the line to the current
 * level's starting position before restarting the FSM. Per-frame tracking and play-over handling
 * are switched off, and most message handlers only wait one frame. As a result, snaps still enter
 * PlayRunning and change the tracked transform, but the down, line and markers no longer change
 * when a play ends.
 */
using UnityEngine;
using System.Collections;

public class DownAndDistanceController_MiniGame1 : DownAndDistanceController
{
	// Use this for initialization
	public override IEnumerator Start () 
    {
        // Unlike the base Start, there is no 4-second wait and no display push.
        Inits();
		yield return null;
	}

   protected override void Inits()
    {
       base.Inits();
    }
	
	// Update is called once per frame
	void Update () 
    {
    }

	
	public override void Awake ()	
    {		
       base.Awake();
    }

	protected override void Reset()
    {
        _initialFirstDownDistance = 10;
        // The line is fixed at z -20 instead of the difficulty's start position.
        _ballFieldPosition = -20f;
        ResetDownAndDistance(_ballFieldPosition);
        BallLocationTransform = LineOfScrimmageGroup;
        UpdateMarkerPositions();
        CurrentState = DownAndDistStates.None;
    }

    /// <summary>
    /// SetDownAndDistance keeps the current down and moves the markers right away.
    /// </summary>
    private void LoadInitialFieldPos()
    {
        _ballFieldPosition = LevelController_Base.Instance.CurrentLevel.startingFieldPosition;
        SetDownAndDistance(_ballFieldPosition);
    }

    protected override IEnumerator ChallengeRunning()
    { 
        Debug.Log("Challenge Running");
        while(CurrentState == DownAndDistStates.ChallengeRunning)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// With this returning at once, PlayRunning only clears flags and idles, with no forward
    /// progress, bounds checks or scoring.
    /// </summary>
    protected override void UpdateDownAndDistance()
    {
        return;
    }

    protected override IEnumerator GameQuit()
    {
        yield return null;
        StopAll();
    }
  
    protected override IEnumerator PlayEnd()
    {
       yield return null;
    }

    protected override IEnumerator PlaySelection()
    {   
        // The display is pushed without the base one-frame delay and without running the base
        // PlaySelection.
        UpdateDownAndDistanceDisplays();
        yield return null;
    }

    protected override IEnumerator PreSnapStart()
    {
       yield return null;
    }
  
    protected override IEnumerator Score()
    {         
       yield return null;
    }
                
    
    protected override IEnumerator SuddenDeathStarted()
    {
       yield return null;
    }

    //--------- FROM SELECTION SCREEN MESSAGES ------------------
    protected override IEnumerator GameStartedFromSS ()
    {
        // The level position is applied before the FSM restarts, so the markers are already in
        // place for the first state.
        LoadInitialFieldPos();
        yield return null;
        StartFSM();
    }

    protected override IEnumerator GameEndedFromSS()
    {
        CurrentState = DownAndDistStates.None;
        yield return null;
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
    /// Unlike the base, this does not clear TurnOverOnDowns.
    /// </summary>
    protected override IEnumerator Snapped(Football football)
    {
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
    
    protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
    {      
      yield return null;
    }
    
    protected override IEnumerator Intercepted(Football football)
    {      
        yield return null;
    }
    
    protected override IEnumerator Incomplete(Football football)
    {
        yield return null;
    }
    
    protected override void HandlePlayOver()
    {
        return;
    }
}
