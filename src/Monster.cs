using UnityEngine;

/*
 * The Actor on every creature that a grave or boss room spawns. Every tick it marks its square
 * as stepped on, for traps and sentries. Each move turn it hurts the friends on its square, then
 * walks down the home heat map, or wanders when no home can be reached. It reuses Minion's
 * faceJob and Hide/Show.
 */
public class Monster : Minion {
	public int damage = 1;

	public override void OnTick()
	{
		MinionManager.instance.steppedon[x, y, depth] = true;
		moveTimer--;
		if (moveTimer > 0) {
			return;
		}
		moveTimer = ticksPerMove;

		MinionManager.instance.inflictDamage(currentTile, damage, true, false);

		HeatMap homes = LevelGen.instance.homeMap;
		currentJobScore = homes.heatScore[x, y, depth];
		if (currentJobScore < 10000) {
			facing = faceJob(homes);
		} else {
			facing = randomDirection(true);
		}
		moveInDirection(facing);
	}

	public override void inflictDamage(int damage)
	{
		if (depth == LevelGen.instance.currentDepth) {
			EffectManager.instance.spawnHit(x, y, EffectManager.instance.skeletonHitPrefab);
		}
	}
}
