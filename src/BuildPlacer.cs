/// <summary>
/// Turns a clicked grid square into a paid construction in the current build mode. Update keeps
/// onmap set from a mouse raycast. onClickSquare then checks the mode and LevelGen.canBuild, moves
/// the placer marker and calls tryBuild. That method charges gold, adds the tile, shows the cost
/// popup, bumps a static counter and logs an analytics event.
/// </summary>
public class BuildPlacer : UnityEngine.MonoBehaviour {

	public int xpos;
	public int ypos;
	public bool onmap;
	private bool canbuild;

	public static int numspiketraps;
	public static int numsentry;
	public static int numroad;
	public static int numhome;
	public static int numtree;

	public const int COST_TREE = 20;
	public const int COST_ROAD = 5;
	public const int COST_HOME = 20;
	public const int COST_SENTRY = 50;
	public const int COST_SPIKETRAP = 10;

	public static BuildPlacer instance = null;

	void Start() {
		instance = this;
	}

	void Update () {
		var hit = new UnityEngine.RaycastHit();
		// onmap is true when the ray through the mouse hits any collider.
		if (UnityEngine.Physics.Raycast(UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition), out hit)){
			onmap = true;
		} else {
			onmap = false;
		}
	}

	public void onClickSquare(int x, int y) {
		xpos = x;
		ypos = y;
		UnityEngine.Debug.Log("click square " + xpos + "," + ypos);
		// In dig mode the click is ignored and the marker stays where it was.
		if (BuildMenu.currentMode == BuildMenu.buildMode.DIG) {
			return;
		}
		
		canbuild = LevelGen.instance.canBuild(xpos,ypos,LevelGen.instance.currentDepth);
		// A build happens only when the pointer is over the map and the square can be built on;
		// the marker then sits just above the ground at height 0.1.
		if (onmap && canbuild) {
			transform.position = new UnityEngine.Vector3(xpos,0.1f,ypos);
			tryBuild();
		} else {
			// A height of 1000 moves the marker out of view.
			transform.position = new UnityEngine.Vector3(xpos,1000,ypos);
		}
	}
	
	/// <summary>
	/// Types not listed cost 0.
	/// </summary>
	public int getConstructionCost(Tile.tileType tType) {
		switch (tType) {
			case Tile.tileType.HOME:
				return COST_HOME;
			case Tile.tileType.ROADTRACK:
				return COST_ROAD;
			case Tile.tileType.SPIKETRAP:
				return COST_SPIKETRAP;	
			case Tile.tileType.SENTRY:
				return COST_SENTRY;
			case Tile.tileType.TREE:
				return COST_HOME;
		}
		return 0;
	}

	void tryBuild() {
		if (BuildMenu.currentMode == BuildMenu.buildMode.SPIKETRAP) {
			// Each branch runs only when spendGold returns true, so nothing is placed, counted or
			// logged when gold falls short.
			if (ResourcesManager.instance.spendGold(COST_SPIKETRAP)){

				LevelGen.instance.AddConstruction(xpos, ypos, LevelGen.instance.currentDepth, Tile.tileType.SPIKETRAP);
				EffectManager.instance.drawGoldText(xpos, ypos, COST_SPIKETRAP);
				numspiketraps++;
				Analytics.instance.logEvent("build", "spiketrap", 1);
			}
		} 
		else if (BuildMenu.currentMode == BuildMenu.buildMode.SENTRY) {
			if (ResourcesManager.instance.spendGold(COST_SENTRY)){

				LevelGen.instance.AddConstruction(xpos, ypos, LevelGen.instance.currentDepth, Tile.tileType.SENTRY);
				EffectManager.instance.drawGoldText(xpos, ypos, COST_SENTRY);
				numsentry++;

				Analytics.instance.logEvent("build", "sentrygun", 1);
			}
		} 
		else if (BuildMenu.currentMode == BuildMenu.buildMode.ROADTRACK) {
			if (ResourcesManager.instance.spendGold(COST_ROAD)){
				LevelGen.instance.AddConstruction(xpos, ypos, LevelGen.instance.currentDepth, Tile.tileType.ROADTRACK);
				EffectManager.instance.drawGoldText(xpos, ypos, COST_ROAD);
				numroad++;
				Analytics.instance.logEvent("build", "road", 1);
			}
		} 
		else if (BuildMenu.currentMode == BuildMenu.buildMode.HOME) {
			if (ResourcesManager.instance.spendGold(COST_HOME)){

				LevelGen.instance.AddConstruction(xpos, ypos, LevelGen.instance.currentDepth, Tile.tileType.HOME);
				// A home also spawns a villager on the tile just built.
				MinionManager.instance.spawnVillager(LevelGen.instance.GetTile(xpos,ypos,LevelGen.instance.currentDepth));
				EffectManager.instance.drawGoldText(xpos, ypos, COST_HOME);
				numhome++;
				Analytics.instance.logEvent("build", "home", 1);
			}
		}
		else if (BuildMenu.currentMode == BuildMenu.buildMode.TREE) {
			if (ResourcesManager.instance.spendGold(COST_TREE)){
				LevelGen.instance.AddConstruction(xpos, ypos, LevelGen.instance.currentDepth, Tile.tileType.TREE);
				EffectManager.instance.drawGoldText(xpos, ypos, COST_TREE);
				numtree++;

				Analytics.instance.logEvent("build", "tree", 1);
			}
		}
	}

	void OnDrawGizmos() {
	}
}
