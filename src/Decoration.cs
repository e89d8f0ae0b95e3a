/*
 * Shows a decoration's renderers only while its depth is the viewed depth; Update flips visibility
 * once per depth change.
 */
using UnityEngine;

public class Decoration : UnityEngine.MonoBehaviour {

	public int depth;
	/// <summary>
	/// Starting at true means a decoration on another depth hides on its first Update.
	/// </summary>
	public bool showing = true;

	// Update is called once per frame
	void Update () {
			if (showing &&  LevelGen.instance.currentDepth != depth) {
      	Hide();
      }
			if (!showing &&  LevelGen.instance.currentDepth == depth) {
      	Show();
      }
	}

	public void Hide() {
		showing = false;
		// GetComponentsInChildren includes this object's own renderer as well as the children's.
		var renderers = GetComponentsInChildren<Renderer>();

    foreach (var renderer in renderers) {
      renderer.enabled = false;
    }
	}
	public void Show() {
		showing = true;
		var renderers = GetComponentsInChildren<Renderer>();

    foreach (var renderer in renderers) {
      renderer.enabled = true;
    }
	}
}
