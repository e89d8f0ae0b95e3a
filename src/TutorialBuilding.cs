/*
 * Tutorial step that asks the player to place a fixed sequence of buildings at preset grid
 * positions. buildPositions and buildTypes are read in parallel through buildIndex, so they must
 * be non-empty and the same length. Start subscribes onBuild to LevelGen's onPlacedBuilding and
 * shows an indicator for the first entry. Each matching placement advances the index and moves the
 * indicator. After the last entry, or once gold exceeds 500, the handler is removed and the canvas
 * swaps to nextTutorial.
 */
using UnityEngine;

#region Documentation
/// <Summary>
/// Tells the player to build something. This highlights a square above a diggable block, and furthers the game to the next step after construction.
/// 
/// This is one of several flavors of "tutorial" scripts, which just overview mechanics in the game and explain gameplay bit by bit. These all inherit from GamePanel, and do a little bit more than that
/// </Summary>
#endregion
public class TutorialBuilding : GamePanel {
	public GamePanel nextTutorial; //the tutorial which is swapped to, and thus which panel comes up next
	public GameObject buildHereIndicatorPrefab; //a building needs to be highlighted, so this is the prefab for the bouncing highlight above tiles

	public GameObject indicator; //our current indicator
	private int buildIndex; //the amount of buildings placed so far
	public Vector2[] buildPositions; //the positions of each house we want to build.
	public Tile.tileType[] buildTypes; //list of what we're building at each location


	public int depth; //the depth the buildings should go on

	void Start() {
		LevelGen.instance.onPlacedBuilding += onBuild; //when a building is placed
		LevelGen.instance.nextDepth = depth; //where villagers should place the building for construction, don't want it on the top level

        //switch the build menu to digging
        BuildMenu.currentMode = BuildMenu.buildMode.DIG;

        highlightPath(buildTypes[buildIndex], BuildPlacer.instance.getConstructionCost(buildTypes[buildIndex]));
	}

	void Update() {
		// Gold above 500 skips the rest of the sequence; unsubscribing here stops onBuild from
		// running after the swap.
		if (ResourcesManager.instance.gold > 500) {
			LevelGen.instance.onPlacedBuilding -= onBuild; //onbuild shouldn't be called
			GameObject.Destroy(indicator); //you already built something elsewhere, so just continue

			canvas.swapPanel(nextTutorial); //go to next panel
		}
	}

	void onBuild(int xpos, int ypos, int depth, Tile.tileType tType) { //what is called after we buil a path
		Debug.Log("OnBuild in tutorial");
		// Only a placement of the expected type at the exact position of the current entry counts;
		// any other placement is ignored and the same indicator stays up. Positions are cut down
		// from the Vector2 by an int cast, so an entry of (3.9, 5) matches tile 3, 5.
		if (xpos == (int)buildPositions[buildIndex].x 
			&& ypos == (int)buildPositions[buildIndex].y
			&& tType == buildTypes[buildIndex]
			&& depth == this.depth) { //if the path was built ON the indicator
			buildIndex++; //build something else next
            if (buildIndex >= buildPositions.Length)
            {
                // Unsubscribing before the swap matters: buildIndex now equals the array length,
                // so one more call would index past the end of buildPositions.
                LevelGen.instance.onPlacedBuilding -= onBuild;

                //either exit the panel, or highlight something else
                canvas.swapPanel(nextTutorial); //go to next panel
            }
            else
            {
                highlightPath(buildTypes[buildIndex], BuildPlacer.instance.getConstructionCost(buildTypes[buildIndex])); //highlight the next place to build something
            }
		}
	}

	void highlightPath(Tile.tileType building, int moneyspent) { //instantiates a new indicator above a location to build, and focuses the camera on that place
		// Destroying the old indicator first keeps at most one on screen at a time.
		if (indicator != null) {
			GameObject.Destroy(indicator);
		}
		indicator = GameObject.Instantiate(buildHereIndicatorPrefab);
		indicator.transform.SetParent(this.transform);
		BuildHereIndicator i = indicator.GetComponent<BuildHereIndicator>();
		i.x = (int)buildPositions[buildIndex].x;
		i.y = (int)buildPositions[buildIndex].y;
		i.building = building;
		i.showSpending = moneyspent;
		// The indicator is pointed at the DiggableBlock that LevelGen returns for the current
		// build position.
		i.focusOnBlock(LevelGen.instance.GetDiggableBlock((int)buildPositions[buildIndex].x, (int)buildPositions[buildIndex].y));


		// Hands the indicator to a TutorialFocusOnBuildIndicator on the same GameObject, if there
		// is one, so that panel's camera focus targets this position.
		TutorialFocusOnBuildIndicator f = this.GetComponent<TutorialFocusOnBuildIndicator>();
		if (f != null) { //say that i'm focussing on this path
			f.focusingOn = i;
		}
	}
}
