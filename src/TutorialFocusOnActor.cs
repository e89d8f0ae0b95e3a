/*
 * Tutorial step that points the camera at the last actor of the searchFor type that MinionManager
 * reports, then moves on after timer seconds. The target is chosen once in Start. Update rewrites
 * CameraControls.focusedOn from the actor's current position every frame so the camera follows it,
 * and when the timer runs out it sets focusedOn back to Vector2.zero before swapping to
 * nextTutorial.
 */
using System.Collections.Generic;
using UnityEngine;

#region Documentation
/// <Summary>
/// Focuses the camera on an actor. This asks the minion manager for the most recently spawned in actor of a type and focuses on that.
/// 
/// This is one of several flavors of "tutorial" scripts, which just overview mechanics in the game and explain gameplay bit by bit. These all inherit from GamePanel, and do a little bit more than that
/// </Summary>
#endregion
public class TutorialFocusOnActor : GamePanel {
    public GamePanel nextTutorial; //the tutorial which is swapped to, and thus which panel comes up next
    public spawner.spawntype searchFor; //looking for which spawn type should be focussed on
    public Actor focusingOn; //which actor we should focus on
    public float timer = 5f; //only focuses for five seconds

	// Use this for initialization
	void Start () {  //get the most recent of the spawned type
		List<Actor> candidates = MinionManager.instance.findActorsOfType(searchFor);
		if (candidates.Count > 0) {
			// The last entry of the list is taken; if the list is empty, focusingOn keeps whatever
			// was assigned in the inspector.
			focusingOn = candidates[candidates.Count - 1];
		}
	}
	
	// Update is called once per frame
	void Update () {
		CameraControls.focusedOn = new Vector2(focusingOn.x, focusingOn.y); //focus on your actor, every frame to make sure the actor can move
		// Time.deltaTime is scaled, so the countdown stops while the game's time scale is 0.
		timer -= Time.deltaTime;
		if(timer <= 0) { //after 5 seconds, continue with your tutorial
			CameraControls.focusedOn = Vector2.zero;
			canvas.swapPanel(nextTutorial);
		}
	}
}
