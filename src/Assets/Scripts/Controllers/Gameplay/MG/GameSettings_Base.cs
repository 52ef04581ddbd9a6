// Where the mini game's Resources live.
public class GameSettings_Base
{
	// + "<SpawnType>s/<prefab name>", e.g. "MiniGame1/Targets/Target_Standard".
	public static string miniGamePrefabResourcePath = "MiniGame1/";
	// + level number, e.g. "MiniGame1/Levels/Level0".
	public static string levelResourcePath = "MiniGame1/Levels/Level";
}
