/*
 * Builds integer distance fields over LevelGen.instance.fullmap, indexed by x, y and depth, with a
 * multi-source flood fill from seed tiles: the entrance, every tree, every home, or every tile
 * marked for digging. Each generate method allocates new heatScore and visited arrays, sets seeds
 * to 0 and every other tile to 10000, then runs floodFill. updateHouseLevel reads
 * LevelGen.instance.entranceMap and treeMap, so those two maps must already be generated.
 * updateFog is independent: it spreads discovery from discovered walkable tiles to their
 * neighbours.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One instance holds one field at a time; a later generate call replaces the arrays of an earlier
/// one.
/// </summary>
public class HeatMap {

    /// <summary>
    /// Path cost to the nearest seed; 10000 means the flood fill never reached the tile.
    /// </summary>
    public int[,,] heatScore;
    /// <summary>
    /// True once a tile has been queued, so each tile is expanded at most once.
    /// </summary>
    public bool[,,] visited;
    /// <summary>
    /// Starts true and is recomputed by each updateFog call.
    /// </summary>
    public bool redrawingFog = true;

    public HeatMap()
    {
    }

    /// <summary>
    /// Tiles revealed earlier in the x, y, d scan can spread again later in the same call, so one
    /// call may reveal more than a single ring.
    /// </summary>
    public void updateFog()
    {
        // Cleared first, so it ends true only if this call discovered at least one tile.
        redrawingFog = false;
        Tile[,,] fullmap = LevelGen.instance.fullmap;
        int mapMaxX = fullmap.GetLength(0); // x
        int mapMaxY = fullmap.GetLength(1); // y
        int mapMaxD = fullmap.GetLength(2); // d
        for (int x = 0; x < mapMaxX; x++)
        {
            for (int y = 0; y < mapMaxY; y++)
            {
                for (int d = 0; d < mapMaxD; d++)
                {
                    Tile t = fullmap[x, y, d];
                    // Only discovered walkable tiles spread discovery, but the neighbours they
                    // reveal need not be walkable.
                    if (t.discovered && t.walkable)
                    {
                        Tile[] neighbours = t.getNeighbours();
                        // Check for all neighbouring tiles
                        foreach (Tile n in neighbours)
                        {
                            if (n != null)
                            {
                                // Newly discovered
                                if (n.discovered == false)
                                {
                                    n.discovered = true;
                                    redrawingFog = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void updateHouseLevel()
    {
        // The idea of this method is to reward the player for building up WELL-LOCATED, TOWNLIKE houses.
        // Check every tile in the graph - if it's a home, start a count, to be stored in StatusIndicator.instance.townPoints.
        // Give 2 extra points for having a pathfinding (to the Entrance) <10000, i.e. not off all walkable terrain.
        // Give 5 extra points for having a distance-to-wood of <=14, i.e. being likely to reach a tree during a day/night.
        // Also, spawn settlers to live in these houses, but only up to the max level, represented by a value of 3.
        float count = 0;
        Tile[,,] fullmap = LevelGen.instance.fullmap;
        int mapMaxX = fullmap.GetLength(0); // x
        int mapMaxY = fullmap.GetLength(1); // y
        int mapMaxD = fullmap.GetLength(2); // d
        for (int x = 0; x < mapMaxX; x++)
        {
            for (int y = 0; y < mapMaxY; y++)
            {
                for (int d = 0; d < mapMaxD; d++)
                {
                    Tile t = fullmap[x, y, d];
                    // Example: a home with entrance score 30 and tree score 14 earns 1+2+5 = 8
                    // points; an unreachable home (10000) earns only 1.
                    if (t.tType == Tile.tileType.HOME)
                    {
                        count += 1;
                        // Below 10000 means the entrance flood fill reached this home; the tree
                        // bonus is checked only inside this branch.
                        if (LevelGen.instance.entranceMap.heatScore[t.x, t.y, t.depth] < 10000)
                        {
                            count += 2;
                            // Value only rises, so each level is granted once; a home at value 0
                            // near a tree goes to 2 and then to 3 in one call, spawning two
                            // villagers.
                            if (t.value < 2)
                            {
                                t.value = 2;
                                MinionManager.instance.spawnVillager(t);
                                // Only redraws the block when the home sits on the depth currently
                                // shown.
                                if (LevelGen.instance.currentDepth == t.depth)
                                    LevelGen.instance.GetDiggableBlock(t.x, t.y).ChangeTile(t);
                            }
                            if (LevelGen.instance.treeMap.heatScore[t.x, t.y, t.depth] <= 14)
                            {
                                count += 5;
                                if (t.value < 3)
                                {
                                    t.value = 3;
                                    MinionManager.instance.spawnVillager(t);
                                    if (LevelGen.instance.currentDepth == t.depth)
                                        LevelGen.instance.GetDiggableBlock(t.x, t.y).ChangeTile(t);
                                }
                            }
                        }
                    }
                }
            }
        }
        // Replaces the previous total, so the score reflects only the current homes.
        StatusIndicator.instance.townPoints = count;
    }

    
    /// <summary>
    /// Expands the open list one wave at a time, up to 500 waves: each reachable neighbour gets the
    /// current tile's score plus 10 or 14, keeping the lower value. From a seed at 0, a straight
    /// neighbour gets 10 and a diagonal one 14, and the next wave gives 20 or 24. A tile is
    /// expanded only when first visited, so a lower score found for it later is stored but not
    /// passed on.
    /// </summary>
    private void floodFill(List<Tile> openList, bool ignoregrass)
    {
        // set a max number of passes
        for (int i = 0; i < 500; i++)
        {
            List<Tile> newOpenList = new List<Tile>();
            foreach (Tile t in openList)
            {
                int score = heatScore[t.x, t.y, t.depth];
                Tile[] neighbours = t.getNeighbours();
                // Add the neighbours to the queue
                for (int j = 0; j < neighbours.Length; j++)
                {
                    Tile n = neighbours[j];
                    if (n != null)
                    {
                        // Passable means walkable, or grass when ignoregrass is set; seeds
                        // themselves need not be passable.
                        if (n.walkable || (ignoregrass && n.tType == Tile.tileType.GRASS))
                        {
                            int cost = score;
                            // Neighbour indices above 7 always cost 10; indices 0 to 7 alternate
                            // between 10 and 14 by parity.
                            if (j>7)
                                cost += 10;
                            else if (j%2 == 0)
                                cost += 10; // straight
                            else
                                cost += 14; // diagonal

                            // Runs even for already-visited tiles, so a cheaper route still lowers
                            // the stored score.
                            if (heatScore[n.x, n.y, n.depth] > cost)
                            {
                                heatScore[n.x, n.y, n.depth] = cost;
                            }

                            if (!visited[n.x, n.y, n.depth])
                            {
                                visited[n.x, n.y, n.depth] = true;
                                newOpenList.Add(n);
                            }
                        }
                    }
                }
            }

            // Exit loop
            if (newOpenList.Count == 0)
                break;
            // The newly reached tiles form the next wave; the loop stops early when a wave adds
            // nothing.
            openList = newOpenList;
        }
    }

    /// <summary>
    /// Arrays are sized mapSize by mapSize by maxDepth but indexed with each tile's own
    /// coordinates, so every tile's x, y and depth must fall inside those bounds.
    /// </summary>
    public void generateEntranceMap()
    {
        heatScore = new int[LevelGen.instance.mapSize, LevelGen.instance.mapSize, LevelGen.instance.maxDepth];
        visited = new bool[LevelGen.instance.mapSize, LevelGen.instance.mapSize, LevelGen.instance.maxDepth];

        List<Tile> open = new List<Tile>();


        Tile[,,] fullmap = LevelGen.instance.fullmap;

        int mapMaxX = fullmap.GetLength(0); // x
        int mapMaxY = fullmap.GetLength(1); // y
        int mapMaxD = fullmap.GetLength(2); // d

        for (int x=0; x<mapMaxX; x++)
        {
            for (int y = 0; y < mapMaxY; y++)
            {
                for (int d = 0; d < mapMaxD; d++)
                {
                    Tile t = fullmap[x, y, d];
                    heatScore[t.x, t.y, t.depth] = 10000;
                    visited[t.x, t.y, t.depth] = false;
                }
            }
        }

        // Set the entrance to 0
        Tile entrance = LevelGen.instance.dungeonEntrance;

        heatScore[entrance.x, entrance.y, entrance.depth] = 0;
        visited[entrance.x, entrance.y, entrance.depth] = true;
        open.Add(entrance);

        // Grass is not crossed here, so only walkable tiles connect a home to the entrance.
        floodFill(open, false);
    }


    /// <summary>
    /// Every tree is a seed, so each score is the cost to the nearest tree.
    /// </summary>
    public void generateTreeMap()
    {
        heatScore = new int[LevelGen.instance.mapSize, LevelGen.instance.mapSize, LevelGen.instance.maxDepth];
        visited = new bool[LevelGen.instance.mapSize, LevelGen.instance.mapSize, LevelGen.instance.maxDepth];

        List<Tile> open = new List<Tile>();


        Tile[,,] fullmap = LevelGen.instance.fullmap;
        int mapMaxX = fullmap.GetLength(0); // x
        int mapMaxY = fullmap.GetLength(1); // y
        int mapMaxD = fullmap.GetLength(2); // d
        for (int x = 0; x < mapMaxX; x++)
        {
            for (int y = 0; y < mapMaxY; y++)
            {
                for (int d = 0; d < mapMaxD; d++)
                {
                    Tile t = fullmap[x, y, d];
                    if (t.tType == Tile.tileType.TREE)
                    {
                        heatScore[t.x, t.y, t.depth] = 0;
                        visited[t.x, t.y, t.depth] = true;
                        open.Add(t);
                    }
                    else
                    {
                        heatScore[t.x, t.y, t.depth] = 10000;
                        visited[t.x, t.y, t.depth] = false;
                    }
                }
            }
        }

        floodFill(open, false);
    }

    public void generateHomeMap()
    {
        heatScore = new int[LevelGen.instance.mapSize, LevelGen.instance.mapSize, LevelGen.instance.maxDepth];
        visited = new bool[LevelGen.instance.mapSize, LevelGen.instance.mapSize, LevelGen.instance.maxDepth];

        List<Tile> open = new List<Tile>();

        Tile[,,] fullmap = LevelGen.instance.fullmap;
        int mapMaxX = fullmap.GetLength(0); // x
        int mapMaxY = fullmap.GetLength(1); // y
        int mapMaxD = fullmap.GetLength(2); // d
        for (int x = 0; x < mapMaxX; x++)
        {
            for (int y = 0; y < mapMaxY; y++)
            {
                for (int d = 0; d < mapMaxD; d++)
                {
                    Tile t = fullmap[x, y, d];
                    if (t.tType == Tile.tileType.HOME)
                    {
                        heatScore[t.x, t.y, t.depth] = 0;
                        visited[t.x, t.y, t.depth] = true;
                        open.Add(t);
                    }
                    else
                    {
                        heatScore[t.x, t.y, t.depth] = 10000;
                        visited[t.x, t.y, t.depth] = false;
                    }
                }
            }
        }

        // Passing true lets the fill also cross grass tiles, unlike the entrance and tree maps.
        floodFill(open, true);
    }

    /// <summary>
    /// Seeds are the tiles marked for digging, and grass is crossed as in the home map.
    /// </summary>
    public void generateDigMap()
    {
        heatScore = new int[LevelGen.instance.mapSize, LevelGen.instance.mapSize, LevelGen.instance.maxDepth];
        visited = new bool[LevelGen.instance.mapSize, LevelGen.instance.mapSize, LevelGen.instance.maxDepth];

        List<Tile> open = new List<Tile>();

        Tile[,,] fullmap = LevelGen.instance.fullmap;

        int mapMaxX = fullmap.GetLength(0); // x
        int mapMaxY = fullmap.GetLength(1); // y
        int mapMaxD = fullmap.GetLength(2); // d
        for (int x = 0; x < mapMaxX; x++)
        {
            for (int y = 0; y < mapMaxY; y++)
            {
                for (int d = 0; d < mapMaxD; d++)
                {
                    Tile t = fullmap[x, y, d];
                    if (t.markedForDig)
                    {
                        heatScore[t.x, t.y, t.depth] = 0;
                        visited[t.x, t.y, t.depth] = true;
                        open.Add(t);
                    }
                    else
                    {
                        heatScore[t.x, t.y, t.depth] = 10000;
                        visited[t.x, t.y, t.depth] = false;
                    }
                }
            }
        }

        floodFill(open, true);
    }

}
