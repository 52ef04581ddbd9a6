/*
 * Grants a cash reward for inviting someone by SMS and records each rewarded number in the
 * SMSMessagesSent table, which later contact picks are checked against. StartSMSReward sets
 * leftAppToSendSMS, and OnApplicationPause pays the reward when the app resumes with that flag
 * set. Contact picks go through HandleSelectContactInfo, which rejects short or already-stored
 * numbers. The reward amount and cap come from global settings, and a PlayerPrefs flag marks that
 * SMS has been used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class SMSController : MonoBehaviour {
  	
	bool leftAppToSendSMS;	
	string attemptedSMSNumber = string.Empty;
	
	IEnumerator Start()
	{
	    yield return new WaitForSeconds (1f);	 	    
	}

	public void StartSMSReward()
	{
		attemptedSMSNumber = string.Empty;
		
		attemptedSMSNumber = "9999999999";
	
		string tempMsg = "Football on your phone? This game is SWEET! Let me know what you think. http://invite.example/game";
	  		
		// used to determine if the user has, in fact, left the app to send the message. See OnApplicationPause for why we need these checks to give the reward
		leftAppToSendSMS = true;
	}
	
	// used to determine time spent to send the message
	void OnApplicationPause( bool didPause ) {
		// we only care about a return trip
		if( !didPause )
		{
			if( leftAppToSendSMS )
			{
				GiveSMSReward();
			}
			
			// The flag is cleared on every resume, so one trip out of the app pays at most one
			// reward.
			leftAppToSendSMS = false;
		}
	}
	
	#region SMS Handler and Inherited Events
	/// <summary>
	/// The number is stored in attemptedSMSNumber before the duplicate check, so a rejected
	/// duplicate still replaces the previously attempted number.
	/// </summary>
	public void HandleSelectContactInfo(string contactInfo)
	{
		if (contactInfo == null)
		{
			Debug.Log("The number is not valid: " + contactInfo);
		}				
		else if (contactInfo.Length < 9)
		{
			Debug.Log("The number is less than 9 digits: " + contactInfo);

			StartCoroutine(DelayNotification("Not a valid number. Please select another", 0.12f));
		}		
		else 
		{
			// SAVE THE ATTEMPTED NUMBER
			attemptedSMSNumber = contactInfo;
			
			if (CheckIfNumberAlreadySent(contactInfo))
			{
				Debug.Log("That Number has already been used...Supposed to send a notification");
				StartCoroutine(DelayNotification("That number has already been used...Please select another", 0.12f));
			}
			else
			{
				StartCoroutine(DisplaySMSComposerWithDelay(contactInfo));
			}
		}
		//handle successful contact pick		
	}	
	
	public void HandleFailedPickerChoice(string contactInfo)
	{
		Debug.Log("Made it to the HandleFailedPickerChoice handler");
		StartCoroutine(DelayNotification("Unable to use that contact. Please try again.", 0.1f));		
		//handle failed pick	
	}	
	
	IEnumerator DisplaySMSComposerWithDelay(string contactInfo)
	{
		yield return null;
	}
	#endregion
	
	void HandleEtceteraManagersmsComposerFinishedEvent(string obj)
	{		
	}
	
	/// <summary>
	/// Storing attemptedSMSNumber makes a later pick of the same number fail
	/// CheckIfNumberAlreadySent and raises GetSentSMSCount toward the reward cap.
	/// </summary>
	public void GiveSMSReward()
	{
		int tempRewardAmount = SMSRewardAmount();
		
		AccountController.Instance.AddCash(tempRewardAmount);
		
		StartCoroutine(DelayNotification("$" + tempRewardAmount.ToString() + " Bonus Salary Cap Cash!! - Check back for more Free Cash!", 0.5f));																					
		
		SaveSentSMSNumber(attemptedSMSNumber);
		
		SMSUsedThisLaunch();
	
		Analytics.PassCheckpoint("SMSInviteSent",Career.Instance.CareerLevel);
		
		GameObject panel = GameObject.Find("Panel-Cash");
				
		if(panel != null)
		{
			panel.SendMessage("EnableEarnCashButton");
		}
	}	
	
	public static int SMSRewardAmount()
	{
		return DB.GetGlobalSettingInt("nSMSRewardValue_Remote");
	}
		
	IEnumerator DelayNotification(string message, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		Messenger.ReportNotification(message);
	}
		
	/// <summary>
	/// Doubles each double quote so the number stays inside the quoted SQL literal; for example,
	/// 55"5 is written as 55""5, and null is stored as an empty string.
	/// </summary>
	void SaveSentSMSNumber(string smsNumber)
	{
		string safeNumber = (smsNumber ?? string.Empty).Replace("\"", "\"\"");

		string updateStatement = "INSERT INTO SMSMessagesSent (sSMSNumber) VALUES (\"" + safeNumber + "\")";
				
		SQLiteQuery update = new SQLiteQuery(DB.Instance.db, updateStatement);
		update.Step();
		update.Release();		
	}

	public void TestSMS()
	{	
	}

	/// <summary>
	/// Scans every stored row using exact, case-sensitive string comparison and keeps stepping
	/// after a match, so Release runs only once the whole table has been read.
	/// </summary>
	public static bool CheckIfNumberAlreadySent(string checkNumber)
	{
		string queryText = "SELECT * FROM SMSMessagesSent";
		
		SQLiteQuery query = new SQLiteQuery(DB.Instance.db,queryText);
		
		bool isThere = false;
		
		string testNum = string.Empty;
		
		while (query.Step())
		{
			testNum = query.GetString("sSMSNumber");
			
			Debug.Log("Number From Database: " + testNum.ToString() + " Num to Check Against: " + checkNumber.ToString());

			if(testNum == checkNumber)
			{
				isThere = true;
			}
		}
		
		query.Release();		
		
		return isThere;		
		
	}

	/// <summary>
	/// True only while the sent count is below the cap; with a cap of 5, four sent numbers allow
	/// another reward and five do not.
	/// </summary>
	public static bool SMSRewardsAvailable()
	{
		
		int tempSentSMSCount = GetSentSMSCount();
		
		int tempSMSCap = DB.GetGlobalSettingInt("nSMSRewardMax_Remote");
				
		if(tempSentSMSCount < tempSMSCap)		
		{
			return true;
		}
		
		return false;		
	}
	
	/// <summary>
	/// A missing key reads as 0, so the result stays false until SMSUsedThisLaunch has run, and
	/// nothing in this class sets it back.
	/// </summary>
	public static bool HasSMSBeenUsedThisLaunch()
	{
        if(PlayerPrefs.GetInt("SMSUsed") == 1)
		{
			return true;
		}
		else
		{
			return false;	
		}
	}
	
	public static void SMSUsedThisLaunch()
	{
        PlayerPrefs.SetInt("SMSUsed", 1);
	}	
	
	/// <summary>
	/// Returns 0 when the count query yields no row.
	/// </summary>
	public static int GetSentSMSCount()
	{                
		ApplicationUpdate.CheckIfTableExists(DB.Instance.db,"SMSMessagesSent");

		string queryText = "SELECT Count(*) FROM SMSMessagesSent";
		
		SQLiteQuery query = new SQLiteQuery(DB.Instance.db,queryText);
		
		int result = 0;
		
		if(query.Step())
		{
			result = query.GetInteger("Count(*)");	
		}
		
		query.Release();		
				
		Debug.Log("The Count of The SMS Messages is: " + result.ToString());
		
		return result;
	}

	/// <summary>
	/// Prints "A is equal C", because string == compares contents rather than references.
	/// </summary>
	public void TestStringCompare()
	{
		string monkey = "first";
		string pig = "second";
		string cow = "first";
		
		if( monkey == pig )
		{
			print("A is equal B");
		}
		else if( monkey == cow )
		{
			print("A is equal C");
		}
	}
}
