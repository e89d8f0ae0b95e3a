/*
 * Describes one cell of the layered map: its grid position, depth, type, hit points, coin value
 * and dig, discovery and build flags. The constructor fills health and value from the type, and
 * the static randomTile picks the type from depth and position, so map generation decides what
 * goes where and Tile decides the stats. The neighbour methods read other cells back through
 * LevelGen.instance, so they only work once LevelGen's mapSize, maxDepth and tile grid exist. The
 * walkable, buildable, isBlock and isDiggable properties depend on tType alone, so changing tType
 * later changes them at once, while health and value keep their constructor values.
 */
using UnityEngine;

#region Documentation
/// <Summary>
/// The Tile class is crucial to how this map runs. It defines the contents of every single tile within the game, both above ground and underground.
/// 
/// The map is made up of a grid of tiles on several depth levels, where each cell is a different tile. 
/// There are 18 different tile types that are handled differently, but what they do is fairly obvious when it comes time to play the game.
/// You can code a tile to find every tile adjacent to it. This is the key behind digging and mining operations for villagers, and building placement and enemy movements.
/// </Summary>
#endregion
public class Tile {
	public int x; //x position
	public int y; //y position
	public int depth; //level position

	public bool markedForDig; //if it is marked for digging or not. Green X. False by default. True when marked by players
	public bool discovered; //if the tile is discovered by players. Once discovered, cannot be undiscovered

    public int health = 1; //HP of the tile. Tiles without a set health have one hitpoint. Diggable tiles have an HP of 5-100

	public int value; //for gold, rubies and emeralds. Hitting one of these after it's 1 hitpoint nets a certain number of coins
	public bool placed; //for if the tile has a building on it or not. True for building, false for nothing built
	public Tile.tileType tType; //which tile type it is. There are 18, defined below

	
	public enum tileType {
		SOIL, CLAY, ROCK, IRON, GOLD, RUBY, EMERALD, GRAVE, BOSS, STAIRS, STAIRSDOWN,
		EMPTY, GRASS, TREE, HOME, SPIKETRAP, SENTRY, ROADTRACK
	}

	//constructor that creates a new tile at an x, y z position
	#region Constructor
	public Tile(int x, int y, int depth, Tile.tileType t) {
		this.x= x;
		this.y = y;
		this.depth = depth;
		this.tType = t;
		//for each of the different tiles, different values are gotten based off health and value
		if(t == Tile.tileType.SOIL || t == Tile.tileType.CLAY) {
			this.health = 5;
			this.value = 1;
		} else if (t == Tile.tileType.GOLD) {
			// Random.Range with ints leaves out the upper bound, so rand is 1 to 99: 96-99 (4
			// rolls) give value 10, 81-95 (15 rolls) give 5, and the other 80 give 3.
			int rand = Random.Range(1, 100);
			if(rand > 95) {
				this.value = 10;
			} else if (rand > 80) {
				this.value = 5;
			} else {
				this.value = 3;
			}
			this.health = 15;
		} else if (t == Tile.tileType.IRON) {
			this.health = 15;
			this.value = 1;
		} else if (t == Tile.tileType.RUBY) {
			this.value = 25;
			this.health = 50;
		} else if (t == Tile.tileType.EMERALD) {
			this.value = 50;
			this.health = 100;
		} else if (t == Tile.tileType.HOME) {
			this.health = 50;
			this.value = 1;
		}
		//the surface level is always discovered
		if(depth == 0) {
			this.discovered = true;
		}
	}
    #endregion
	/// <summary>
	/// Soil, clay, rock, the ores, GRASS and TREE block movement; every other type, including
	/// EMPTY, buildings, traps and both stair types, can be walked on.
	/// </summary>
	public bool walkable { //determines what each of the villagers can walk on
		get {
			if (tType == Tile.tileType.ROCK || tType == Tile.tileType.SOIL || tType == Tile.tileType.GOLD
			|| tType == Tile.tileType.RUBY || tType == Tile.tileType.EMERALD || tType == Tile.tileType.GRASS
			|| tType == Tile.tileType.TREE || tType == Tile.tileType.CLAY || tType == Tile.tileType.IRON) {
				return false;
			}
			return true;
		}
	}

	public bool buildable { //what you can build on. Empty or grass, nothing else counts.
		get {
			if (tType == Tile.tileType.EMPTY || tType == Tile.tileType.GRASS) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Same list as walkable's blockers minus GRASS and TREE, so surface plants are unwalkable but
	/// not counted as blocks.
	/// </summary>
	public bool isBlock { //tells the code that this is a solid block and not an empty or grass tiletype
		get {
			if (tType == Tile.tileType.ROCK || tType == Tile.tileType.SOIL || tType == Tile.tileType.GOLD
			    || tType == Tile.tileType.RUBY || tType == Tile.tileType.EMERALD || tType == Tile.tileType.CLAY || tType == Tile.tileType.IRON) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// isBlock without ROCK; ROCK is also the type randomTile puts on every underground border
	/// cell, so those edges can't be dug away.
	/// </summary>
	public bool isDiggable { //says if it is diggable or not. Rock is not diggable.
		get {
			if (tType == Tile.tileType.SOIL ||tType == Tile.tileType.GOLD
			    || tType == Tile.tileType.RUBY || tType == Tile.tileType.EMERALD || tType == Tile.tileType.CLAY || tType == Tile.tileType.IRON) {
				return true;
			}
			return false;
		}
	}

	//spawns in a random tile based off the position in the grid and the depth the tile is at. This allows me to spawn in a %age of a certain ore at each level.
	public static Tile randomTile(int x, int y, int depth) {
		//between 0, and the sum total of all the different percentages for ore chances
		int rand = Random.Range(0, 985);
		//each tile gets an extra %age for precious ore for the deeper the ore is
		rand+=(depth*4);
		if (depth == 0) { //top level, player can see, where rock meets the sky
			//plains tiles
			if( x== 0 || x == LevelGen.instance.mapSize - 1 || y == 0 || y == LevelGen.instance.mapSize -1) {
				return new Tile(x, y, depth, Tile.tileType.EMPTY);
			}
			// Manhattan distance from the centre cell, using integer division for mapSize/2. The
			// square-root test below passes only for distances under 64, so trees and grass grow
			// only in that diamond and the rest of the surface is EMPTY.
			int distFromCenter = Mathf.Abs(x - LevelGen.instance.mapSize/2) + Mathf.Abs(y - LevelGen.instance.mapSize/2);
			if(Mathf.Sqrt(distFromCenter) < 8) {
				// Depth is 0 here, so rand is 0 to 984: 851-984 give TREE, 701-850 GRASS, the rest
				// EMPTY.
				if(rand > 850) {
					return new Tile(x, y, depth, Tile.tileType.TREE);
				} else if (rand > 700) {
					return new Tile(x, y, depth, Tile.tileType.GRASS);
				} else {
					return new Tile(x, y, depth, Tile.tileType.EMPTY);
				}
			}
			return new Tile(x, y, depth, Tile.tileType.EMPTY);
		} else { //deeper in the world can't see people
			//level edge cubes
			if (x == 0 || x == LevelGen.instance.mapSize - 1 || y == 0 || y == LevelGen.instance.mapSize -1) {
				return new Tile(x, y, depth, Tile.tileType.ROCK);
			}
			// rand starts at 0 to 984 and gains 4 per depth, so the rarest ores need depth. At
			// depth 3 the maximum is 996, just enough for RUBY (>995); EMERALD (>999) first
			// becomes possible at depth 4, where the maximum is 1000. The bands are tested from
			// the top down, so each band gets only what the higher ones left.
			if (rand > 999) {
				return new Tile(x, y, depth, Tile.tileType.EMERALD);
			} else if (rand > 995) {
				return new Tile(x, y, depth, Tile.tileType.RUBY);
			} else if (rand > 900) {
				return new Tile(x, y, depth, Tile.tileType.GOLD);
			} else if (rand > 800) {
				return new Tile(x, y, depth, Tile.tileType.ROCK);
			} else if (rand > 500) {
				return new Tile(x, y, depth, Tile.tileType.EMPTY);
			} else {
				return new Tile(x, y, depth, Tile.tileType.SOIL);
			}
		}
	}

	/// <summary>
	/// The switch turns direction into x, y and depth offsets, with direction 0 meaning y - 1. Any
	/// value outside 0-9 leaves all offsets at zero, so the tile stored at this cell's own position
	/// comes back.
	/// </summary>
	public Tile getTileInDirection(int direction) { //checks to see if a tile is connected to this one in a certain direction
		//returns the tile in the direction as specified
		int x = 0;
		int y = 0;
		int depth = 0;
		//0 to 7 go around the compass, 8 = up a level, 9 = down a level
		switch (direction) {
		case 0:
			y--;
			break;
		case 1:
			y--;
			x++;
			break;
		case 2:
			x++;
			break;
		case 3:
			x++;
			y++;
			break;
		case 4:
			y++;
			break;
		case 5:
			x--;
			y++;
			break;
		case 6:
			x--;
			break;
		case 7:
			x--;
			y--;
			break;
		case 8:
			depth--;
			break;
		case 9:
			depth++;
			break;
		}
		// Cells from index 0 to mapSize - 1 count, as in getNeighbours; a target outside these
		// ranges returns null instead of reaching into LevelGen.
		if ((this.x + x) >= 0 && (this.x + x) < LevelGen.instance.mapSize && (this.y + y) >= 0
		   && (this.y + y) < LevelGen.instance.mapSize && (this.depth + depth) >= 0
		   		&& (this.depth + depth) < LevelGen.instance.maxDepth) {
			return LevelGen.instance.GetTile((this.x + x), (this.y + y), (this.depth + depth));
		}
		return null;
	}
	
	
	public Tile[] getNeighbours() { //gets all of the tiles in every direction
		// Slots use the same numbering as getTileInDirection (0-7 compass, 8 up, 9 down); slots
		// that fail the checks stay null, so callers must null-check every entry.
		Tile[] neighbours = new Tile[10];
		int x = 0;
		int y = 0;
		int depth = 0;
		for (int i = 0; i < 10; i++) {
			x = 0;
			y = 0;
			depth = 0;
			switch (i) {
			case 0:
				y--;
				break;
			case 1:
				y--;
				x++;
				break;
			case 2:
				x++;
				break;
			case 3:
				x++;
				y++;
				break;
			case 4:
				y++;
				break;
			case 5:
				x--;
				y++;
				break;
			case 6:
				x--;
				break;
			case 7:
				x--;
				y--;
				break;
			case 8:
				depth--;
				break;
			case 9:
				depth++;
				break;
			}
			// Reads as depth == 0, or (up and this is STAIRS), or (down and this is STAIRSDOWN).
			// The compass slots always pass, slot 8 is filled only from a STAIRS tile, and slot 9
			// only from a STAIRSDOWN tile, because depth == 0 is already caught by the first test.
			if ((depth == 0) || (depth < 0 && tType == tileType.STAIRS || depth >= 0 && tType == tileType.STAIRSDOWN)) {
				// Cells from index 0 to mapSize - 1 count as in range; anything past the map or
				// the depth range leaves the slot null.
				if ((this.x + x) >= 0 && (this.x + x) < LevelGen.instance.mapSize 
				    && (this.y + y) >= 0 && (this.y + y) < LevelGen.instance.mapSize 
				    && (this.depth + depth) >= 0 && (this.depth + depth) < LevelGen.instance.maxDepth) {
					neighbours[i] = LevelGen.instance.GetTile((this.x + x), (this.y + y), (this.depth + depth));
				}
			}
		}
		return neighbours;
	}
}
