// Stand-in for the outside analytics component: pSetEventKeyVal writes the event and its value
// out instead of sending them.
using System;
using UnityEngine;

public class LANRIDORFlurry : MonoBehaviour
{
	public void pSetEventKeyVal(string key, string val)
	{
		Console.WriteLine("[analytics] " + key + " = " + val);
	}
}
