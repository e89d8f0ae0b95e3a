using UnityEngine;
using UnityEngine.UI;

public class SpawnCountdown : MonoBehaviour {
	public spawner target;

	private Text text;

	void Update () {
		//the prop that held the spawner went with a depth change
		if (target == null) {
			Destroy(gameObject);
			return;
		}
		if (text == null) {
			text = GetComponent<Text>();
		}

		if (target.currentTile.discovered && target.currentTile.value > 0) {
			text.text = ((int)target.spawnTimer).ToString();
		} else {
			text.text = string.Empty;
		}
	}
}
