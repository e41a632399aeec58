/// <summary>
/// Game while the level is played; Win and Lose once it has ended.
/// </summary>
public enum GameState
{
	Game,
	Win,
	Lose
}
