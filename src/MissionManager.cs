using UnityEngine;

/// <summary>
/// Counts the bots the player has killed in this level.
/// </summary>
public class MissionManager : MonoBehaviour
{
	public int killCurrent;
}
