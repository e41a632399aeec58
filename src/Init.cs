/*
 * Spawns one copy of each prefab in prefs when this object wakes.
 */
using UnityEngine;


public class Init : MonoBehaviour 
{
	public GameObject[] prefs;

	private void Awake()
	{
		foreach(GameObject g in prefs)
		{
			Instantiate(g);
		}
	}
}
