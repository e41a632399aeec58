/// <summary>
/// BOAR, the first member, is 0 and is the default of any BotType field.
/// </summary>
public enum BotType
{
	BOAR,
	GOAT,
	LION
}
