using UnityEngine;

/// <summary>
/// Holds the level's state, the joystick position and the player's saved data; Win and Lose end the
/// level and save the data for the next start.
/// </summary>
public class GameManager : MonoBehaviour
{
	public GameObject PL;
	public GameState gameState = GameState.Game;
	public Vector2 JoyPos;
	public PlayerInfo playerInfo = new PlayerInfo();

	private void Update()
	{
		JoyPos = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
	}

	public void LoadPlayerData()
	{
		playerInfo.XP = PlayerPrefs.GetInt("XP");
		playerInfo.xpCurrency = PlayerPrefs.GetInt("xpCurrency");
		playerInfo.PLEVEL = PlayerPrefs.GetInt("PLEVEL");
		playerInfo.LevelCurrent = PlayerPrefs.GetInt("LevelCurrent", 1);
		playerInfo.GameMode = PlayerPrefs.GetInt("GameMode");
		playerInfo.childAmount = PlayerPrefs.GetInt("childAmount");
		playerInfo.PENERGY = PlayerPrefs.GetInt("PENERGY");
	}

	public void SavePlayerData()
	{
		PlayerPrefs.SetInt("XP", playerInfo.XP);
		PlayerPrefs.SetInt("xpCurrency", playerInfo.xpCurrency);
		PlayerPrefs.SetInt("PLEVEL", playerInfo.PLEVEL);
		PlayerPrefs.SetInt("LevelCurrent", playerInfo.LevelCurrent);
		PlayerPrefs.SetInt("GameMode", playerInfo.GameMode);
		PlayerPrefs.SetInt("childAmount", playerInfo.childAmount);
		PlayerPrefs.SetInt("PENERGY", playerInfo.PENERGY);
	}

	/// <summary>
	/// The mission is done: the next start plays the next mission.
	/// </summary>
	public void Win()
	{
		gameState = GameState.Win;
		SavePlayerData();
		PlayerPrefs.SetInt("LevelCurrent", playerInfo.LevelCurrent + 1);
	}

	public void Lose()
	{
		gameState = GameState.Lose;
		SavePlayerData();
	}
}
