/*
 * Builds a random size × size × depth grid of tiles and carves stair rooms, graveyards and boss
 * rooms into it. It then shows one depth at a time through a reusable 2D grid of block objects.
 * Depth changes arrive through nextDepth, from the scroll wheel or other panels. Update clamps the
 * new depth, redraws the level, moves the camera and rebuilds the heat maps that minions navigate
 * by. Mining, building and tapping also go through this object, which refreshes the shown block
 * and the affected heat maps and then notifies delegate subscribers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/**
 * LevelGen
 * 
 * This is the major game class. 
 * It generates the 3D maps of dirt and caves.
 * It holds the full maps and manages switching between the rendered maps as you scroll up and down. 
 **/
public class LevelGen : MonoBehaviour
{
    
	private static LevelGen m_instance;
	/// <summary>
	/// Found by GameObject name on first access and cached, so the scene needs an object named
	/// LevelGen carrying this component.
	/// </summary>
	public static LevelGen instance
	{
		get
		{
			if (m_instance == null) {
                m_instance = GameObject.Find("LevelGen").GetComponent<LevelGen>();
            }
			return m_instance; 
		}
	}


	//bool to turn on and off the fog of war
	public bool fogOfWarOn = true;

	//observe function could have been pushed to a separte file
	public delegate void OnChangedDepthCallback(); 
	/// <summary>
	/// Invoked at the end of every DisplayLevel call, even when the rebuild throws; changedDepth is
	/// attached in OnEnable.
	/// </summary>
	public OnChangedDepthCallback onFinishedChangingDepth;
	public delegate void OnPlacedBuildingCallback(int xpos, int ypos, int depth, Tile.tileType tType); 
	public OnPlacedBuildingCallback onPlacedBuilding;


	public int gold = 3;

	//the prefab for the GameObject of dirt blocks
	public GameObject stairsBlock;
	public DiggableBlock BlockPrefab;


	//the currently rendered level
	public DiggableBlock[,] localmap;

	//the map data
	public Tile[,,] fullmap;

	//Heat Maps generate the pathfinding required for minion navigation
	public HeatMap digMap;
	public HeatMap homeMap;
	public HeatMap entranceMap;
	public HeatMap treeMap;

	//player's current level
	public int currentDepth = 0;
	//player's next level 
	public int nextDepth = 0;


	public int maxDepth = 16;
	public int mapSize = 20;

	//callback for when the player taps a square, for BuildMenu to placer minions or reveal tiles 
	public delegate void OnTapSquareDelegate(int xpos, int ypos); 
	public OnTapSquareDelegate OnTapCallback;

	/// <summary>
	/// Order matters. DisplayLevel and the heat-map passes read fullmap, so it is generated first.
	/// The heat maps must exist before the Update*Maps calls, and minions start only after all of
	/// this.
	/// </summary>
	void Start()
	{
		GenerateMap(mapSize, maxDepth);

		digMap = new HeatMap();
		homeMap = new HeatMap();
		entranceMap = new HeatMap();
		treeMap = new HeatMap();

		DisplayLevel(currentDepth, mapSize);
		
        UpdateSurfaceMaps();
        UpdateUndergroundMaps();
        MinionManager.instance.StartGame();
    }

	void OnEnable()
	{
		// OnEnable runs before Start, so the first DisplayLevel already reports depth 0 through
		// changedDepth; it logs nothing because maxDepthExplored starts at 0.
		onFinishedChangingDepth += changedDepth;
	}

	void OnDisable()
	{
		onFinishedChangingDepth -= changedDepth;
	}

    /// <summary>
    /// Set in GenerateMap to the surface tile in the middle of the last row.
    /// </summary>
    public Tile dungeonEntrance;
    /// <summary>
    /// High-water marks, so each analytics event fires only once per new deepest level.
    /// </summary>
    public int maxDepthScrolledTo = 0;
    public int maxDepthExplored = 0;
	// Update is called once per frame
	void Update ()
	{

		//scroll to change depth
		float mouseDepthDelta = Input.GetAxis("Mouse ScrollWheel");

		// Scrolling up gives a positive delta and moves one level shallower; scrolling down goes
		// one level deeper.
		if (mouseDepthDelta > 0) {

			nextDepth--; 
		}
		else if (mouseDepthDelta < 0) {

			nextDepth++; 

		}


		// The clamp also covers changes that other code makes to nextDepth; e.g. with maxDepth 16,
		// a nextDepth of 16 becomes 15.
		if (nextDepth < 0) {
			nextDepth = 0; 
		}
		else if (nextDepth >= maxDepth) {
			nextDepth = maxDepth-1; 
		}

		if (nextDepth != currentDepth) {

            // Going deeper plays the move sound at pitch 1 and adds 0.5 to the camera's yoffset;
            // going up uses pitch 1.3 and subtracts 0.5. The offset moves by 0.5 per change,
            // however many levels apart the two depths are.
            if (nextDepth > currentDepth)
            {
                GameObject.Find("DepthMove").GetComponent<AudioSource>().pitch = 1f;
                GameObject.Find("DepthMove").GetComponent<AudioSource>().Play();

                CamController.instance.yoffset += 0.5f;
            }
            else
            {
                GameObject.Find("DepthMove").GetComponent<AudioSource>().pitch = 1.3f;
                GameObject.Find("DepthMove").GetComponent<AudioSource>().Play();

                CamController.instance.yoffset -= 0.5f;
            }

			currentDepth = nextDepth; 
			DisplayLevel(currentDepth, mapSize); 

			// Keeps the build placer's Actor on the newly shown depth.
			if (BuildMenu.buildPlacer != null) {
				Actor placer = BuildMenu.buildPlacer.GetComponent<Actor>();
				
				if (placer != null) {
					placer.depth = currentDepth;
				}
			}





            UpdateSurfaceMaps(); 
            UpdateUndergroundMaps(); 

            if (currentDepth > maxDepthScrolledTo) {
                maxDepthScrolledTo = currentDepth; 
                Analytics.instance.logEvent("game", 
                                        "scrolled_to_"+ maxDepthScrolledTo, 1); 
            }

		}


        // Each frame, each ambient loop moves 30% of the remaining way toward its target volume.
        // Going from 0 toward 0.5 it reads 0.15, then 0.255, then about 0.33, so surface and cave
        // sounds crossfade over a few frames.
        GameObject w = GameObject.Find("WaveLoop");
        GameObject u = GameObject.Find("CaveLoop");


        if (currentDepth == 0)
        {
            w.GetComponent<AudioSource>().volume = Mathf.Lerp(w.GetComponent<AudioSource>().volume, 0.5f, 0.3f);
            u.GetComponent<AudioSource>().volume = Mathf.Lerp(u.GetComponent<AudioSource>().volume, 0f, 0.3f);
        }
        else
        {
            w.GetComponent<AudioSource>().volume = Mathf.Lerp(w.GetComponent<AudioSource>().volume, 0f, 0.3f);
            u.GetComponent<AudioSource>().volume = Mathf.Lerp(u.GetComponent<AudioSource>().volume, 0.5f, 0.3f);
        }
	}

	public void OnMinedBlock() {

        UpdateUndergroundMaps();

	}

	/// <summary>
	/// There is no bounds check: indices outside mapSize or maxDepth throw
	/// IndexOutOfRangeException, so callers such as checkSpace must keep to their own ranges.
	/// </summary>
	public Tile GetTile(int xpos, int ypos, int depth) {
		return fullmap [xpos, ypos, depth]; 
	}

	/// <summary>
	/// localmap holds only the displayed depth, so this returns the block for (xpos, ypos) on
	/// currentDepth.
	/// </summary>
	public DiggableBlock GetDiggableBlock(int xpos, int ypos) {
		return localmap [xpos, ypos]; 
	}

	/*
	 * Game methods 
	 */ 
	public void TappedSquare(int xpos, int ypos) {

		if (OnTapCallback != null) {
			OnTapCallback (xpos, ypos);  
		}
	}


	/// <summary>
	/// Writes the type into fullmap and refreshes the shown block. Spike traps and sentries are
	/// registered with MinionManager, and surface maps are recomputed only for depth 0.
	/// onPlacedBuilding listeners are notified last.
	/// </summary>
	public void AddConstruction(int xpos, int ypos, int depth, Tile.tileType tType) {

		
		Debug.Log(xpos + "," + ypos + "," + depth+ " : "+tType);

		Tile tile = GetTile(xpos, ypos, depth);
        tile.tType = tType;

        //update the renderer 
        GetDiggableBlock(xpos, ypos).ChangeTile(GetTile(xpos, ypos, depth)); 


		if (tType == Tile.tileType.SPIKETRAP) {
			MinionManager.instance.placeTrap (tile);
		} else if (tType == Tile.tileType.SENTRY) {
			MinionManager.instance.placeSentry (tile); 
		}



		if (depth == 0) {
			UpdateSurfaceMaps(); 
		}

        if (onPlacedBuilding != null)
        {
            onPlacedBuilding(xpos, ypos, depth, tType);
        }
	}

    //recalcalculate underground heat maps 
    void UpdateUndergroundMaps()
    {
        // The fog flag is set before updateFog, so later UpdateFog calls keep redrawing for as
        // long as digMap leaves it set.
        digMap.generateDigMap();  
        homeMap.generateHomeMap();

        digMap.redrawingFog = true;
        digMap.updateFog(); 
    }

    //update the fog rendering 
    public void UpdateFog()
    {
        if (digMap.redrawingFog)
        {
            digMap.updateFog(); 
        }
        
    }

    //recalcalculate surface heat maps 
    void UpdateSurfaceMaps()
    {
        entranceMap.generateEntranceMap();
        treeMap.generateTreeMap();

        entranceMap.updateHouseLevel();
    }


    //debug function, mostly to make pretty images  
	void CreateWater ()
	{
		
		GameObject prefab = Resources.Load("Water") as GameObject;

		// Fills a 5-tile border around the map with Water objects and skips the interior; for
		// mapSize 20 the loops cover 30 × 30 positions and spawn 900 − 400 = 500 objects.
		for (int i = -5; i < mapSize+5; ++i)
		{
			for (int j = -5; j < mapSize+5; ++j)
			{

                if (i < 0 || i >= mapSize || j < 0 || j >= mapSize)
                {


                    GameObject g = Instantiate(prefab);

                    Water water = g.GetComponent<Water>();

                    water.x = i;
                    water.y = j;

                }
			}
		}
	}




	/// <summary>
	/// Every cell gets a random tile first. The later steps use the mapSize and maxDepth fields
	/// instead of the parameters, so callers must pass those same values.
	/// </summary>
	void GenerateMap(int size, int depth) {


		fullmap = new Tile[size, size, depth]; 

		//make a randomized map 
		for (var i=0; i < size; i++) {
			for (var j=0; j < size; j++) {
				for (var k=0; k < depth; k++) {

                    fullmap[i, j, k] = Tile.randomTile(i, j, k);
				}

			}
		}

		//make room for stairs 
		int hsize = mapSize / 2; 
		// The first stair room sits at the map centre on depth 1, and its down stairs go at the
		// same spot on depth 0: (10, 10) for mapSize 20.
		placeStairRoom (hsize, hsize, 1); 

		dungeonEntrance = GetTile (hsize, mapSize - 1, 0); 
		dungeonEntrance.tType = Tile.tileType.GRAVE;
		dungeonEntrance.discovered = true; 

		//make room for burial grounds 
		for (int i = 2; i < maxDepth; i++) {
			// Random.Range over ints excludes its upper bound, so a and b fall in 2 … mapSize − 3
			// and every 4×4 window from a − 2 to a + 1 stays inside the grid.
			int a = Random.Range (2, mapSize - 2);
			int b = Random.Range (2, mapSize - 2); 

			// The room needs a free window on depth i − 1 as well, because placeStairRoom writes
			// the down stairs there.
			while (!checkSpace(a, b, i) || !checkSpace(a, b, i-1)) {
				a = Random.Range (2, mapSize - 2);
				b = Random.Range (2, mapSize - 2); 
			}



			placeStairRoom (a, b, i);

			
			// markAsPlaced has just claimed this spot, so the check fails at once and a new
			// position is drawn for the next room.
			while (!checkSpace(a, b, i)) {
				a = Random.Range (2, mapSize - 2);
				b = Random.Range (2, mapSize - 2); 
			}
			
			// Depths not divisible by 5 get a graveyard and depths 5, 10 and 15 get a boss room; a
			// depth such as 20, reached only with a larger maxDepth, gets neither. Depths 4, 9 and
			// 14 then get a second graveyard below.
			if (i % 5 != 0) {

				placegraveyard(a,b,i);

			}
			else if (i == 5 || i == 10 || i == 15)
			{
				placeLordSkellington(a, b, i); 			
			}

			while (!checkSpace(a, b, i)) {
				a = Random.Range (2, mapSize - 2);
				b = Random.Range (2, mapSize - 2); 
			}

			if (i == 4 || i == 9 || i == 14)
			{
				placegraveyard(a, b, i); 
			}
		}

	}    
    
	void changedDepth() {

        exploredLevel(currentDepth); 
	}

    /// <summary>
    /// Logs an analytics event only the first time a depth deeper than any before is reached.
    /// </summary>
    public void exploredLevel(int depth) {

        if (depth > maxDepthExplored)
        {
            maxDepthExplored = depth;
            Analytics.instance.logEvent("game",
                                    "explored_" + maxDepthExplored, 1);
        }


    }
	/// <summary>
	/// Applies surface or underground colours and lighting, then points each localmap block at the
	/// tiles of the given depth. The first call instantiates size × size blocks, and later calls
	/// reuse them through ChangeTile.
	/// </summary>
	void DisplayLevel(int depth, int size) {
        if (depth == 0)
        {
            ground.GetComponent<Renderer>().material.color = grassColor;
            Camera.main.backgroundColor = skyColor;

            GameObject.Find("DayLight").GetComponent<Light>().intensity = 1;
            GameObject.Find("DayLight").GetComponent<Light>().color = Color.white;
        }
        else
        {
            ground.GetComponent<Renderer>().material.color = earthColor;

            GameObject.Find("DayLight").GetComponent<Light>().intensity = 0.5f;
            GameObject.Find("DayLight").GetComponent<Light>().color = new Color(0.8f, 1, 0.8f);
            Camera.main.backgroundColor = new Color(0.1171875f, 0.10546875f, 0.08984375f);
        }
        
        EffectManager.instance.drawDepthText("Depth: " +currentDepth );
        RenderSettings.fogColor = Camera.main.backgroundColor;

		// Allocated only on the first call, so later calls must pass a size no larger than the
		// first one.
		if (localmap == null) {
			localmap = new DiggableBlock[size, size]; 
		} 

		int nul = 0; 
		int notnul = 0; 

		Time.timeScale = 0; //cross thread wigginess 
        try { 
            for(int i = 0; i < size; i ++) {
                for(int j=0; j < size; j++) {


                        //some kind of updating method goes here 
                        if(localmap[i, j] == null) {
                            //then make the cube totally new
                            localmap[i, j] = getTilePrefab(GetTile(i, j, depth));
                            localmap[i, j].transform.parent = this.transform;
                            localmap[i, j].transform.position = new Vector3(i, 0, j);

                            nul ++; 
                        }
                        else {

                            //already got one, lets change it
                            localmap[i, j].ChangeTile(GetTile(i, j, depth));

                            notnul++; 
                        }
                }
            }
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(ex.Message);
            Time.timeScale = 1;
            EffectManager.instance.drawDepthText("ex"+ex.Message);
            if (onFinishedChangingDepth != null)
            {
                onFinishedChangingDepth();
            }
            return; 
        }
		Time.timeScale = 1;

        if (onFinishedChangingDepth != null) {
			onFinishedChangingDepth(); 
		}
	}

	/*
	 * Some methods for generating the map 
	 */
	DiggableBlock getTilePrefab(Tile t) {

        DiggableBlock newBlock = Instantiate(BlockPrefab);
        newBlock.ChangeTile(t); 
        return newBlock; 
    
    }

	/// <summary>
	/// Tests the 4×4 window from x − 2 to x + 1 and y − 2 to y + 1; for (10, 10) that is rows and
	/// columns 8 to 11. Any tile already marked as placed rejects the spot.
	/// </summary>
	bool checkSpace(int x, int y, int z) {

		for (var i=x-2; i < x+2; i++) {
			for (var j=y-2; j < y+2; j++) {
				if (GetTile(i, j, z).placed)
					return false; 
			}
		}

		return true; 
	}

	/// <summary>
	/// Claims the same window that checkSpace tests, so later rooms on this depth cannot overlap
	/// it.
	/// </summary>
	void markAsPlaced(int x, int y, int z) {

		for (var i=x-2; i < x+2; i++) {
			for (var j=y-2; j < y+2; j++) {
				GetTile(i, j, z).placed = true; 
			}
		}
	}

	/// <summary>
	/// Carves a 3×3 room centred on (x, y) with stairs in the middle and puts the down stairs at
	/// (x, y) one depth up. z must be at least 1, and x and y must lie between 1 and mapSize − 2.
	/// </summary>
	void placeStairRoom(int x, int y, int z)
	{
        fullmap[x, y, z - 1].tType = Tile.tileType.STAIRSDOWN;

        fullmap[x - 1, y - 1, z].tType = Tile.tileType.EMPTY;
		fullmap[x  , y - 1, z].tType = Tile.tileType.EMPTY;
		fullmap[x+1, y - 1, z].tType = Tile.tileType.EMPTY;

		fullmap[x - 1, y, z].tType = Tile.tileType.EMPTY;
		fullmap[x, y, z].tType = Tile.tileType.STAIRS;
		fullmap[x+1, y, z].tType = Tile.tileType.EMPTY;

		fullmap[x - 1, y + 1, z].tType = Tile.tileType.EMPTY;
		fullmap[x, y + 1, z].tType = Tile.tileType.EMPTY;
		fullmap[x+1, y + 1, z].tType = Tile.tileType.EMPTY;

		markAsPlaced (x, y, z); 
	}

	/// <summary>
	/// Gold value depends on depth. At depth 2 only the centre holds 60, and at depth 3 five tiles
	/// hold 150 each. Elsewhere each tile holds (z % 5) × 30, e.g. 120 at depth 4 or 9 and 60 at
	/// depth 7.
	/// </summary>
	void placegraveyard(int x, int y, int z)
	{
		fullmap[x - 1, y - 1, z].tType = Tile.tileType.GRAVE;
		fullmap[x  , y - 1, z].tType = Tile.tileType.GRAVE;
		fullmap[x+1, y - 1, z].tType = Tile.tileType.GRAVE;
		
		fullmap[x - 1, y, z].tType = Tile.tileType.GRAVE;
		fullmap[x, y, z].tType = Tile.tileType.GRAVE;
		fullmap[x+1, y, z].tType = Tile.tileType.GRAVE;
		
		fullmap[x - 1, y + 1, z].tType = Tile.tileType.GRAVE;
		fullmap[x, y + 1, z].tType = Tile.tileType.GRAVE;
		fullmap[x+1, y + 1, z].tType = Tile.tileType.GRAVE;

		if (z == 2) {
			fullmap[x - 1, y - 1, z].value = 0; 
			fullmap[x  , y - 1, z].value = 0;
			fullmap[x+1, y - 1, z].value = 0;
			
			fullmap[x - 1, y, z].value = 0;
			fullmap[x, y, z].value = 60;
			fullmap[x+1, y, z].value = 0;
			
			fullmap[x - 1, y + 1, z].value = 0;
			fullmap[x, y + 1, z].value = 0;
			fullmap[x+1, y + 1, z].value = 0;
		}
		else if (z == 3) {
			fullmap[x - 1, y - 1, z].value = 0; 
			fullmap[x  , y - 1, z].value = 0;
			fullmap[x+1, y - 1, z].value = 150;
			
			fullmap[x - 1, y, z].value = 150;
			fullmap[x, y, z].value = 150;
			fullmap[x+1, y, z].value = 150;
			
			fullmap[x - 1, y + 1, z].value = 150;
			fullmap[x, y + 1, z].value = 0;
			fullmap[x+1, y + 1, z].value = 0;
		}
		else {
			fullmap[x - 1, y - 1, z].value = (z%5) * 30; 
			fullmap[x  , y - 1, z].value = (z%5) * 30;
			fullmap[x+1, y - 1, z].value = (z%5) * 30;
			
			fullmap[x - 1, y, z].value = (z%5) * 30;
			fullmap[x, y, z].value = (z%5) * 30;
			fullmap[x+1, y, z].value = (z%5) * 30;
			
			fullmap[x - 1, y + 1, z].value = (z%5) * 30;
			fullmap[x, y + 1, z].value = (z%5) * 30;
			fullmap[x+1, y + 1, z].value = (z%5) * 30;
		}

		markAsPlaced (x, y, z); 

	}

	/// <summary>
	/// Same 3×3 layout as a graveyard, with a BOSS tile worth 30 in the centre and zero-value
	/// graves around it.
	/// </summary>
	void placeLordSkellington(int x, int y, int z)
	{
		
		fullmap[x - 1, y - 1, z].tType = Tile.tileType.GRAVE;
		fullmap[x  , y - 1, z].tType = Tile.tileType.GRAVE;
		fullmap[x+1, y - 1, z].tType = Tile.tileType.GRAVE;
		
		fullmap[x - 1, y, z].tType = Tile.tileType.GRAVE;
		fullmap[x, y, z].tType = Tile.tileType.BOSS;
		fullmap[x+1, y, z].tType = Tile.tileType.GRAVE;
		
		fullmap[x - 1, y + 1, z].tType = Tile.tileType.GRAVE;
		fullmap[x, y + 1, z].tType = Tile.tileType.GRAVE;
		fullmap[x+1, y + 1, z].tType = Tile.tileType.GRAVE;
		
		fullmap[x - 1, y - 1, z].value = 0; 
		fullmap[x  , y - 1, z].value = 0;
		fullmap[x+1, y - 1, z].value = 0;
		
		fullmap[x - 1, y, z].value = 0;
		fullmap[x, y, z].value = 30;
		fullmap[x+1, y, z].value = 0;
		
		fullmap[x - 1, y + 1, z].value = 0;
		fullmap[x, y + 1, z].value = 0;
		fullmap[x+1, y + 1, z].value = 0;
		

		markAsPlaced (x, y, z); 
		
	}

    /// <summary>
    /// Acts on the displayed depth only: it sets type and health, clears the dig mark and refreshes
    /// the block from its own tile. It returns false only when no tile exists there.
    /// </summary>
    public bool placeBuilding(int xpos, int ypos, Tile.tileType ttype, int health) {
        
        Tile t = fullmap[xpos, ypos, currentDepth]; 

        if (t != null)
        {
            t.health = health;
            t.tType = ttype;
            t.markedForDig = false; 
            localmap[xpos, ypos].ChangeTile(localmap[xpos, ypos].tile);

            return true;
        }

        return false; 
        
    }

	/// <summary>
	/// Out-of-grid positions are rejected first, so the fullmap lookup cannot throw; otherwise the
	/// tile's buildable flag decides.
	/// </summary>
	public bool canBuild(int xpos, int ypos, int depth) {

		//is it within the map?
		if (xpos < 0 || xpos >= instance.mapSize || ypos < 0 || ypos >= instance.mapSize || depth < 0 || depth >= instance.maxDepth)
			return false; 

		//is the spot empty?  
		return fullmap[xpos, ypos, depth].buildable; 
	}

	/// <summary>
	/// Scans only the displayed depth and stops once limit blocks are found. The count is checked
	/// after every block, so a limit of 0 or less still returns at most one block.
	/// </summary>
	public List<DiggableBlock> getRevealedGoldTiles(int limit)
	{
		
		List<DiggableBlock> gBlocks = new List<DiggableBlock>(); 

		foreach (DiggableBlock b in localmap) {
		    if (b.tile.tType == Tile.tileType.GOLD && b.tile.discovered)
            {
				gBlocks.Add(b); 
			}

			if (gBlocks.Count >= limit)
				break; 
		}

		Debug.Log ("found " + gBlocks.Count + " gold blocks"); 

		return gBlocks; 
	}

	/// <summary>
	/// Sky and grass colours are applied at depth 0 and the earth colour below it; ground is the
	/// object whose material gets them.
	/// </summary>
	[Header("Map Size")]
	public Color skyColor;
	public Color earthColor;
	public Color grassColor;

    public GameObject ground;

}
