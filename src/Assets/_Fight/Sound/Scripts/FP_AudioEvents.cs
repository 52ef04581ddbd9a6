/*
 * Turns gameplay events, received through the overridden coroutines of MessengerEnabledBehavior,
 * into sound effects, crowd reactions and voice lines that AudioController plays by name. When
 * enabled, it clears the tutorial flag and applies any custom category volumes saved in RCPrefs.
 * Some handlers let the base coroutine run first and then play; others play first and call the
 * base at the end. Dropped only rolls a chance and stores it in ballDropped, which Incomplete
 * reads later. IntroStarted sets isTutorialScene from the game mode, and that flag then mutes the
 * crowd in Incomplete and the down call in ReportDown.
 */
using UnityEngine;
using System.Collections;

public class FP_AudioEvents : MessengerEnabledBehavior {

	


    /// <summary>
    /// Set in IntroStarted. While it is true, Incomplete skips the crowd groan and the dropped-ball
    /// line, and ReportDown announces nothing.
    /// </summary>
    bool isTutorialScene = false;


	public override void OnEnable()
	{
		base.OnEnable();
		isTutorialScene = false;
		SetVolumeFromPrefs ();
	}


	public void PlayCrowdBackground (){
		AudioController.Play("CrowdLowLoop");
	}
	/// <summary>
	/// A custom volume is applied only when its flag pref equals 1; otherwise the category keeps
	/// its current volume. The single gameplay SFX value sets three categories: gameplay, menu
	/// sounds and voice-over.
	/// </summary>
	private void SetVolumeFromPrefs()
	{
		// Music Volume
		if (RCPrefs.GetEncryptedInt("UsingCusomMusicVolume") == 1)
		{
			AudioController.SetCategoryVolume("Music", RCPrefs.GetEncryptedFloat("MusicVolume"));
		}

		// GamePlay SFX Volume Settings
		if (RCPrefs.GetEncryptedInt("UsingCusomGameplaySFX") == 1)
		{
			AudioController.SetCategoryVolume("GameplaySFX", RCPrefs.GetEncryptedFloat("GameplaySFXVolume"));
			AudioController.SetCategoryVolume("MenuSoundFX", RCPrefs.GetEncryptedFloat("GameplaySFXVolume"));
			AudioController.SetCategoryVolume("VO", RCPrefs.GetEncryptedFloat("GameplaySFXVolume"));
		}

	}
	

    #region Audio Events

    protected override IEnumerator Snapped(Football football)
	{
        // Clears the previous play's drop roll so an old result can't trigger the dropped-ball
        // line on this play.
        ballDropped = false;
        yield return base.Snapped(football);


		AudioController.Play("Hike", new Vector3(0, 0, DownAndDistanceController.Instance.LineOfScrimmage), null);

        // Stops a two-point conversion cue that is still playing when the next snap happens.
        if (AudioController.IsPlaying("2PTConversion"))
        {
            AudioController.Stop("2PTConversion", 5);
        }
    }

	protected override IEnumerator Passed(Football football)
	{
		yield return base.Passed(football);

		AudioController.Play("BallInAir", football.transform);
	}

	protected override IEnumerator Catch(FP_Controller_Base ballCarrier)
	{
		yield return base.Catch(ballCarrier);

        // In tutorial mode a catch plays nothing, and BallInAir is not stopped here.
        if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.Tutorial)
            yield break;

        AudioController.Play("Catch", ballCarrier.transform);

		// Only offensive catches excite the crowd; the in-air sound started in Passed is stopped
		// in both cases.
		if (ballCarrier.tag == "OffensivePlayer")
		{
			AudioController.Play("CrowdExcited");
		}
		AudioController.Stop("BallInAir");
	}

	protected override IEnumerator Intercepted(Football football)
	{
        // The crowd groan plays at once and the interception call half a second later; the base
        // handler is not called here.
        AudioController.Play("CrowdDissapointed");
		yield return new WaitForSeconds( .5f );
        AudioController.Play("VO_Interception");

        yield return null;
	}


	protected override IEnumerator Dropped(FP_Controller_Base ballCarrier)
	{
        // Drop chance depends on the catch attribute: below 55 it is about 50% (Random.value >
        // 0.5), otherwise about 15%. For example, a catch of 60 counts as a drop only when
        // Random.value exceeds 0.85.
        if (ballCarrier.Attributes._attributes._catch < 55)
        {
            if (Random.value > 0.5f)
            {
                ballDropped = true;
            }
        } else
        {
            if (Random.value > 0.85f)
            {
                ballDropped = true;
            }
        }
        
        yield return null;
	}

    bool ballDropped = false;
	protected override IEnumerator Incomplete(Football football)
	{
		yield return base.Incomplete(football);

        // With no football, the bounce plays without a position.
        if (football != null)
        {
            AudioController.Play("BallBounce", football.transform);
        } else
        {
            AudioController.Play("BallBounce");
        }
		
		AudioController.Stop("BallInAir" , .5f);
        if (!isTutorialScene)
        {
            AudioController.Play("CrowdDissapointed");
            // The voice line waits one second after the groan and plays only if Dropped rolled a
            // drop on this play.
            if (ballDropped)
            {
                yield return new WaitForSeconds(1.0f);
                AudioController.Play("VO_DroppedBall");
            }
        }
        
	}

	protected override IEnumerator HotRoute(FP_Controller_Base player)
	{
		yield return null;
		AudioController.Play("HotRoute");
	}
	
	protected override IEnumerator GameOver()
	{
		yield return base.GameOver();
	}

    
	protected override IEnumerator GameEndedFromSS()
    {
        AudioController.Play("WhistlePlayeEnd");
        AudioController.Stop("CrowdLowLoop" , 4.0f );

		// Only a score strictly above the target counts as a win, so a tie takes the losing
		// branch.
		if (ScoreKeeper_Base.Instance.CurrentScore > ScoreKeeper_Base.Instance.ScoreToBeat)
        {
            AudioController.Play("CrowdExcited", 0.6f, 0f, 0f);
			AudioController.PlayMusic("Music_WinLoop");
			AudioController.Play("Fireworks", 0.5f, 0f, 0f);
			yield return new WaitForSeconds( 0.5f );
			AudioController.Play("VO_YouWon");
		} else
		{
			AudioController.PlayMusic("Music_LoseLoop");
            AudioController.Play("CrowdDissapointed", 0.6f, 0f, 0f);
            yield return new WaitForSeconds( 0.5f );
            AudioController.Play("VO_YouLost");
        }
        yield return base.GameEndedFromSS ();
    }

    protected override IEnumerator TimeOut()
    {
        AudioController.Play("VO_TimeOut");

        yield return null;
    }

	protected override IEnumerator SuddenDeathStarted()
	{
		AudioController.Play("VO_SuddenDeath");
		yield return null;
    }

    protected override IEnumerator IntroStarted()
	{
		yield return base.IntroStarted();

		AudioController.StopMusic(4.0f);

	    if (GT_GameModeController.Instance.CurrentGameMode == GT_GameModeController.GameModes.Tutorial)
            isTutorialScene = true;
        else
            isTutorialScene = false;

    }

    protected override IEnumerator GameStartedFromSS()
	{
	   yield return base.GameStartedFromSS ();
	}

    bool didScore = false;
	/// <summary>
	/// didScore is true only while base.Score() runs, from after the first frame until the frame
	/// after the base returns.
	/// </summary>
	protected override IEnumerator Score()
	{

        yield return null;

        didScore = true;
		AudioController.Play("CrowdTouchDown");
        // ConvertMode Start gets the touchdown call; any other mode is treated as a successful
        // conversion.
        if (ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.Start)
        {
            AudioController.Play("VO_Touchdown");
        } else
        {
            AudioController.Play("VO_PATGood");
        }
        yield return base.Score();

        yield return null;
        didScore = false;

    }


    protected override IEnumerator QBScramble(FP_Controller_Base ballCarrier)
    {
       
        // Gives the scramble call about a 60% chance.
        if (Random.value > 0.4f)
        {
            AudioController.Play("VO_Scrambling");
        }
    
        yield return null;
    }

    protected override IEnumerator PlayEnd()
    {
        yield return null;

        // The failed-conversion call plays before the base play-end handling; the whistle follows
        // it.
        if (ScoreKeeper_Base.Instance.ConvertMode == ScoreKeeper_Base.ConvertModes.Fail)
        {
            AudioController.Play("VO_PATFail");
        }

        yield return base.PlayEnd();

        AudioController.Play("WhistlePlayeEnd", new Vector3(25, 0, 0), null);
    }

    protected override IEnumerator PlaySelection()
    {
        AudioController.Stop("CrowdExcited", 2);
        yield return null;
        
    }

    protected override IEnumerator PreSnapStart()
    {
       // ReportDown runs as its own coroutine, so its quarter-second delay does not hold up
       // PreSnapStart.
       StartCoroutine("ReportDown");

        yield return null;
    }

    IEnumerator ReportDown()
    {
        if (isTutorialScene)
            yield break;

        yield return new WaitForSeconds(0.25f);
        int currentDown = DownAndDistanceController.Instance.Down;

        // First down is never announced; later downs build clip names such as VO_Down2 from the
        // number.
        if (currentDown > 1)
        {
            AudioController.Play("VO_Down" + currentDown.ToString());
        }

        yield return null;
    }
    #endregion
}
