/*
 * Subscribes this component to the static Messenger events while it is enabled, and turns each
 * event into a coroutine on this component. Each handler switches on the event value and starts
 * the matching virtual hook with StartCoroutine. The default hooks yield for one frame and end, so
 * a subclass overrides only the hooks it needs. OnEnable adds the subscriptions and OnDisable
 * removes them, so events reach the component only while it is enabled. Generic events carry an
 * ArrayList whose elements are cast by position into the hook's typed arguments.
 */
using UnityEngine;
using System.Collections;
using Rewards;

public class MessengerEnabledBehavior : MonoBehaviour  {

    public MessengerEnabledBehavior() {}

    /// <summary>
    /// Subclasses that override this must call base.OnEnable(), or none of the Messenger
    /// subscriptions are made and no hook ever runs.
    /// </summary>
    public virtual void OnEnable() {
        EnableEventSubscriptions();
    }

    /// <summary>
    /// Removing the handlers here keeps the static events from holding this component after it is
    /// disabled or destroyed. Without it, later events would call StartCoroutine on an inactive
    /// object, which Unity rejects with an error. Overrides must call base.OnDisable().
    /// </summary>
    public virtual void OnDisable() {
        DisableEventSubscriptions();                
    }

    /// <summary>
    /// Each += here has a matching -= in DisableEventSubscriptions. Keep the two lists in step,
    /// because C# events accept duplicate handlers and a handler left subscribed keeps firing.
    /// HandleTutorialEventOccurred is not added here, so it runs only if a subclass subscribes it
    /// or calls it directly.
    /// </summary>
    protected virtual void EnableEventSubscriptions()   {
        Messenger.GameplayEventOccurred += HandleGameplayEventOccurred;
        Messenger.BallCarrierEventOccurred += HandleBallCarrierEventOccurred;
        Messenger.BallEventOccurred += HandleBallEventOccurred;                
        Messenger.SceneEventOccurred += HandleSceneEventOccurred;
        Messenger.GenericEventOccurred += HandleGenericEventOccurred;
    }

    /// <summary>
    /// Removing a handler that was never added does nothing on a C# event, so this is harmless even
    /// if enabling was partly overridden.
    /// </summary>
    protected virtual void DisableEventSubscriptions()  {
        Messenger.GameplayEventOccurred -= HandleGameplayEventOccurred;
        Messenger.BallCarrierEventOccurred -= HandleBallCarrierEventOccurred;
        Messenger.BallEventOccurred -= HandleBallEventOccurred;                
        Messenger.SceneEventOccurred -= HandleSceneEventOccurred;
        Messenger.GenericEventOccurred -= HandleGenericEventOccurred;
    }    
    
    #region Ball Event Section
    /// <summary>
    /// Every matching event starts a new coroutine, so two events in quick succession run two
    /// overlapping coroutines. Values without a case fall to default and are ignored. The football
    /// reference is passed through unchanged.
    /// </summary>
    protected virtual void HandleBallEventOccurred( Messenger.BallEvents ballEvent, Football football )   {
        switch(ballEvent)   {
                       
            case Messenger.BallEvents.Incomplete:
                StartCoroutine(Incomplete(football)); break;
            case Messenger.BallEvents.Intercepted:
                StartCoroutine(Intercepted(football)); break;
            case Messenger.BallEvents.Snapped:
                StartCoroutine(Snapped(football)); break;
            case Messenger.BallEvents.Passed:
                StartCoroutine(Passed(football)); break;
            case Messenger.BallEvents.Tipped:
                StartCoroutine(Tipped(football)); break;
            case Messenger.BallEvents.TargetHit:
                StartCoroutine(TargetHit(football)); break;
            default: break;
        }
    }            

    /// <summary>
    /// These defaults wait one frame and finish. An override replaces the body entirely and does
    /// not need to call base.
    /// </summary>
    protected virtual IEnumerator Incomplete(Football football)    { yield return null; }
    protected virtual IEnumerator Intercepted(Football football)    { yield return null; }
    protected virtual IEnumerator Snapped(Football football)    { yield return null; }
    protected virtual IEnumerator Passed(Football football)    { yield return null; }
    protected virtual IEnumerator Tipped(Football football)    { yield return null; }
    protected virtual IEnumerator TargetHit(Football football)    { yield return null; }
            
    #endregion

    #region Ball Carrier Event Section
    /// <summary>
    /// Same dispatch pattern as the ball events, with the controller that raised the event handed
    /// to the hook. A new BallCarrierEvents value is ignored until it gets a case here.
    /// </summary>
    protected virtual void HandleBallCarrierEventOccurred( Messenger.BallCarrierEvents ballCarrierEvent, FP_Controller_Base ballCarrier )  {
        switch(ballCarrierEvent)    {

            case Messenger.BallCarrierEvents.Retargeting:
                StartCoroutine( Retargeting( ballCarrier ) );
                break;

            case Messenger.BallCarrierEvents.Scored:
                StartCoroutine( Scored( ballCarrier ) );
                break;

            case Messenger.BallCarrierEvents.Tackled:
                StartCoroutine( Tackled( ballCarrier ) );
                break;
                
            case Messenger.BallCarrierEvents.Catch:
                StartCoroutine( Catch( ballCarrier ) );
                break;

            case Messenger.BallCarrierEvents.QBScramble:
                StartCoroutine( QBScramble( ballCarrier ) );
                break;

            case Messenger.BallCarrierEvents.Down:
                StartCoroutine( Down( ballCarrier ) );
                break;

            case Messenger.BallCarrierEvents.Dropped:
                StartCoroutine( Dropped( ballCarrier ) );
                break;
                
            case Messenger.BallCarrierEvents.HotRoute:
                StartCoroutine( HotRoute( ballCarrier ) );
                break;

            default: break;
        }
    }

    protected virtual IEnumerator Retargeting( FP_Controller_Base ballCarrier ) { yield return null; }

    protected virtual IEnumerator Scored( FP_Controller_Base ballCarrier ) { yield return null; }

    protected virtual IEnumerator Tackled( FP_Controller_Base ballCarrier ) { yield return null; }

    protected virtual IEnumerator Catch( FP_Controller_Base ballCarrier ) { yield return null; }

    protected virtual IEnumerator QBScramble( FP_Controller_Base ballCarrier ) { yield return null; }

    protected virtual IEnumerator Down( FP_Controller_Base ballCarrier ) { yield return null; }

    protected virtual IEnumerator Dropped( FP_Controller_Base ballCarrier ) { yield return null; }
    
    /// <summary>
    /// The parameter is named player, but it receives the same ballCarrier argument as the other
    /// hooks in this section.
    /// </summary>
    protected virtual IEnumerator HotRoute( FP_Controller_Base player ) { yield return null; }


    #endregion
        
    #region Gameplay Event Section
    
    /// <summary>
    /// Some hook names differ from their event names. KickOff starts KickOffStarted and
    /// TurnOverOnDowns starts TurnoverOnDowns, so search by the case label when tracing an event.
    /// </summary>
    protected virtual void HandleGameplayEventOccurred( Messenger.GameplayEvents gameplayEvent )    {
        switch(gameplayEvent)   {
            case Messenger.GameplayEvents.GameOver:
                StartCoroutine(GameOver()); break;
            case Messenger.GameplayEvents.KickOff:
                StartCoroutine(KickOffStarted()); break;
            case Messenger.GameplayEvents.PlayStart:
                StartCoroutine(PlayStart()); break;
            case Messenger.GameplayEvents.PlayEnd:
                StartCoroutine(PlayEnd()); break;
            case Messenger.GameplayEvents.PlaySelection:
                StartCoroutine(PlaySelection()); break;
            case Messenger.GameplayEvents.PreSnapStart:
                StartCoroutine(PreSnapStart()); break;
            case Messenger.GameplayEvents.Score:
                StartCoroutine(Score()); break;
            case Messenger.GameplayEvents.TurnOverOnDowns:
                StartCoroutine(TurnoverOnDowns()); break;
            case Messenger.GameplayEvents.TimeExpired:
                StartCoroutine(TimeExpired()); break;
            case Messenger.GameplayEvents.PassRushStarted:
                StartCoroutine(PassRushStarted()); break;
            case Messenger.GameplayEvents.TimeOut:
                StartCoroutine(TimeOut()); break;
            case Messenger.GameplayEvents.SuddenDeathStarted:
                StartCoroutine(SuddenDeathStarted()); break;
            case Messenger.GameplayEvents.ObjectiveCompleted:
                StartCoroutine(ObjectiveCompleted()); break;
            case Messenger.GameplayEvents.Safety:
                StartCoroutine(Safety()); break;
            default: break;
        }
    }

    protected virtual IEnumerator GameOver()   { yield return null; }
    protected virtual IEnumerator KickOffStarted()  { yield return null; }
    protected virtual IEnumerator PlayStart()  { yield return null; }
    protected virtual IEnumerator PlayEnd()    { yield return null; }
    protected virtual IEnumerator PlaySelection()    { yield return null; }
    protected virtual IEnumerator PreSnapStart()    { yield return null; }
    protected virtual IEnumerator Score()  { yield return null; }
    protected virtual IEnumerator TurnoverOnDowns() { yield return null; }
    protected virtual IEnumerator TimeExpired() {yield return null; }
    protected virtual IEnumerator PassRushStarted(){ yield return null; }
    protected virtual IEnumerator TimeOut(){ yield return null; }
    protected virtual IEnumerator SuddenDeathStarted(){ yield return null; }
    protected virtual IEnumerator Safety(){ yield return null; }
    /// <summary>
    /// StopAll is a plain method, not a hook. StopAllCoroutines stops every coroutine on this
    /// component, including hooks started by any of the handlers here and any a subclass started
    /// itself.
    /// </summary>
    protected virtual void StopAll(){ StopAllCoroutines(); }
    protected virtual IEnumerator ObjectiveCompleted()  { yield return null; }
    #endregion

    #region Scene Event Section

    /// <summary>
    /// Only the scene handler checks activeInHierarchy before starting a coroutine, because
    /// StartCoroutine fails on an inactive GameObject. When the object is inactive, the hook is
    /// skipped and an error is logged instead. The other handlers have no such check.
    /// </summary>
    protected virtual void HandleSceneEventOccurred( Messenger.SceneEvents sceneEvent )    {

        switch(sceneEvent)  {
            case Messenger.SceneEvents.IntroStarted:
				if(gameObject.activeInHierarchy)	{
                	StartCoroutine( IntroStarted() );
				}
				else	{
					Debug.LogError("THE GameObject Isn't Active");
				}
                break;
            case Messenger.SceneEvents.InstructionsStarted:
				if(gameObject.activeInHierarchy)	{
                	StartCoroutine( InstructionsStarted() );
				}
				else	{
					Debug.LogError("THE GameObject Isn't Active");
				}
                break;
            case Messenger.SceneEvents.GameStartedFromSS:
				if(gameObject.activeInHierarchy)	{
                	StartCoroutine( GameStartedFromSS() );
				}
				else	{
					Debug.LogError("THE GameObject Isn't Active");
				}
                break;
            case Messenger.SceneEvents.GameEndedFromSS:
				if(gameObject.activeInHierarchy)	{
                	StartCoroutine( GameEndedFromSS() );
				}
				else	{
					Debug.LogError("THE GameObject Isn't Active");
				}
                break;
			case Messenger.SceneEvents.GameQuit:
				if(gameObject.activeInHierarchy)	{
					StartCoroutine( GameQuit() );
				}
				else	{
					Debug.LogError("THE GameObject Isn't Active");
				}
				break;
            default: break;
        }

    }

    protected virtual IEnumerator IntroStarted() { yield return null; }
    protected virtual IEnumerator InstructionsStarted() { yield return null; }
    protected virtual IEnumerator GameStartedFromSS() { yield return null; }
    protected virtual IEnumerator GameEndedFromSS() { yield return null; }
    protected virtual IEnumerator GameQuit() { yield return null; }

    #endregion

    #region Tutorial Event Section

    /// <summary>
    /// BulletPass and Dive are started with null for the player, even though a player argument is
    /// available. Joystick gets no arguments. Every other TutorialEvents value, including any newly
    /// added one, goes to default and is forwarded to RunControls together with the event and the
    /// player.
    /// </summary>
    protected virtual void HandleTutorialEventOccurred( Messenger.TutorialEvents tutorialEvent, Football football, FP_Controller_Base player )  {

        switch(tutorialEvent)   {

            //Pass Tutorial
            case Messenger.TutorialEvents.BulletPass:
                StartCoroutine( BulletPass( football, null )); break;

            case Messenger.TutorialEvents.Dive:
                StartCoroutine( Dive( football, null ) );
                break;

            case Messenger.TutorialEvents.Joystick:
                StartCoroutine(Joystick());
                break;
            default:
                StartCoroutine( RunControls( tutorialEvent, player ) );
                break;
        }

    }
    
    protected virtual IEnumerator BulletPass(Football football, FP_Controller_Base player ) { yield return null; }
    protected virtual IEnumerator Dive(Football football, FP_Controller_Base player ) { yield return null; }
    protected virtual IEnumerator RunControls(Messenger.TutorialEvents tutorialRunEvent, FP_Controller_Base player ) { yield return null; }
    protected virtual IEnumerator Joystick() { yield return null; }

    #endregion

    #region Generic Event Section

    /// <summary>
    /// Each case reads objs by index and casts with an explicit cast. A boxed value only unboxes to
    /// its exact type, so a boxed long or double at an index read as int or float throws
    /// InvalidCastException. A list that is too short throws ArgumentOutOfRangeException, and a
    /// null list throws NullReferenceException. These errors happen here, before any coroutine
    /// starts, and they stop any later subscribers of the same event from being called. For
    /// example, objs {3, 7, 0.5f, 120f} for UpdateUpgradeStatus gives nPlayer 3, upgradeID 7,
    /// fStatus 0.5 and maxTime 120.
    /// </summary>
    protected virtual void HandleGenericEventOccurred( Messenger.GenericEvents genericEvent, ArrayList objs )    {
        switch (genericEvent)    {
            case Messenger.GenericEvents.Notification:
                StartCoroutine( Notification( objs ) ); break;
            case Messenger.GenericEvents.PersonalNotification:
                StartCoroutine( PersonalNotification( objs ) ); break;
            case Messenger.GenericEvents.ShowNotifications:
                StartCoroutine( ShowNotifications() ); break;
            case Messenger.GenericEvents.HideNotifications:
                StartCoroutine( HideNotifications() ); break;
            case Messenger.GenericEvents.ShowIOSNotifications:
                StartCoroutine( ShowIOSNotifications() ); break;
            case Messenger.GenericEvents.HideIOSNotifications:
                StartCoroutine( HideIOSNotifications() ); break;
            case Messenger.GenericEvents.StartPlayUpgrade:
                // Only objs[0] is read for the play upgrade events, and any extra elements are
                // ignored.
                StartCoroutine( StartPlayUpgrade(  ( int ) objs[0] ) ); break;
            case Messenger.GenericEvents.ForceCompletePlayUpgrade:
                StartCoroutine( ForceCompletePlayUpgrade(  ( int ) objs[0] ) ); break;
            case Messenger.GenericEvents.StartUpgrade:
                // StartUpgrade and ForceCompleteUpgrade take upgradeID from index 0 and player
                // from index 1.
                StartCoroutine( StartUpgrade(  ( int ) objs[0], ( int ) objs[1] ) ); break;
            case Messenger.GenericEvents.ForceCompleteUpgrade:
                StartCoroutine( ForceCompleteUpgrade(  ( int ) objs[0], ( int ) objs[1] ) ); break;
            case Messenger.GenericEvents.AccountBalanceChanged:
                StartCoroutine( AccountBalanceChanged() ); break;
            case Messenger.GenericEvents.CareerBalanceChanged:
                StartCoroutine( CareerBalanceChanged( (int)objs[0] ) ); break;
           case Messenger.GenericEvents.UISelectPlayer:
                StartCoroutine( SelectPlayer( (int)objs[0], (int)objs[1] ) ); break;
            case Messenger.GenericEvents.PlayerReward:
                // Index 1 is cast to string, so a null element passes through as null rather than
                // throwing. The two ints must still be boxed ints.
                StartCoroutine( PlayerReward( (int)objs[0], (string)objs[1], (int)objs[2] ) ); break;
            case Messenger.GenericEvents.UpdateUpgradeStatus:
                // The order here is player first, then upgradeID. This is the reverse of
                // StartUpgrade and UpgradeComplete, so senders must build the list to match each
                // event.
                StartCoroutine( UpdateUpgradeStatus( (int)objs[0], (int)objs[1], (float)objs[2],(float)objs[3] ) ); break;
            case Messenger.GenericEvents.UpdatePlayUpgradeStatus:
                StartCoroutine( UpdatePlayUpgradeStatus( (int)objs[0], (float)objs[1] ) ); break;
            case Messenger.GenericEvents.UpgradeComplete:
                StartCoroutine( UpgradeComplete( (int)objs[0], (int)objs[1] ) ); break;
            // The open and closed events share one hook and differ only by the bool argument. objs
            // is not read for either.
            case Messenger.GenericEvents.CashPanelOpen:
                StartCoroutine( CashPanelStatus( true ) ); break;
            case Messenger.GenericEvents.CashPanelClosed:
                StartCoroutine( CashPanelStatus( false ) ); break;
            case Messenger.GenericEvents.NotEnoughEnergy:
                StartCoroutine( NotEnoughEnergy() ); break;
            default: break;
        }
    }

    /// <summary>
    /// The token for this method is Messenger.GenericEvents.Notification
    /// </summary>
    /// <param name="objs"></param>
    protected virtual IEnumerator Notification(ArrayList objs){ yield return null; }

    /// <summary>
    /// The token for this method is Messenger.GenericEvents.PersonalNotification
    /// </summary>
    /// <param name="objs"></param>
    protected virtual IEnumerator PersonalNotification(ArrayList objs){ yield return null; }

    /// <summary>
    /// The token for this method is Messenger.GenericEvents.ShowNotifications
    /// </summary>
    protected virtual IEnumerator ShowNotifications(){ yield return null; }

    /// <summary>
    /// The token for this method is Messenger.GenericEvents.HideNotifications
    /// </summary>
    protected virtual IEnumerator HideNotifications(){ yield return null; }

    /// <summary>
    /// Neither iOS notification hook reads the payload.
    /// </summary>
    protected virtual IEnumerator ShowIOSNotifications() { yield return null; }
    protected virtual IEnumerator HideIOSNotifications() { yield return null; }

    /// <summary>
    /// playID comes from objs[0] of the matching generic event.
    /// </summary>
    protected virtual IEnumerator StartPlayUpgrade( int playID ) { yield return null; }
    protected virtual IEnumerator ForceCompletePlayUpgrade( int playID ) { yield return null; }

    /// <summary>
    /// The argument order is upgradeID then player, matching objs[0] and objs[1] in the dispatcher.
    /// </summary>
    protected virtual IEnumerator StartUpgrade( int upgradeID, int player ) { yield return null; }
    protected virtual IEnumerator ForceCompleteUpgrade( int upgradeID, int player ) { yield return null; }

    /// <summary>
    /// The token for this method is Messenger.GenericEvents.AccountBalanceChanged
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator AccountBalanceChanged() { yield return null; }

    /// <summary>
    /// The token for this method is Messenger.GenericEvents.CareerBalanceChanged
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator CareerBalanceChanged( int careerID ) { yield return null; }

    /// <summary>
    /// the token for this method is Messenger.GenericEvents.UISelectPlayer
    /// </summary>
    /// <param name="playerID">Player that was selected.</param>
    /// <returns></returns>
    protected virtual IEnumerator SelectPlayer(int playerID, int upgradeType) { yield return null; }
    /// <summary>
    /// The arguments come from objs[0] (int), objs[1] (string) and objs[2] (int), in that order.
    /// </summary>
    protected virtual IEnumerator PlayerReward( int nPlayer, string sType, int nRewardRef ) { yield return null; }

    /// <summary>
    /// Updates the upgrade status
    /// </summary>
    /// <param name="nPlayer"></param>
    /// <param name="upgradeID"></param>
    /// <param name="fStatus">0f to 1f</param>
    /// <param name="maxTime"> time in seconds</param>
    /// <returns></returns>
    protected virtual IEnumerator UpdateUpgradeStatus( int nPlayer, int upgradeID, float fStatus , float maxTime) { yield return null; }

    /// <summary>
    /// Updates the play upgrade status
    /// </summary>
    /// <param name="playID"></param>
    /// <param name="fStatus">0f to 1f</param>
    /// <returns></returns>
    protected virtual IEnumerator UpdatePlayUpgradeStatus( int playID, float fStatus ) { yield return null; }

    /// <summary>
    /// Same argument order as StartUpgrade: upgradeID from objs[0] and player from objs[1].
    /// </summary>
    protected virtual IEnumerator UpgradeComplete( int upgradeID, int player ) { yield return null; }

    /// <summary>
    /// Receives true for CashPanelOpen and false for CashPanelClosed, so a single override handles
    /// both panel states.
    /// </summary>
    protected virtual IEnumerator CashPanelStatus(bool isOpen) { yield return null; }

    /// <summary>
    /// Started for NotEnoughEnergy without reading the payload.
    /// </summary>
    protected virtual IEnumerator NotEnoughEnergy() { yield return null; }


    #endregion

}
