/*
 * Tutorial step that marks revealed gold blocks with dig indicators and waits until the player's
 * gold passes goldRequired. Start subscribes highlightGold to LevelGen's onFinishedChangingDepth
 * and sets nextDepth to 1, so the indicators are rebuilt each time a depth change finishes, not at
 * once. Update drives a progress bar every frame, and once the threshold is passed it removes the
 * handler and swaps to nextTutorial.
 */
using System.Collections.Generic;
using UnityEngine;


#region Documentation
/// <Summary>
/// Tells the player to dig for ore. This highlights underground gold blocks, and says that they have to mine so much gold to progress to the next tutorial panel
/// 
/// This is one of several flavors of "tutorial" scripts, which just overview mechanics in the game and explain gameplay bit by bit. These all inherit from GamePanel, and do a little bit more than that
/// </Summary>
#endregion
public class TutorialDigging : GamePanel {
    public GamePanel nextTutorial; //the tutorial which is swapped to, and thus which panel comes up next
    public GameObject digHereIndicatorPrefab; //a dig indicator needs to be highlighted, so this is the prefab for the bouncing cube above tiles

    public List<GameObject> indicators = new List<GameObject>(); //began as a single object, but highlighting all gold makes it feel more useful

    public HealthBar progressBar; //shows the progress towards the gold required

    public int goldRequired = 50; //how much gold is required to teach the player the ropes
    
	void Start () { //listens for when our depth as changed
		LevelGen.instance.onFinishedChangingDepth += highlightGold;
		LevelGen.instance.nextDepth = 1;
    }
	
	void Update () {  //checks if we've mined enough gold yet
		// The test is strictly greater, so with the default of 50 the player needs 51 gold.
		if (ResourcesManager.instance.gold > goldRequired) { //mined enough gold, so move into the next tutorial panel
			LevelGen.instance.onFinishedChangingDepth -= highlightGold;
			canvas.swapPanel(nextTutorial); //go to next panel
		}

        progressBar.setValues(ResourcesManager.instance.gold, goldRequired); //update your progress
    }

	void highlightGold() { //gets rid of all current indicators, then highlights a certain amount of gold tiles down this tutorial layer
		// Old indicators are destroyed and the list cleared before rebuilding, so repeated depth
		// changes neither stack duplicates nor keep references to destroyed objects.
		foreach (GameObject indicator in indicators) {
			GameObject.Destroy(indicator);
		}
		indicators.Clear();
		// One indicator is made per block that getRevealedGoldTiles(60) returns; an empty result
		// just leaves no indicators.
		List<DiggableBlock> goldTiles = LevelGen.instance.getRevealedGoldTiles(60);
		foreach (DiggableBlock b in goldTiles) {
			GameObject indicator = GameObject.Instantiate(digHereIndicatorPrefab);
			indicator.transform.SetParent(this.transform);
			indicator.GetComponent<DigIndicator>().focusOnBlock(b);
			indicators.Add(indicator);
		}
	}

}
