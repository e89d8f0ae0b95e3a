/*
 * Sizes and colours a foreground bar inside its own RectTransform background to show current out
 * of max.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {
	public Color green;
	public Color yellow;
	public Color red;

	private RectTransform bgd;
	public RectTransform fgd;
	private Image fgdImage;
	private CenterOnTransform center;

	private bool setup = false;

	void setUp () {
		center = GetComponent<CenterOnTransform>();
		bgd = GetComponent<RectTransform>();
		fgdImage = fgd.GetComponent<Image>();

		setup = true;
	}

	/// <summary>
	/// Width is the ratio times the background width; for example 2 of 10 is red, 3 of 10 yellow
	/// and 8 of 10 green, with exactly 0.75 counting as green.
	/// </summary>
	public void setValues(int current, int max)
	{
		// Components are fetched lazily, so values can be set as soon as the bar is instantiated.
		if(!setup) setUp();

		float ratio = (float)current/max;

		fgd.sizeDelta = new Vector2(bgd.rect.width * ratio, bgd.rect.height);

		if(ratio < 0.25f){
			fgdImage.color = red;
		}else if(ratio < 0.75f){
			fgdImage.color = yellow;
		}else{
			fgdImage.color = green;
		}
	}
	
}
