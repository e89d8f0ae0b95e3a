/*
 * Surface-wandering villager built on Actor. Hide and Show toggle the renderer and, if present, a
 * Light that Show turns on only below depth 0. OnTick moves the villager only while the surface is
 * shown: a countdown spaces moves ticksPerMove ticks apart, and each move records the heat score
 * and tile at the current cell, tries the facing direction and picks a new random facing when that
 * fails.
 */
using UnityEngine;

#region Documentation
/// <Summary>
/// Used to represent a villager walking on the ground. They are the unit the player has, and are the ones they control when they spawn into the map.
/// On the surface level, the villager moves every few ticks, keeping its direction until it can't move and then picking a random one.
/// 
/// A light on the villager is only shown underground.
/// </Summary>
#endregion
public class Villager : Actor {
    public int currentJobScore; //the heat score of the tile the villager is standing on
	

    public int ticksPerMove = 2; //use when villagers move faster or slower than normal
    public int moveTimer = 2; //timer until the villager actually moves

	public override void Hide() { //hides the villager and its light
		GetComponent<Renderer>().enabled = false;
		if (GetComponent<Light>() != null) {
			GetComponent<Light>().enabled = false;
		}
	}

	public override void Show() { //makes the villager visible again
		GetComponent<Renderer>().enabled = true;

		if (depth > 0) { //lights only show underground
			if (GetComponent<Light>() != null) {
				GetComponent<Light>().enabled = true;
			}
		} else {
			if (GetComponent<Light>() != null) {
				GetComponent<Light>().enabled = false;
			}
		}
	}

	public override void OnTick() { //moves the villager while the surface is shown
        if (LevelGen.instance.currentDepth == 0)
        {
            // With ticksPerMove = 2 the timer runs 2, 1 (no move), 0 (move and reset to 2), giving
            // one move every second tick; it only counts down while currentDepth is 0, so it holds
            // its value while an underground level is shown.
            moveTimer--; //move slower
            if (moveTimer <= 0)
            {
                moveTimer = ticksPerMove;
                // Both values are read before moveInDirection runs, from the cell at the
                // villager's current x, y and depth.
                currentJobScore = LevelGen.instance.digMap.heatScore[x, y, depth]; //heat score at this current position
                currentTile = LevelGen.instance.GetTile(x, y, depth);
                if (!moveInDirection(facing))
                {
                    // A blocked move uses up the whole turn: the new facing is first tried on the
                    // next move.
                    facing = randomDirection(true);
                }
            }
        }
	}
}
