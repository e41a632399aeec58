/// <summary>
/// The player's saved data. GameMode 0 is the campaign, where LevelCurrent is the mission; any other
/// mode is survival.
/// </summary>
[System.Serializable]
public class PlayerInfo
{
	public int XP;
	public int xpCurrency;
	public int PLEVEL;
	public int LevelCurrent;
	public int GameMode;
	public int childAmount;
	public int PENERGY;
}
