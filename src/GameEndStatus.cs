/// <summary>
/// The end of the battle for the local player (RTMModel.gameEndStatus).
/// </summary>
public enum GameEndStatus
{
	None,
	Win,
	Lose,
	Draw
}
