/*
 * Works out and pays the cash prizes at the end of a game. When the game starts,
 * GetBonusValuesFromDB sets the win, loss and QB-rating amounts and two multipliers from the
 * active game's type. The bonus methods then combine those values with StatsTracker and
 * ScoreKeeper_Base data. On game over, TotalBonus is credited to AccountController. Each bonus
 * method has a parameterless form that reads live stats and an overload that takes the inputs
 * directly.
 */
using UnityEngine;
using System.Collections;

public class GamePrizes : MessengerEnabledBehavior
{
	public int winBonusValue = 0;
	public int lossBonusValue = 0;
	public int QBRatingBonusValue = 0;
	/// <summary>
	/// Stays 0 until GetBonusValuesFromDB runs for game type 1 or 2, so YardBonus returns 0 for any
	/// other game type.
	/// </summary>
	private float _passingYardBonusMultiplier = 0;
	private float _touchDownBonusMultiplier = 0;
	
	/// <summary>
	/// Backing field for Instance, filled lazily on first access.
	/// </summary>
	private static GamePrizes _instance;
	
	/// <summary>
	/// Game types other than 1 and 2 leave every value at its field default.
	/// </summary>
	private void GetBonusValuesFromDB()
	{
		GT_Game currentGame = new GT_Game(SceneScript_Base.Instance.ActiveGame.GameID);
		
		if(currentGame.GameType == 1)
		{
			int tourneyLevelID = TourneyFileManager.GetTourneyLevelFromID(currentGame.TourneyID);
			
			int roundID = 0;
			// Bracket slots 0–3 map to round 1, slots 4–5 to round 2, and slot 6 and above to
			// round 3; for example, slot 5 gives round 2.
			if(currentGame.TourneyBracketSlot < 4) {
				roundID = 1;
			} else if(currentGame.TourneyBracketSlot < 6) {
				roundID = 2;
			} else {
				roundID = 3;
			}
			
			int numTimesWon = TourneyFileManager.GetTourneyInt("nTimesWon", tourneyLevelID);
			
			string sqlQuery = "SELECT * FROM Bonuses Where nLevel = ? AND nRound = ?";
    		SQLiteQuery qr = new SQLiteQuery(DB.Instance.db, sqlQuery);
			qr.Bind(tourneyLevelID);
			qr.Bind(roundID);
    		
			if (qr.Step()) {
		    	// The win and loss amounts are paid only while this tourney level has never been
		    	// won; QB-rating bonus is paid regardless.
		    	lossBonusValue = (numTimesWon < 1) ? qr.GetInteger("nLossBonus") : 0;
		    	winBonusValue = (numTimesWon < 1) ? qr.GetInteger("nWinBonus") : 0;
		    	QBRatingBonusValue = qr.GetInteger("nQBRatingBonus");
			}
			else {
				print("WE DIDN't FIND IT");	
			}
			
			// Releases the query whether or not a row was found; if none was found, the previous
			// values are kept.
			qr.Release();
			
			_passingYardBonusMultiplier = 1f;
			_touchDownBonusMultiplier = 1f;
		}
		else if(currentGame.GameType == 2)
		{
			print ("This would be another type of game");
			lossBonusValue = 100;
  		  	winBonusValue = 150;
			QBRatingBonusValue = 100;
			_passingYardBonusMultiplier = 1f;
			_touchDownBonusMultiplier = 1f;
		}
		
	}
	
	public int PostGameCashBonus()
	{
		// A tie with ScoreToBeat is not greater, so it pays the loss bonus.
		if ( ScoreKeeper_Base.Instance.CurrentScore > ScoreKeeper_Base.Instance.ScoreToBeat )	
		{	
			return PostGameCashBonus(true);
		}
		else
		{
			return PostGameCashBonus(false);
		}
	}
	
	public int PostGameCashBonus(bool didWin)
	{
		if(didWin)
		{
			return winBonusValue;
		}
		else
		{
			return lossBonusValue;	
		}
	}
	
	public int QBRatingBonus()
	{
		return QBRatingBonus(StatsTracker.Instance.QBRating());	
	}
	
	public int QBRatingBonus(float qbRating)
	{
		// For example, a rating of 99.9 pays nothing and 100 pays the full QBRatingBonusValue.
		if(qbRating >= 100)
		{
			return QBRatingBonusValue;	
		}
		else
		{
			return 0;
		}
	}
	
	public int YardBonus()
	{
		// Truncates each yard total to a whole number before adding; 120.7 passing and 30.2
		// rushing give 150.
		return YardBonus((float)((int)StatsTracker.Instance.QB.passingYards), (float)((int)StatsTracker.Instance.QB.rushingYards) );
	}
	
	public int YardBonus(float passingYards, float rushingYards)
	{
		float totalYards = passingYards + rushingYards;
		// Multiplies passing and rushing yards alike by _passingYardBonusMultiplier.
		return (int)(totalYards * _passingYardBonusMultiplier);
	}
	
	
	public int TouchdownBonus()
	{
		int TDSum = StatsTracker.Instance.PassingTouchDowns + StatsTracker.Instance.RushingTouchdowns;
		
		return TouchdownBonus(TDSum);
	}
	
	public int TouchdownBonus(int touchDowns)
	{
		float baseBonus = 25;
		// Pays 25 per touchdown times the multiplier; 3 touchdowns at multiplier 1 give 75.
		return (int)( touchDowns * baseBonus * _touchDownBonusMultiplier);
	}
	
	public int BalancedAttackBonus()
	{
		int requiredReceptionsPerWR = 3;
		// The payout is read from encrypted prefs and defaults to 250.
		int currentAmount = RCPrefs.GetEncryptedInt("BalancedAttackBonus", 250);
		bool gotBonus = true;
		// All three receivers need at least 3 receptions; any one short zeroes the bonus.
		if(StatsTracker.Instance.xWR.receptions < requiredReceptionsPerWR)
		{
			gotBonus = false;
		}
		if(StatsTracker.Instance.yWR.receptions < requiredReceptionsPerWR)
		{
			gotBonus = false;
		}
		if(StatsTracker.Instance.zWR.receptions < requiredReceptionsPerWR)
		{
			gotBonus = false;
		}
		if(gotBonus == false)
		{
			currentAmount = 0;
		}
		return currentAmount;
	}
	
	public int TotalBonus()
	{
		// Adds the win/loss, QB-rating, yard and touchdown bonuses.
		return PostGameCashBonus() + QBRatingBonus() + YardBonus() + TouchdownBonus();
	}
	
	public void AddWinningsToAccount()
	{
		AccountController.Instance.AddCash(TotalBonus() );
	}
	
	
	override protected IEnumerator GameStartedFromSS()
	{
		GetBonusValuesFromDB();
		yield return base.GameStartedFromSS();
	}
	
	override protected IEnumerator GameOver()
	{
		// Waits one frame before crediting the account.
		yield return null;
		AddWinningsToAccount();
	}
	
	public static GamePrizes Instance 
	{
		get 
		{
			// Unity's bool conversion also treats a destroyed instance as missing, so a new one is
			// searched for.
			if (!_instance)  
			{  
				// check if an GamePrizes is already available in the scene graph  
				GamePrizes[] instanceArray = FindObjectsOfType(typeof(GamePrizes)) as GamePrizes[];
				if (instanceArray.Length > 0 ) {
					// set _instance to the found object
					_instance = instanceArray[0];
				}  
			}
			// if it is not available, create it (there is no GamePrizes in the scene)
			if (_instance == null) 
			{
				// When no GamePrizes exists in the scene, a new GameObject is created to host one.
				GameObject g = new GameObject();
				_instance = g.AddComponent<GamePrizes>();
				g.name = "__GameplayControllers";
			}
			return _instance;
		}
	}
	
	
}
