/*
 * Flashes a UI Image: StartFade sets its alpha to intensity, and each frame Update lowers the
 * alpha by speed per second until it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
public class FadeRed : MonoBehaviour {

    public bool on;
    public float intensity;
    public float speed;

    float t;

	Color cimg;
    void Awake()
    {
        t = 0;
    }


    public void StartFade()
    {
        GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, intensity);
        t = intensity;
        on = true;
    }

	// Update is called once per frame
	void Update ()
    {
        if (on)
        {
            t -= Time.deltaTime * speed;
            GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, t);

            // Below zero the alpha is clamped to 0 and the fade stops; intensity 0.5 with speed 1
            // lasts about half a second.
            if(t<0)
            {
                t = 0;
                GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, 0);

                on = false;
            }
        }
	}
}
