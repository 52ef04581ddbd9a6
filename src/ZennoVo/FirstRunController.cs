// The PlayerPrefs keys of the first and the current run's version.
public class FirstRunController
{
    public static string initialVersionString = "GT_1.0.0";
    public static string currentVersionString = "GT_1.0.6";
}
