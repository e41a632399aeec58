using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes a stat icon: setting sas to a count blinks the icon's Image that many times, counting sas
/// down to zero.
/// </summary>
public class fadeStats : MonoBehaviour
{
	public int sas;
	public float blinkTime = 0.2f;

	private Image img;
	private float t;

	private void Awake()
	{
		img = GetComponent<Image>();
	}

	private void Update()
	{
		if (sas <= 0)
		{
			return;
		}

		// Each blink hides the icon for blinkTime, then shows it for blinkTime.
		t += Time.deltaTime;
		if (t < blinkTime)
		{
			img.color = new Color(img.color.r, img.color.g, img.color.b, 0f);
		}
		else
		{
			img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
			if (t >= blinkTime * 2)
			{
				t = 0;
				sas--;
			}
		}
	}
}
