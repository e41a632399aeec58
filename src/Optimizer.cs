/*
 * Shows or hides every object tagged gtag by its squared distance from this transform, checking
 * only steps objects per frame in round-robin order. sqrDist is compared with sqrMagnitude, so it
 * is already squared.
 */
using UnityEngine;

public class Optimizer : MonoBehaviour 
{
	public bool on;
	public float sqrDist;
	public int steps;
	public string gtag;

	private int x;
	private GameObject[] g;
	private Transform[] trg;
	private Vector3 vdist;
	private Transform tr;


	private void Start () 
	{
		tr = transform;
		g = GameObject.FindGameObjectsWithTag(gtag);



		trg = new Transform[g.Length];
		for (int i = 0; i < g.Length; i++)
		{
			trg[i] = g[i].transform;
		}
		Debug.Log("<color=red>LOD OBJS = " + g.Length + "</color>");
	}

	private void Update ()
	{
		if (on && g.Length > 0)
		{
			// The index wraps to 0 past the end; with 200 objects and steps 10, each object is
			// revisited every 20 frames.
			for (int i = 1; i <= steps; i++)
			{
				x++;
				if (x >= g.Length)
				{
					x = 0;
				}

				if (g[x] != null)
				{
					vdist = trg[x].position - tr.position;

					if (g[x].activeSelf == true)
					{
						if (vdist.sqrMagnitude >= sqrDist)
						{
							g[x].SetActive(false);
							
						}
					}
					else
					{
						if (vdist.sqrMagnitude <= sqrDist)
						{
							g[x].SetActive(true);
						}
					}

				}
				
			}
			
		}
	}

	
}
