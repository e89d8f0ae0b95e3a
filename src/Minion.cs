/*
 * Drives a digging worker on each OnTick, using the dig heat-map score of its own tile. It idles
 * and wanders, walks toward lower scores, or digs the lowest-scoring neighbour. A broken tile pays
 * out its value, turns empty and makes LevelGen rebuild the heat maps.
 */
using UnityEngine;

public class Minion : Actor {
	
    public enum minionState
    {
        IDLE, 
        MOVINGTOJOB,
        WORKING
    }

    public minionState currentState = minionState.IDLE;

    public int currentJobScore = 0;

    public int ticksPerMove = 4;
    public int moveTimer = 2; 

	public static int pickStrength = 2; 
	public static int pickSpeed = 1; 

    public override void Hide()
    {
        GetComponent<Renderer>().enabled = false;

        if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().enabled = false; 
        }
    }

    /// <summary>
    /// The light is switched on only below the surface; at depth 0 it stays off.
    /// </summary>
    public override void Show()
    {
        GetComponent<Renderer>().enabled = true;

        if (depth > 0)
        {
            if (GetComponent<Light>() != null)
            {
                GetComponent<Light>().enabled = true;
            }
		}
		else {
            if (GetComponent<Light>() != null)
            {
                GetComponent<Light>().enabled = false;

            }
		}
    }

	/// <summary>
	/// moveTimer counts down each tick, and the minion acts only on even values and resets to
	/// ticksPerMove at 0. Starting from 2 with ticksPerMove 4, it runs 1, 0, 3, 2, 1, 0 and acts
	/// every second tick.
	/// </summary>
	public override void OnTick()
	{

		moveTimer --; 

		if (moveTimer % 2 == 0) {
			currentJobScore = LevelGen.instance.digMap.heatScore [x, y, depth];
			currentTile = LevelGen.instance.GetTile (x, y, depth); 

			if (currentState == minionState.IDLE) {
				if (currentJobScore < 10000) {
					currentState = minionState.MOVINGTOJOB; 
				} else {

					if (!moveInDirection(facing))
					{
						facing = randomDirection(true); 
					}
				}
			}
			else if (currentState == minionState.MOVINGTOJOB) {

				facing = faceJob(LevelGen.instance.digMap);

				// Exactly 10000 returns to idle, and 14 or less starts digging; in both cases the
				// minion still takes one step this tick.
				if (currentJobScore == 10000) {
					currentState = minionState.IDLE; 
				}
				else if (currentJobScore <= 14) {
					currentState = minionState.WORKING; 
				}


				moveInDirection(facing); 
			}
			else if (currentState == minionState.WORKING) {

				if (currentJobScore > 14)
				{
					currentState = minionState.MOVINGTOJOB; 
				} else {

					facing = faceJob(LevelGen.instance.digMap);

					


					// With pickSpeed 1 the divisor is 4, so digging happens only when moveTimer is
					// 0, once every four ticks; with pickSpeed 2 it digs on every acting tick.
					if (moveTimer % (4/pickSpeed) == 0) {
						dig (facing); 
					}
				}

			}


			if (moveTimer == 0)
				moveTimer = ticksPerMove; 
			
		}

	}


    /// <summary>
    /// Returns the index of the neighbour with the strictly lowest score. Ties keep the earlier
    /// index, and if no neighbour beats the current score the facing stays the same.
    /// </summary>
    public int faceJob(HeatMap map)
	{
        int minScore = currentJobScore;
        int minDir = facing;

        Tile[] neighbours = currentTile.getNeighbours();

        for (int i = 0; i < 10; i ++)
		{
            if (neighbours[i] != null)
			{
                int score = map.heatScore[neighbours[i].x, neighbours[i].y, neighbours[i].depth] ;

				if (score < minScore)
				{
					minScore = score; 
                    minDir = i; 
				}

			}	
		}		
        
        return minDir;
	}


	/// <summary>
	/// Each hit removes pickStrength health, so health 5 breaks on the third hit (5, 3, 1, then −1,
	/// clamped to 0). Sounds, animation and the block refresh run only when the tile is on the
	/// displayed depth.
	/// </summary>
	public void dig(int direction)
	{

		Tile t = currentTile.getTileInDirection(direction);

            
        if (t != null)
        {
	        
			t.health -= pickStrength; 

			if (t.health <= 0) {
				t.health = 0; 

                if (t.value > 1)
				{
                    if (t.depth == LevelGen.instance.currentDepth)
                    {
                        EffectManager.instance.drawGoldText(t.x, t.y, t.value);
                    }
                    
                    ResourcesManager.instance.collect(t.value); 
				}

                UnityEngine.GameObject.Find("buildplacer").GetComponent<AudioSource>().PlayOneShot(SoundLibrary.instance.randomCrumble());

				t.tType = Tile.tileType.EMPTY; 
				t.markedForDig = false; 

                LevelGen.instance.OnMinedBlock();
			} 



            if (LevelGen.instance.currentDepth == t.depth)
            {
                if (MinionManager.instance.upgradeLevel == 3)
                {
                    GetComponent<AudioSource>().PlayOneShot(SoundLibrary.instance.randomLaser());
                }
                else if (MinionManager.instance.upgradeLevel == 2)
                {
                    GetComponent<AudioSource>().PlayOneShot(SoundLibrary.instance.randomDrill());
                }
                else
                {
                    GetComponent<AudioSource>().PlayOneShot(SoundLibrary.instance.randomDig());
                }


                LevelGen.instance.GetDiggableBlock(t.x, t.y).digAnim();

                if (t.health <= 0)
                {
                    LevelGen.instance.GetDiggableBlock(t.x, t.y).ChangeTile(t);

                    EffectManager.instance.spawnDustHit(t.x, t.y);
                }


            }
	
        }
        else
        {
            Debug.Log("digging null tile"); 
        }

        

	}

}
