public class GT_GameManager
{
	// The values of Games.nGameStatus.
	public enum GameStates
	{
		NotPlayed,
		ActiveGame,
		Played
	}
}
