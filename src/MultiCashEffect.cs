/*
 * Steps through an array of numbers on its object's Text, one per interval, then destroys the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiCashEffect : MonoBehaviour {
	public float interval = 0.2f;

	private int[] values;
	private int current;
	private float timer;

	//shows the values one after another, then goes
	public void setup(int[] values)
	{
		this.values = values;
		current = 0;
		timer = 0;
		GetComponent<Text>().text = values[0].ToString();
	}

	void Update () {
		timer += Time.deltaTime;
		if (timer < interval) {
			return;
		}
		timer = 0;
		current++;
		// Three values at 0.2 seconds: the object goes at least 0.6 seconds after setup.
		if (current >= values.Length) {
			Destroy(gameObject);
		} else {
			GetComponent<Text>().text = values[current].ToString();
		}
	}
}
