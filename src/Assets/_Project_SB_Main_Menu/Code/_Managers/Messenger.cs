/*
 * Acts as a static event hub. It declares six delegate types with matching enums and one static
 * event per type. Code subscribes to these events, and the static Report methods raise them with
 * an event code plus an optional football, player or payload list. Because the events are static,
 * they do not depend on any Messenger instance. The Instance property lazily returns an existing
 * Messenger, or adds one to a GameObject named "__Messenger", creating that object if needed.
 * Generic events carry their data in an ArrayList, and the single-object overload wraps a value
 * into a one-element list.
 */
using System.Collections;
using UnityEngine;

public class Messenger : MonoBehaviour 
{
	public delegate void	SceneEvent( SceneEvents sceneEvent);

	public delegate void	GameplayEvent( GameplayEvents gameplayEvent);

    public delegate void    BallEvent( BallEvents ballEvent, Football football);

    public delegate void    TutorialEvent( TutorialEvents tutorialEvent, Football football, FP_Controller_Base player);

	public delegate void	BallCarrierEvent( BallCarrierEvents ballCarrierEvent, FP_Controller_Base ballCarrier);

	public delegate void	GenericEvent( GenericEvents genericEvent, ArrayList objs);

	public enum PlayerEvents
	{
		ChangedDirection,
		CaughtBall,
		Retargeted,
	}

	public enum SceneEvents
	{
		IntroStarted,
		InstructionsStarted,
		GameStartedFromSS,
		GameEndedFromSS,
		GameSummaryStarted,
		GameQuit
	}
	
	public enum GameplayEvents
	{
		KickOff,
		PlaySelection,
		PreSnapStart,
		PlayStart,
		PlayEnd,
		GameOver,
		Score,
		TurnOverOnDowns,
		TimeExpired,
		PassRushStarted,
		TimeOut,
		SuddenDeathStarted,
		ObjectiveCompleted,
		Safety
	}
	
	public enum BallEvents
	{
		Idle,
		Snapped,
		Passed,
		Incomplete,
		Intercepted,
        Tipped,
        TargetHit
	}

    public enum TutorialEvents
    {
        BulletPass,
        Dive,

        SwipeJukeLeft,
        SwipeJukeRight,
        SwipeSpinLeft,
        SwipeSpinRight,
        SwipeJump,
        SwipeTruck,

        Turbo,
        Joystick
    }

	public enum BallCarrierEvents
	{
		Idle,
		Retargeting,
		Tackled,
		Scored,
		Catch,
		QBScramble,
		Down,
		Dropped,
		HotRoute
    }

    public enum GenericEvents
    {
        ShowNotifications,
        HideNotifications,
        ShowIOSNotifications,
        HideIOSNotifications,
        Notification,
        PersonalNotification,
        StartPlayUpgrade,
        ForceCompletePlayUpgrade,
        UpdatePlayUpgradeStatus,
        StartUpgrade,
        ForceCompleteUpgrade,
        UpdateUpgradeStatus,
        UpgradeComplete,
        AccountBalanceChanged,
        CareerBalanceChanged,
        UISelectPlayer,
        PlayerReward,
        CashPanelOpen,
        CashPanelClosed,
        NotEnoughEnergy
    }

	/// <summary>
	/// Handlers stay attached to these static events until they are removed, across scene loads,
	/// and the event keeps their targets referenced.
	/// </summary>
	public static event 	SceneEvent             SceneEventOccurred;
	public static event 	GameplayEvent          GameplayEventOccurred;
    public static event 	BallEvent              BallEventOccurred;
    public static event 	TutorialEvent          TutorialEvenOccurred;
	public static event 	BallCarrierEvent       BallCarrierEventOccurred;
    public static event     GenericEvent           GenericEventOccurred;

	private static Messenger _instance;

	#region Singleton
	public static Messenger Instance 
	{
		get 
		{
			// Unity's bool conversion treats a destroyed instance as missing, so a stale reference
			// triggers a fresh search.
			if( !_instance) 
			{
				// FindObjectsOfType finds only active objects; when several exist, the first one
				// returned is used.
				Messenger[] controllers = FindObjectsOfType( typeof(Messenger)) as Messenger[];
				
				if( controllers.Length > 0) 
				{
					_instance = controllers[0];
				}
			}
			
			if( _instance == null) 
			{
				// An existing "__Messenger" object is reused if found; a Messenger component is
				// added to it either way.
				GameObject messangerManagerGameObject = GameObject.Find( "__Messenger");
				
				if( messangerManagerGameObject == null) 
				{
					messangerManagerGameObject = new GameObject();
					messangerManagerGameObject.name = "__Messenger";
				}

				_instance = messangerManagerGameObject.AddComponent<Messenger>();
			}
			
			return _instance;
		}
	}
	#endregion

	// Use this for initialization
	void Awake () 
	{
        PlayerPrefs.SetInt("MyInt", 8);
        PlayerPrefs.GetInt("MyInt");
	}

    void OnDestroy()
    {
    }

	public static void ReportSceneEvent( SceneEvents sceneEvent) 
	{
		// Raising an event that has no subscribers would throw a NullReferenceException, so each
		// Report method checks for null first.
		if( SceneEventOccurred != null) 
			SceneEventOccurred( sceneEvent);
	}

    /// <summary>
    /// Logs how many handlers are subscribed to SceneEventOccurred and how many entries in that
    /// list are null.
    /// </summary>
    public static void ShowSceneCountInvocationCount()
    {
        if(Messenger.SceneEventOccurred == null)
        {
            Debug.Log("Scene Event Is Empty");
            return;
        }

        Debug.Log("Invocation Length" + Messenger.SceneEventOccurred.GetInvocationList().Length.ToString());
        int numNulls = 0;
        foreach(System.Delegate del in Messenger.SceneEventOccurred.GetInvocationList())
        {
            if(del == null)
            {
                numNulls++;
            }
        }

        Debug.Log("NumNulls: " + numNulls.ToString());
    }

	public static void ReportGameplayEvent( GameplayEvents gamePlayEvent) 
	{
		if( GameplayEventOccurred != null) 
			GameplayEventOccurred( gamePlayEvent);
	}

	/// <summary>
	/// The football defaults to null for ball events that have no ball attached.
	/// </summary>
	public static void ReportBallEvent( BallEvents ballEvent, Football football = null)
	{
		if( BallEventOccurred != null) 
			BallEventOccurred( ballEvent, football);
	}

    public static void ReportTutorialEvent( TutorialEvents tutorialEvent, Football football, FP_Controller_Base player)
    {
        if( TutorialEvenOccurred != null) 
            TutorialEvenOccurred( tutorialEvent, football, player);
    }

	public static void ReportBallCarrierEvent( BallCarrierEvents ballCarrierEvent, FP_Controller_Base ballCarrier)
	{
		if( BallCarrierEventOccurred != null) 
			BallCarrierEventOccurred( ballCarrierEvent, ballCarrier);
	}

    public static void ReportGenericEvent( GenericEvents genericEvent)
    {
        // Handlers receive a null list here, so they must check objs before indexing it.
        if( GenericEventOccurred != null)
            GenericEventOccurred( genericEvent, null);
    }

    public static void ReportGenericEvent( GenericEvents genericEvent, ArrayList objs)
    {
        if( GenericEventOccurred != null)
            GenericEventOccurred( genericEvent, objs);
    }

    /// <summary>
    /// The list is only allocated when someone is listening. For example,
    /// ReportGenericEvent(GenericEvents.AccountBalanceChanged, 5) delivers a list holding one boxed
    /// int 5.
    /// </summary>
    public static void ReportGenericEvent<T>( GenericEvents genericEvent, T obj)
    {
        if( GenericEventOccurred != null)
        {
            ArrayList   newObjs = new ArrayList();
            newObjs.Add( obj);
            
            GenericEventOccurred( genericEvent, newObjs);
        }
    }

    /// <summary>
    /// The message reaches handlers as objs[0], typed as a string, under
    /// GenericEvents.Notification.
    /// </summary>
    public static void ReportNotification( string msg)
    {
        ReportGenericEvent<string>( GenericEvents.Notification, msg);
    }
}
