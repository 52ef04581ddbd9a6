// A single-player game's kinds, as stored in Games.nGameType (the same values as GT_Game.GameTypes).
public class SoloGame
{
	public static class GameTypes
	{
		public const int Tournament = GT_Game.GameTypes.Tourney;
	}
}
