/*
 * Keeps a row per career and milestone name in Milestones, filled from the names in
 * MilestonesScriptedCareer, and reads and writes them by name for the active career.
 */
using System.Collections.Generic;

// The career's milestones (tutorial played, tutorial finished...): copied per career from MilestonesScriptedCareer, found by name.
public class MilestonesController
{
    public static void CopyCareerMilestones(int careerID)
    {
        // Only names the career lacks are inserted, each with status 0, so calling this again adds
        // nothing twice.
        DB.UpdateQuery("INSERT INTO Milestones (nCareerID, sName, nStatus) SELECT " + careerID + ", sName, 0 FROM MilestonesScriptedCareer " +
            "WHERE sName NOT IN (SELECT sName FROM Milestones WHERE nCareerID = " + careerID + ")");
    }

    public static void ResetMilestons()
    {
        // Deletes the rows of every career, not only the active one.
        DB.UpdateQuery("DELETE FROM Milestones");
    }

    public static int GetMilestoneStatus(string milestone)
    {
        List<int> status = DB.GetIntegerListWithStringQuery("SELECT nStatus FROM Milestones WHERE sName = '" + milestone.Replace("'", "''") +
            "' AND nCareerID = " + Career.Instance.CareerID, "nStatus");
        // A milestone with no row reads 0, the same as a newly copied one.
        return status.Count > 0 ? status[0] : 0;
    }

    public static void SetMileStoneInt(string field, int value, string milestone)
    {
        DB.UpdateQuery("UPDATE Milestones SET " + field + " = " + value + " WHERE sName = '" + milestone.Replace("'", "''") +
            "' AND nCareerID = " + Career.Instance.CareerID);
    }
}
