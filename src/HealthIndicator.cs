/*
 * Scales a two-part health bar from a bot's health ratio and turns it toward the "Camera" object
 * every frame.
 */
using UnityEngine;

public class HealthIndicator : MonoBehaviour 
{
	
	GameObject p;

	public BotController botc;
	public Transform ind;
	public Transform indb;
	public float proc;
	private void Awake()
	{
		p = GameObject.Find("Camera");
	}

	private void Update()
	{
		proc = (botc.healthCurrent / botc.healthMax);

		if (proc < 0)
		{
			proc = 0;
		}
		// With 30 of 120 health the bars scale to 0.25 and 0.75.
		ind.localScale = new Vector3(proc, 1, 1);
		indb.localScale = new Vector3(1 - proc, 1, 1);
		transform.LookAt(p.transform.position);

	}
}
