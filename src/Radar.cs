/*
 * Draws a radar of animals around the player: this element turns to the player's yaw, and marker
 * gr[i] is placed at the horizontal offset (x, z) of plc.animals[i] from the player, in world
 * units. Each frame every marker is first made transparent. Markers within sqrt(4950) ≈ 70.4 units
 * are then colored: red for an aggressive BotController, yellow for any other BotController, green
 * for animals without one. gr needs at least as many entries as animals, and markers of destroyed
 * animals stay hidden where they were. Awake finds the objects named Player and GameManager, the
 * latter carrying the PlayerController.
 */
using UnityEngine;
using UnityEngine.UI;

public class Radar : MonoBehaviour {

    const float MAXR = 150;
    public GameObject[] gr;

    Transform pltr;
    PlayerController plc;
    Color calpha;
    float x, y, a;
	// Use this for initialization
	void Awake ()
    {
        calpha = new Color(1, 1, 1, 0);
        pltr = GameObject.Find("Player").transform;
        plc = GameObject.Find("GameManager").GetComponent<PlayerController>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        a = pltr.rotation.eulerAngles.y;
        transform.rotation = Quaternion.Euler(0, 0, a);

        for (int i = 0; i < gr.Length; i++)
        {
            gr[i].GetComponent<Image>().color = calpha;

        }
        for (int i = 0; i < plc.animals.Length; i++)
        {
            if (plc.animals[i] != null)
            {
                if (i < plc.animals.Length)
                {
                    Vector3 temp = plc.animals[i].transform.position - pltr.position;
                    if (temp.sqrMagnitude < 4950f)
                    {
                        if (plc.animals[i].GetComponent<BotController>() != null)
                        {
                            if (plc.animals[i].GetComponent<BotController>().agressive == true)
                            {
                                gr[i].GetComponent<Image>().color = Color.red;
                            }
                            else
                            {
                                gr[i].GetComponent<Image>().color = Color.yellow;
                            }
                        }
                        else
                        {
                            gr[i].GetComponent<Image>().color = Color.green;
                        }
                        
                    }
                    else
                    {
                        gr[i].GetComponent<Image>().color = calpha;
                    }
                    
                    a = pltr.rotation.eulerAngles.y;
                    gr[i].transform.localPosition = new Vector3(temp.x, temp.z, 0);
                }
            }
        }
	}
}
