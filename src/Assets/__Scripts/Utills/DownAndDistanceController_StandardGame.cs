/*
 * Runs the standard game's controller. It starts without the base class's 4-second delay, and its
 * Reset places the line at the difficulty's start position.
 */
using UnityEngine;
using System.Collections;

public class DownAndDistanceController_StandardGame : DownAndDistanceController
{
    // Use this for initialization
    public override IEnumerator Start () 
        {
            // Inits runs the base setup: the rects, starting the FSM and Reset.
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
        _ballFieldPosition = DifficultyController.Instance.startFieldPos;
        ResetDownAndDistance(_ballFieldPosition);
        BallLocationTransform = LineOfScrimmageGroup;
        UpdateMarkerPositions();
        CurrentState = DownAndDistStates.None;
    }


    
}
