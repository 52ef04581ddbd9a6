using UnityEngine;
using System.Collections.Generic;

// The free agents on the market: the scripted ones of the bundle and the random ones generated for the career's level.
public class FreeAgency
{
    private const int NewFreeAgentStatus = 4;

    // A random free agent: a QB for position 1, else a receiver of the given body type; on sale from minLevel to maxLevel.
    public static int GenerateRandomFreeAgent(int minLevel, int maxLevel, int potentialRange, int position, int bodyType)
    {
        int skill = Mathf.Clamp(minLevel, 1, 9);
        int id = position == 1
            ? PlayerFileManagement.RandomQBFreeAgent(skill, skill + 1, potentialRange)
            : PlayerFileManagement.SpecificBodyTypeReceiverFreeAgent(skill, skill + 1, potentialRange, bodyType);
        if (position > 1 && position < 5)
            PlayerFileManagement.SetFreeAgentInt("nPosition", position, id);
        PlayerFileManagement.SetFreeAgentInt("nCost", (minLevel / 10) * 8000 + 7000, id);
        PlayerFileManagement.SetFreeAgentInt("nMinAvailForSale", minLevel, id);
        PlayerFileManagement.SetFreeAgentInt("nMaxAvailForSale", maxLevel, id);
        PlayerFileManagement.SetFreeAgentInt("nMinAvailForDisplay", minLevel, id);
        PlayerFileManagement.SetFreeAgentInt("nMaxAvailForDisplay", maxLevel, id);
        return id;
    }

    // The free agents not yet signed that are on sale at the career's level.
    public static List<int> RetrieveCombinedFreeAgents()
    {
        int level = Career.Instance.CareerLevel;
        return DB.GetIntegerListWithStringQuery("SELECT nFreeAgentID FROM FreeAgents WHERE nFreeAgentID NOT IN " +
            "(SELECT nFreeAgentID FROM Players WHERE nFreeAgentID IS NOT NULL) AND " + level + " BETWEEN nMinAvailForSale AND nMaxAvailForSale ORDER BY nCost", "nFreeAgentID");
    }

    // Random free agents whose sale is over leave the market; an empty market gets four new ones for the level.
    public static void ProcessFreeAgentAvailability()
    {
        int level = Career.Instance.CareerLevel;
        DB.UpdateQuery("DELETE FROM FreeAgents WHERE nStatus = " + NewFreeAgentStatus + " AND nMaxAvailForSale < " + level +
            " AND nFreeAgentID NOT IN (SELECT nFreeAgentID FROM Players WHERE nFreeAgentID IS NOT NULL)");
        if (RetrieveCombinedFreeAgents().Count > 0)
            return;
        for (int bodyType = 1; bodyType <= 4; bodyType++)
            GenerateRandomFreeAgent(level, level + 1, 5, 1 + bodyType % 4, bodyType);
    }
}
