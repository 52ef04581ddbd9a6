using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;    

public class SocialController : MessengerEnabledBehavior
{
	private const float messageDelayCancelTime = 180f;	//3 min

    private static SocialController _instance;
    public enum PostMessageStates {None, WaitingForConfirmToSend, Deliver, Cancel}

	// State of the message posting
	private PostMessageStates postMessageState      = PostMessageStates.None;

    public bool isLoggedIntoFaceBook = false;
    bool canUserUseFacebookComposer;              //flag to check if the player has the FB inapp option enabled or not. if no, prompt for the permission. 


    public bool isLoggedIntoTwitter = false;
    bool canUseTweetSheet;



    public string screenshotFilename = "GameScreenShot.png";

	string gameURL = "http://appstore.example/gametime";
	static string fbGamePage = "http://social.example/pages/gametime"; 


	//////////////////////////////////////////////////////////////////////////


	IEnumerator Start()
	{
		yield return null;
		
		if ( PlayerPrefs.GetString("AndroidStoreURL") == string.Empty )
		{
            PlayerPrefs.SetString("AndroidStoreURL", "http://store.example/apps/details?id=com.example.gametime");
		}

		gameURL =  PlayerPrefs.GetString("AndroidStoreURL");
	}


    override public void OnEnable()
    {
        base.OnEnable();
        FacebookEnable();
        TwitterEnable();
        StartCoroutine(SocialInit());
    }

    ///
    override public void OnDisable()
    {
        base.OnDisable();
        FacebookDisable();
        TwitterDisable();
        StopAllCoroutines();
    }

    IEnumerator SocialInit()
    {
        yield return null;
	}



    //_._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._.

	/// <summary>
	/// Takes the screen shot.
	/// </summary>
    public void TakeScreenShot()
    {
        Application.CaptureScreenshot(screenshotFilename);
    }

	/// <summary>
	/// Determines whether this is game summary screen
	/// </summary>
	public bool IsGameSummaryScreen()
	{
		if(Application.loadedLevelName.Equals(Settings.MainMenu))
			return false;
		
		if (SceneScript_Base.Instance.CurrentState == SceneScript_Base.SceneStates.GameSummary)
			return true;
		else
			return false;
	}

	IEnumerator UpdateCanUserPostToFacebook()
	{
		yield return new WaitForSeconds(0.5f);
	}

    
	/// <summary>
	/// Facebooks the login.
	/// </summary>
	public void FacebookLogin()
	{
		
	}
	
	/// <summary>
	/// Facebooks the log out.
	/// </summary>
	public void FacebookLogOut()
	{
	}

    public void ReauthorizeFBWithPublishingPermissions()
    {
    }

	#region Facebook
	/// <summary>
	/// Checks if logged into facebook.
	/// </summary>
	/// <returns><c>true</c>, if if logged into facebook was checked, <c>false</c> otherwise.</returns>
	private bool CheckIfLoggedIntoFacebook()
	{
        return true;
	}
	
	/// <summary>
	/// Posts the screen to facebook.
	/// </summary>
	public void PostScreenToFacebook()
    { 
        StartCoroutine(PostScreenToFacebookCR());
    }
    IEnumerator PostScreenToFacebookCR()
    {

        if (!CheckIfLoggedIntoFacebook())
        {
            yield break;
        }

        yield return null;
    }

    public void Confirm()
	{
		postMessageState = PostMessageStates.Deliver;
	}

	public void Cancel()
	{
		postMessageState = PostMessageStates.Cancel;
	}


	public void FacebookLike()
	{
	}

	/// <summary>
	/// Invites the facebook friends via Invite API
	/// </summary>
	public void InviteFacebookFriends()
	{
		if (!CheckIfLoggedIntoFacebook())
		{
			return;
		}
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("message", "Come play Mike Renlaza Game Time!");
	}
	
	//_._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._.
	//
	// REST PERMISSION
	//
	public bool DoesFacebookHavePermission( string permissionToCheck )
	{

		bool hasPermission = false;
		return hasPermission;	
	}
		
	//_._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._.
	//
	// REST POST MESSAGE
	//

	/// <summary>
	/// Posts the message to facebook.
	/// </summary>
	public void PostMessageToFacebook()
	{
		print( "Facebook Post Message" );
		
		ShowFBPostDialogue();
		
		Instance.DoesFacebookHavePermission("Blah");
	}

	/// <summary>
	/// Shows the FB post dialogue.
	/// </summary>
	public void ShowFBPostDialogue()
	{
	}

	

	/// <summary>
	/// Facebooks the fan page.
	/// </summary>
	public void GoToFacebookPage()
	{
		Application.OpenURL(fbGamePage);
	}
	  
	#endregion


	#region Twitter
	/// <summary>
	/// Twitters the screenshot.
	/// </summary>
    public void TwitterScreenshot()
    {        
        StartCoroutine(TwitterScreenshotCR());
	}

    IEnumerator TwitterScreenshotCR()
    {
		yield return null;
    }

	#endregion

	#region Email
	/// <summary>
	/// Emails the screenshot.
	/// </summary>
	public void EmailScreenshot()
	{
		string subject = "GameTime Football Rocks!!!";
		string viewMessage = (IsGameSummaryScreen()) ? "Check out the Score!" : "Check out the stats!";
		string body = "Just finished playing Mike Renlaza Gametime.  Need some competition. " + viewMessage + " " + gameURL;
		string pathToPic = Application.persistentDataPath + "/" + screenshotFilename;
		print ("----PIC PATH-----" + pathToPic.ToString ());
	#if UNITY_ANDROID
		Prime31.EtceteraAndroid.showEmailComposer(string.Empty, subject, body,false,pathToPic);
	#endif
		
		Analytics.PassCheckpoint(IsGameSummaryScreen() ? "Email Score" : "Email Stats" , Career.Instance.CareerLevel);
	}	
	#endregion

	//_._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._.
	//
	// EVENTS
	//
	void completionHandlerFB( string error, object result )
	{
	}

	void completionHandler( string error, object result )
	{
		if( error != null )
		{			
			Debug.LogError( error );
		}
		else
		{
			Utils.logObject( result );
		}
	}
	
	
	//_._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._.
	//
	// FACEBOOK
	//
	void sessionOpenedEventFB()
	{
	}

	void loginFailedEventFB( P31Error error )
	{
	}
	

	void dialogCompletedEventFB( string url )
	{
		Debug.Log( "dialogCompletedEvent: " + url );
	}
	

	void dialogFailedEventFB( P31Error error )
	{
		Debug.Log( "dialogFailedEvent: " + error );
	}
	

	void facebokDialogCompletedFB()
	{
		Debug.Log( "facebokDialogCompleted" );
	}

	void dialogDidNotCompleteEventFB()
	{
		Debug.Log( "facebookDialogDidntComplete" );
	}
	

	void graphRequestCompletedEventFB( object obj )
	{
		Debug.Log( "graphRequestCompletedEvent" );
		Utils.logObject( obj );
		
	}
	
	void facebookCustomRequestFailedFB( P31Error error )
	{
		Debug.Log( "facebookCustomRequestFailed failed: " + error );
	}
	

	void restRequestCompletedEventFB( object obj )
	{
		Debug.Log( "restRequestCompletedEvent" );
		Utils.logObject( obj );
	}


	void restRequestFailedEventFB( P31Error error )
	{
		Debug.Log( "restRequestFailedEvent failed: " + error );
	}
	
	
	void facebookComposerCompletedEvent( bool didSucceed )
	{
		Debug.Log( "facebookComposerCompletedEvent did succeed: " + didSucceed );
	}

	void reauthorizationSucceededEventFB()
	{
		Debug.Log( "reauthorizationSucceededEvent" );
	}


	void reauthorizationFailedEventFB( P31Error error )
	{
		Debug.Log( "reauthorizationFailedEvent: " + error );
	}
	
	//_._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._.
	//
	// TWITTER
	//
	void loginSucceededTW( string obj )
	{
		isLoggedIntoTwitter = true;
		Debug.Log( "Successfully logged in to Twitter" );
	}

	void loginFailedTW( string error )
	{
		Messenger.ReportNotification ("TWITTER LOGIN FAILED");
        Debug.Log("Twitter login failed: " + error);
	}

	
	void postSucceededTW()
	{
		Messenger.ReportNotification ("POSTED TO TWITTER");
		Debug.Log( "Successfully posted to Twitter" );
	}

	void postFailedTW( string error )
	{
		Messenger.ReportNotification ("TWITTER POST FAILED");
		Debug.Log( "Twitter post failed: " + error );
	}


	void homeTimelineFailedTW( string error )
	{
		Debug.Log( "Twitter HomeTimeline failed: " + error );
	}
	

	void homeTimelineReceivedTW( ArrayList result )
	{
		Debug.Log( "received home timeline with tweet count: " + result.Count );	
	}


	
	void requestDidFailEventTW( string error )
	{
		//show alert that request failed
		Messenger.ReportNotification ("Twitter Post Failed - Check Connection");
	}

	
	void requestDidFinishEventTW( object result )
	{
		string viewMessage = (IsGameSummaryScreen()) ? "Score" : "Stats";
		Messenger.ReportNotification (viewMessage + " Posted to Twitter!!!");
		
	}
	

	void tweetSheetCompletedEventTW( bool didSucceed )
	{
		Debug.Log( "tweetSheetCompletedEvent didSucceed: " + didSucceed );
	}
    
    //_._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._.

    private void FacebookEnable()
    {    
    }

    private void FacebookDisable()
    {
    }

    private void TwitterEnable()
    {
    }

    private void TwitterDisable()
    {
    }
	//_._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._._.
	//
	// GETTERS & SETTERS
	//
	public static SocialController Instance 
	{
		get
		{
			if(!_instance)
			{
				SocialController[] SocialController = (SocialController[])FindObjectsOfType(typeof(SocialController));
				
				if(SocialController.Length>0)
				{
					_instance = SocialController[0];
				}				
			}
			
			if(_instance == null)
			{
				GameObject SocialControllerContainer = GameObject.Find("__SocialController");
				
				if(SocialControllerContainer==null)
				{
					SocialControllerContainer = new GameObject();
					SocialControllerContainer.name = "__SocialController";
				}
				
				_instance = SocialControllerContainer.AddComponent<SocialController>();
			}
			
			return _instance;
		}
	}
}
