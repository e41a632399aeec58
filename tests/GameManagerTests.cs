/*
 * Checks GameManager's save and load through PlayerPrefs without a level scene. NewManager clears
 * the scene and prefs, then attaches a fresh GameManager. Win and Lose both save the player, and
 * only Win moves LevelCurrent on by one.
 */
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene and one set of PlayerPrefs, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameManagerTests
{
	private static GameManager NewManager()
	{
		// Both resets come before the manager exists, so it starts with no saved keys or leftover
		// objects.
		Scene.Reset();
		PlayerPrefs.DeleteAll();
		return new GameObject("GameManager").AddComponent<GameManager>();
	}

	[Fact]
	public void LoadWithoutSavedDataStartsAtTheFirstMission()
	{
		GameManager gm = NewManager();
		gm.LoadPlayerData();
		Assert.Equal(1, gm.playerInfo.LevelCurrent);
		Assert.Equal(0, gm.playerInfo.XP);
		Assert.Equal(0, gm.playerInfo.GameMode);
		Assert.Equal(GameState.Game, gm.gameState);
	}

	[Fact]
	public void WinSavesThePlayerAndTheNextMission()
	{
		GameManager gm = NewManager();
		// LevelCurrent 3 is saved before the load. Win stores 4, and reloading returns the XP and
		// PLEVEL set after the first load.
		PlayerPrefs.SetInt("LevelCurrent", 3);
		gm.LoadPlayerData();
		gm.playerInfo.XP = 120;
		gm.playerInfo.PLEVEL = 2;
		gm.Win();
		Assert.Equal(GameState.Win, gm.gameState);
		Assert.Equal(4, PlayerPrefs.GetInt("LevelCurrent"));
		gm.LoadPlayerData();
		Assert.Equal(120, gm.playerInfo.XP);
		Assert.Equal(2, gm.playerInfo.PLEVEL);
	}

	[Fact]
	public void LoseSavesThePlayerAndKeepsTheMission()
	{
		GameManager gm = NewManager();
		PlayerPrefs.SetInt("LevelCurrent", 3);
		gm.LoadPlayerData();
		gm.playerInfo.childAmount = 1;
		gm.Lose();
		Assert.Equal(GameState.Lose, gm.gameState);
		Assert.Equal(3, PlayerPrefs.GetInt("LevelCurrent"));
		Assert.Equal(1, PlayerPrefs.GetInt("childAmount"));
	}
}
