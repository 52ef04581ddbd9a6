/*
 * Runs the controller for the tutorial with a fixed line at -30, and uses its own field and
 * errant-ball rects set after Reset. Most message handlers only wait a frame, and Snapped does not
 * enter PlayRunning. PlayEnd only waits for the end of the frame, and Passed still switches
 * tracking to the football.
 */
using UnityEngine;
using System.Collections;

public class DownAndDistanceController_Tutorial : DownAndDistanceController
{
    // Use this for initialization
    public override IEnumerator Start () 
    {
        // Reset runs before the rects are assigned and before the FSM starts, which is the reverse
        // of the base Inits order.
        Reset();
        
        // The field spans x from -18 to 18 and z from -60 to 60. The errant area spans x from -24
        // to 24 and z from -70 to 60.
        FieldBoundsRect = new Rect(-18f, -60f, 36f, 120f);
        ErrantBallRect = new Rect(-24f, -70f, 48f, 130f);
        StartFSM();
        
        yield return null;
    }
    
    // Update is called once per frame
    void Update () 
    {
    }


    protected override void Reset()
    {
        _initialFirstDownDistance = 10;
        _ballFieldPosition = -30f;
        ResetDownAndDistance(_ballFieldPosition);
        BallLocationTransform = LineOfScrimmageGroup;
        UpdateMarkerPositions();
        CurrentState = DownAndDistStates.None;
    }


    protected override void HandlePlayOver()
    {
        // Every play result returns to first down at -30, without touching the markers or the
        // display.
        ResetDownAndDistance(-30f);
        _down = 1;
    }  
    
    protected override IEnumerator PlayEnd()
    {
        yield return new WaitForEndOfFrame();
    }
        
    protected override IEnumerator GameQuit()
    {
        yield return null;
    }
    
    protected override IEnumerator PlaySelection()
    {   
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
        yield return null;
    }
    
    protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier)
    {
        yield return null;
    }
    
    protected override IEnumerator Passed(Football football)
    {
        // Track the football
        BallLocationTransform = football.transform;        
        yield return null;
    }
    
    protected override IEnumerator Snapped(Football football)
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
    
}
