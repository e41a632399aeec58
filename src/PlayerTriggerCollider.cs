/*
 * Remembers the last object touching this trigger in coltag and colobj, which PlayerController
 * reads to aim attacks and to offer food or water. OnTriggerStay overwrites them on each physics
 * step for any collider not on layer 12 and not tagged ally or neutral. OnTriggerExit clears them
 * only for food, Animal or water.
 */
using UnityEngine;

public class PlayerTriggerCollider : MonoBehaviour {

    public string coltag;
    public GameObject colobj;
    public float  freezet;
    public float d;
    /// <summary>
    /// Each food contact restarts a 1.2 s window. During it, food that ends up more than 11 units
    /// away is dropped and coltag becomes the string "null", which, like a null reference, matches
    /// no tag PlayerController checks.
    /// </summary>
    void Update()
    {
        freezet -= Time.deltaTime;
        if(freezet < 0)
        {
            freezet = 0;
        }else
        if(freezet >= 0 && coltag == "food")
        {
            if(colobj != null)
            {
                d = Vector3.Distance(colobj.transform.position, transform.position);
                if (d > 11)
                {
                    freezet = 0;
                    colobj = null;
                    coltag = "null";
                }
            }
        }
    }

    void OnTriggerStay(Collider col)
    {
        if (col.gameObject != null)
        {
            if (col.gameObject.layer != 12)
            {
                if (!col.CompareTag("ally"))
                {
                    if (!col.CompareTag("neutral"))
                    {
                        colobj = col.gameObject;
                        coltag = col.gameObject.tag;
                        if (coltag == "food")
                        {
                            freezet = 1.2f;
                        }
                    }
                }
            }
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("food") || col.CompareTag("Animal") || col.CompareTag("water"))
		{
			colobj = null;
			coltag = null;
		}
    }



 
}
