using System;

/// <summary>
/// The start: loads the game's scene into the engine stand-in and plays it from typed commands,
/// one a line, until the input ends. Arguments: [GameMode] [LevelCurrent], as a saved game has them.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		int? gameMode = args.Length > 0 ? int.Parse(args[0]) : null;
		int? levelCurrent = args.Length > 1 ? int.Parse(args[1]) : null;
		GameScene scene = GameScene.Load(gameMode, levelCurrent);
		Console.WriteLine(scene.Status());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine(scene.Command(line));
		}
	}
}
