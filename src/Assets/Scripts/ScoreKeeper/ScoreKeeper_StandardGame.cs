/*
 * Keeps a football-style score and a target score to beat, and pushes both to the display through
 * UpdateScoreDisplayEvent. A touchdown adds 6 and opens a conversion attempt that the next score,
 * worth 2, completes. Interceptions and safeties raise the target only when no conversion is
 * involved. The play-end and pre-snap handlers use _didScore to decide whether a pending
 * conversion failed.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Scoring system for the standard game.
/// </summary>
public class ScoreKeeper_StandardGame : ScoreKeeper_Base 
{
	/// <summary>
	/// Set by Score and cleared at PlayEnd and PreSnapStart, so PlayEnd can tell whether the play
	/// just finished scored.
	/// </summary>
	private bool _didScore;

	void Update()
	{
		// The i key runs the same Score path as a real score.
		if (Input.GetKeyDown ("i"))
		{
			StartCoroutine (Score());
		}
	}

	#region OVERRIDES
	public override int CurrentScore
	{
		get { return _currentScore; }
		set { _currentScore = value; }
	}

	public override int ScoreToBeat
	{
		get { return _scoreToBeat; }
		set { _scoreToBeat = value; }
	}

	public override void ForceScoreUpdate ()
	{
		UpdateScoreDisplayEvent( true, CurrentScore, false);
		UpdateScoreDisplayEvent( false, ScoreToBeat, false);
	}

	public override void FailedFirstDownConversion ()
	{
		ScoreToBeat += 3;
		UpdateScoreDisplayEvent( false, ScoreToBeat, true);
	}

	public override void AutomaticConversion ()
	{
		CurrentScore += 1;
		ConvertMode = ConvertModes.None;
		UpdateScoreDisplayEvent( true, CurrentScore, true);
	}
	#endregion

	#region INTERNALS

	/// <summary>
	/// Pads single digits for display: 7 shows as "07", while 12 stays "12".
	/// </summary>
	protected override string FormatScoreForDisplay (int currentTime)
	{
		if (currentTime < 10)
		{
			return "0"+ currentTime.ToString();
		}
		else
		{	
			return currentTime.ToString();
		}
	}

	protected override IEnumerator PlayEnd ()
	{
		// A conversion opened by a touchdown fails if the following play ended without Score
		// running.
		if (ConvertMode == ConvertModes.Start && !_didScore)
		{
			ConvertMode = ConvertModes.Fail;
		}
			
		yield return null;
		_didScore = false;
	}

	protected override IEnumerator PreSnapStart ()
	{
		// A pending conversion carries into the next snap, while Success or Fail resets to None.
		if (ConvertMode != ConvertModes.Start)
			ConvertMode = ConvertModes.None;
			
		_didScore = false;
		yield return null;
	}

	protected override IEnumerator GameStartedFromSS ()
	{
		yield return null;

		CurrentScore = 0;
		ScoreToBeat = DifficultyController.Instance.scoreToBeat;
		
		yield return null;
	}

	protected override IEnumerator PlaySelection ()
	{
		yield return null;
		UpdateScoreDisplayEvent( true, CurrentScore, false);
		UpdateScoreDisplayEvent( false, ScoreToBeat, false);
	}
	
	protected override IEnumerator Score ()
	{
		_didScore = true;
		
		// For example, a touchdown from None adds 6 and sets Start, and scoring on the next play
		// adds 2 and sets Success.
		if (ConvertMode == ConvertModes.Start)
		{
			CurrentScore += 2;
			ConvertMode = ConvertModes.Success;
		}
		else
		{
			CurrentScore += 6;
			ConvertMode = ConvertModes.Start;
		}

		UpdateScoreDisplayEvent( true, CurrentScore, true);
		
		yield return null;
	}
	
	protected override IEnumerator Intercepted (Football football)
	{
		if (ConvertMode == ConvertModes.None)
		{
			ScoreToBeat += 3;
			UpdateScoreDisplayEvent( false, ScoreToBeat, true);
		}
		yield return null;
	}

	protected override IEnumerator Safety ()
	{
		if (ConvertMode == ConvertModes.None)
		{
			ScoreToBeat += 2;
			UpdateScoreDisplayEvent( false, ScoreToBeat, true);
		}
		yield return null;
	}
	
	#endregion INTERNALS
}
