/*
 * Records Everyplay replays of each play and reports whether replay features may be used.
 * `Instance` finds or creates one controller. On pre-snap start it waits 0.25 s, starts recording,
 * turns on the face cam when enabled and permitted, and attaches metadata about the game. On play
 * end it marks a replay as available once recording is allowed. The flag is cleared at Start and
 * at game start. The static checks form layers: IsEveryplayAvailable looks at the remote switch
 * and device support, IsEveryplayActive also honours the local switch, and IsFaceCamAvailable adds
 * a remote face-cam switch and video support.
 */
using UnityEngine;
using System.Collections;

public class GT_EveryplayController : MessengerEnabledBehavior {

	static GT_EveryplayController _instance;
	public static GT_EveryplayController Instance
	{
		get
		{
			// Unity's bool test treats a destroyed component as missing, so a stale reference is
			// looked up again.
			if(!_instance)
			{
				// check if a GT_EveryplayController is already available in the scene graph
				GT_EveryplayController[] instanceArray = FindObjectsOfType(typeof(GT_EveryplayController)) as GT_EveryplayController[];
				if (instanceArray.Length > 0 )
				{
					// set _instance to the found object
					_instance = instanceArray[0];
				}
				
			}
			// if it is not available, create it (there is no GT_EveryplayController in the scene)
			if (_instance == null)
			{
				GameObject g = new GameObject();
				_instance = g.AddComponent<GT_EveryplayController>() as GT_EveryplayController;
				// GameBallController_Base.Instance looks for this object name and adds its own
				// component to it when the object exists.
				g.name = "__GameplayControllers";
			}
			return _instance;
		}	
	}	
	
	
	bool _testEveryplayLoop;
	/// <summary>
	/// Once true, it stays true until Start or GameStartedFromSS clears it, and it makes PlayEnd
	/// return early.
	/// </summary>
	protected bool _isReplayAvailable;
	
	public bool IsReplayAvailable
	{
		get { return _isReplayAvailable; }
		set { _isReplayAvailable = value; }
	}
	
	
	
	void Start()
	{
		IsReplayAvailable = false;
	}
	
	override protected IEnumerator GameStartedFromSS()
	{
		IsReplayAvailable = false;
		yield return base.GameStartedFromSS();
	}

	override protected IEnumerator GameEndedFromSS()
	{
		_testEveryplayLoop = false;

		yield return base.GameEndedFromSS();
	}

	override protected IEnumerator PreSnapStart()
	{
		float delayTime = 0.25f;		//we need to delay this for a bit so that the faceCam doesn't pick up SceneLoading
		yield return new WaitForSeconds(delayTime);
		StartEveryplayRecording();
		yield return base.PlaySelection();
	}
	
	override protected IEnumerator PlayEnd()
	{
		// After the first replay is flagged, later plays skip base.PlayEnd entirely until the flag
		// is reset.
		if(IsReplayAvailable) {
			yield break;
		}
		if(IsEveryplayActive()) {
			IsReplayAvailable = true;
		}
		yield return base.PlayEnd();
	}
	
	/// <summary>
	/// Test loop: starts and stops recording every 0.5 s until GameEndedFromSS clears the flag,
	/// then stops one last time.
	/// </summary>
	IEnumerator EveryplayLoop()
	{
		_testEveryplayLoop = true;
		while(_testEveryplayLoop)
		{
			yield return new WaitForSeconds(0.5f);
			StartEveryplayRecording();
			
			yield return new WaitForSeconds(0.5f);
			StopEveryplayRecording();
		}
		StopEveryplayRecording();
		
		yield return null;
	}
	
	void StartEveryplayRecording()
	{
		if(!IsEveryplayActive())
		{
			return;
		}
		// The face cam needs both the EnableReplayFacecam preference set to 1 and permission.
		// Recording itself goes ahead without them.
		if(RCPrefs.GetEncryptedInt("EnableReplayFacecam") == 1 && Everyplay.FaceCamIsRecordingPermissionGranted())
		{
			Everyplay.FaceCamStartSession();
			Debug.Log("Face Cam Recoring Started");
		}
		Debug.Log("Recording Started");
		Everyplay.StartRecording();
		// Metadata is set right after recording starts, so it describes the situation before the
		// snap.
		AddPreSnapMetaDataToEveryplay();
	}

	public static void StopEveryplayRecording()
	{
		if(!IsEveryplayActive()) {
			return;
		}
		// Each stop is guarded by a running check, so this can be called when nothing is
		// recording.
		if(Everyplay.FaceCamIsSessionRunning())
		{
			Everyplay.FaceCamStopSession();
			Debug.Log("Face Cam Recoring Stopped");
		}
		if(Everyplay.IsRecording())
		{
			Everyplay.StopRecording();
		}
	}
	
	public static void ShowEveryplayFromMainMenu()
	{
		Everyplay.ShowWithPath("/feed/game");
	}
	
	public static bool IsEveryplayActive()
	{
		// Either disable preference set to 1 blocks recording, and so does a device without
		// support.
		if (RCPrefs.GetEncryptedInt("DisableReplaysRemotely") == 1)
		{
			return false;
		}
		
		if(RCPrefs.GetEncryptedInt("DisableReplaysLocally") == 1)
		{
			return false;
		}
		
		if(!DoesEveryplayRunOnDevice())
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Unlike IsEveryplayActive, this ignores the local disable preference, so it reports only
	/// whether the feature could be offered.
	/// </summary>
	public static bool IsEveryplayAvailable()
	{
		if(!DoesEveryplayRunOnDevice())
		{
			return false;
		}
		
		if (RCPrefs.GetEncryptedInt("DisableReplaysRemotely") == 1)
		{
			return false;
		}

		return true;
	}

	public static bool IsFaceCamAvailable()
	{
		if(!IsEveryplayAvailable()) {
			return false;
		}
		if(RCPrefs.GetEncryptedInt("DisableReplayFaceCamRemotely") == 1) {
			return false;
		}
		return Everyplay.FaceCamIsVideoRecordingSupported();
	}

	public static void ShowLastRecording()
	{
		Everyplay.PlayLastRecording();
	}

	public static void AddPreSnapMetaDataToEveryplay()
	{
		Everyplay.SetMetadata("team_name", Team_Offense.Instance.TeamName);
		Everyplay.SetMetadata("down", DownAndDistanceController.Instance.Down);
		Everyplay.SetMetadata("distance", DownAndDistanceController.Instance.Distance);
		Everyplay.SetMetadata("time", Clocks.Instance.GameTime);
		Everyplay.SetMetadata("career_level", Career.Instance.CareerLevel);
		Everyplay.SetMetadata("player_score", ScoreKeeper_Base.Instance.CurrentScore);
		Everyplay.SetMetadata("cpu_score", ScoreKeeper_Base.Instance.ScoreToBeat);
		Everyplay.SetMetadata("offense_rating", GT_Team.TeamOverall(Team_Offense.Instance.teamID));
		Everyplay.SetMetadata("defense_rating", GT_Team.TeamOverall(Team_Defense.Instance.teamID));
	}

	public static void AddPostSnapMetaDataToEveryplay()
	{
	}
	
	
	public static bool DoesEveryplayRunOnDevice()
	{
		// In the editor this returns true without asking Everyplay whether it is supported.
		if(Application.isEditor)
		{
			return true;
		}
		
		if (!Everyplay.IsSupported())
		{
			return false;
		}
		return true;
	}
}
