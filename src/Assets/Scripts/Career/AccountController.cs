using UnityEngine;
using System.Collections.Generic;

// The active career's cash, saved in the Accounts table (a row a career; the row of career 0 holds the starting cash).
public class AccountController : MonoBehaviour
{
    private static AccountController _instance;

    public static AccountController Instance
    {
        get
        {
            if (!_instance)
                _instance = DB.GameDataComponent<AccountController>();
            return _instance;
        }
    }

    public int Cash
    {
        get
        {
            List<int> balance = DB.GetIntegerListWithStringQuery("SELECT nBalance FROM Accounts WHERE nCareerID = " + CareerAccount(), "nBalance");
            return balance.Count > 0 ? balance[0] : 0;
        }
    }

    public bool HasEnoughCash(int amount)
    {
        return Cash >= amount;
    }

    public void AddCash(int amount)
    {
        ChangeBalance("nBalance + " + amount);
    }

    public void CashWithdrawl(int amount)
    {
        ChangeBalance("MAX(nBalance - " + amount + ", 0)");
    }

    private void ChangeBalance(string newBalance)
    {
        DB.UpdateQuery("UPDATE Accounts SET nBalance = " + newBalance + " WHERE nCareerID = " + CareerAccount());
        Messenger.ReportGenericEvent(Messenger.GenericEvents.AccountBalanceChanged);
    }

    // The active career's id, its account opened with the starting cash if it has none yet.
    private static int CareerAccount()
    {
        int careerID = Career.Instance.CareerID;
        DB.UpdateQuery("INSERT INTO Accounts (nCareerID, nBalance) SELECT " + careerID + ", IFNULL((SELECT nBalance FROM Accounts WHERE nCareerID = 0), 0) " +
            "WHERE NOT EXISTS (SELECT 1 FROM Accounts WHERE nCareerID = " + careerID + ")");
        return careerID;
    }
}
