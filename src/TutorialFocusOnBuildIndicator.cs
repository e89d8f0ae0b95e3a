/*
 * Camera step used with TutorialBuilding: that panel's highlightPath stores the current
 * BuildHereIndicator in focusingOn, and Start sets CameraControls.focusedOn to the indicator's x,
 * y. Start reads focusingOn only once, so an indicator assigned after Start does not move the
 * camera. After timer seconds Update resets the focus, and this panel never swaps to nextTutorial
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

#region Documentation
/// <Summary>
/// When building a new building or plot, it focuses the camera on the build indicator we want to build at.
/// The build indicator is passed to the script, and the camera stays on it until the timer runs out
/// 
/// This is one of several flavors of "tutorial" scripts, which just overview mechanics in the game and explain gameplay bit by bit. These all inherit from GamePanel, and do a little bit more than that
/// </Summary>
#endregion
public class TutorialFocusOnBuildIndicator : GamePanel {
    public GamePanel nextTutorial; //the tutorial which is swapped to, and thus which panel comes up next
    public spawner.spawntype searchFor; //which building we're focussing on, not needed but would be if we spawned the building as well
    public BuildHereIndicator focusingOn; //current thing we're focussing on
    public float timer = 1f; //only 1 second for focussing

	// Use this for initialization
	void Start () { //focuses on the current indicator
		if (focusingOn != null) {
			CameraControls.focusedOn = new Vector2(focusingOn.x, focusingOn.y);
		}
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		// The reset runs on every frame after the timer expires, so any focus set elsewhere while
		// this panel is active is overwritten with Vector2.zero each frame.
		if (timer <= 0) {
			CameraControls.focusedOn = Vector2.zero; //once the timer runs out, return to normal
		}
    }
}
