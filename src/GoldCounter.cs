using UnityEngine;
using UnityEngine.UI;

public class GoldCounter : MonoBehaviour {
	private Text text;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		text.text = ResourcesManager.instance.gold.ToString();
	}
}
