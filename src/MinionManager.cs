/*
 * Drives every actor on a fixed tick once StartGame has run. StartGame sizes the per-square grids
 * from LevelGen, sets the first pick and spawns the starting minions; Update then adds up frame
 * time and runs tick. Each tick clears the grids, lets every actor act, triggers the actors
 * standing on a square a monster stepped on, runs every PostTick, refreshes fog, drops destroyed
 * actors and recounts the population, ending the game when it reaches zero. Damage and the
 * population-gated pick upgrades also go through here.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * MinionManager
 *
 * Runs the tick that drives every Actor: minions, villagers, monsters, traps and sentries.
 * It also holds the pick upgrade and deals the damage that actors do to each other.
 **/
public class MinionManager : MonoBehaviour {
	private static MinionManager m_instance;
	public static MinionManager instance
	{
		get
		{
			// Found by object name on first use and kept after that.
			if (m_instance == null)
				m_instance = GameObject.Find("MinionManager").GetComponent<MinionManager>();
			return m_instance;
		}
	}

	public GameObject minionPrefab;
	public GameObject nextVillager;
	public GameObject spiketrapPrefab;
	public GameObject sentrygunPrefab;
	public int startingMinions = 3;
	public float tickInterval = 0.1f;

	//squares a monster stands on, and squares a sentry watches, this tick
	public bool[,,] steppedon;
	/// <summary>
	/// Both grids are indexed [x, y, depth] and are created in StartGame, so they are null before
	/// it runs.
	/// </summary>
	public bool[,,] inrange;

	//1 pick, 2 drill, 3 laser
	public int upgradeLevel = 1;
	private string[] upgradeNames = { "", "Pick", "Drill", "Laser" };
	private string[] upgradeEffects = { "", "Digs at the normal speed", "Digs twice as hard, twice as fast", "Digs four times as hard, four times as fast" };
	/// <summary>
	/// Indexed by the level to be reached: level 2 needs 8 and level 3 needs 16.
	/// </summary>
	private int[] upgradePopulation = { 0, 0, 8, 16 };

	private List<Actor> actors = new List<Actor>();
	private float tickTimer;
	private bool started;

	public void StartGame()
	{
		int size = LevelGen.instance.mapSize;
		steppedon = new bool[size, size, LevelGen.instance.maxDepth];
		inrange = new bool[size, size, LevelGen.instance.maxDepth];

		upgradeLevel = 1;
		setPick();

		// Every starting minion is placed on the dungeon entrance tile.
		for (int i = 0; i < startingMinions; i++) {
			spawnActor(minionPrefab, LevelGen.instance.dungeonEntrance);
		}
		started = true;
	}

	void Update () {
		if (!started) {
			return;
		}
		tickTimer += Time.deltaTime;
		// Subtracting keeps the remainder for the next tick, and a long frame still runs only one
		// tick.
		if (tickTimer >= tickInterval) {
			tickTimer -= tickInterval;
			tick();
		}
	}

	void tick()
	{
		// Cleared first, so the grids hold only what actors mark during this tick's OnTick.
		System.Array.Clear(steppedon, 0, steppedon.Length);
		System.Array.Clear(inrange, 0, inrange.Length);

		// The loops run over a copy, so actors added or removed while ticking do not disturb them;
		// entries may already be null.
		Actor[] ticking = actors.ToArray();
		foreach (Actor a in ticking) {
			if (a != null) a.OnTick();
		}
		// Triggers run only after every actor has had OnTick, so they see the whole tick's marks.
		foreach (Actor a in ticking) {
			if (a != null && steppedon[a.x, a.y, a.depth]) a.trigger();
		}
		foreach (Actor a in ticking) {
			if (a != null) a.PostTick();
		}

		LevelGen.instance.UpdateFog();

		actors.RemoveAll(a => a == null);

		StatusIndicator status = StatusIndicator.instance;
		// Counts living villager-type actors, which include minions; when none are left, gameOver
		// is set.
		status.numMinions = findActorsOfType(spawner.spawntype.villager).Count;
		if (status.numMinions == 0) {
			status.gameOver = true;
		}
	}

	public void subscribeActor(Actor actor)
	{
		actors.Add(actor);
	}

	//the living actors of a kind, oldest first
	public List<Actor> findActorsOfType(spawner.spawntype type)
	{
		return actors.FindAll(a => a != null && a.sType == type);
	}

	Actor spawnActor(GameObject prefab, Tile tile)
	{
		Actor actor = Instantiate(prefab).GetComponent<Actor>();
		actor.moveToTile(tile, false);
		subscribeActor(actor);
		return actor;
	}

	public void spawnVillager(Tile tile)
	{
		spawnActor(nextVillager, tile);
		StatusIndicator.instance.registerSpawn(spawner.spawntype.villager);
	}

	public void placeTrap(Tile tile)
	{
		spawnActor(spiketrapPrefab, tile).health = spiketrap.HEALTH_SPIKETRAP;
	}

	public void placeSentry(Tile tile)
	{
		spawnActor(sentrygunPrefab, tile).health = sentrygun.HEALTH_SENTRY;
	}

	public void inflictDamage(Tile tile, int damage, bool hurtsFriends, bool hurtsEnemies)
	{
		foreach (Actor a in actors.ToArray()) {
			// Skips actors on other tiles, and actors on the side this call does not hurt.
			if (a == null || a.currentTile != tile || (a.isEnemy ? !hurtsEnemies : !hurtsFriends)) {
				continue;
			}
			a.health -= damage;
			// Health falls before the actor's own hook runs. At 0 or below the actor is destroyed
			// and removed from the list at once.
			a.inflictDamage(damage);
			if (a.health <= 0) {
				if (a.sType == spawner.spawntype.urgthuggot) {
					StatusIndicator.instance.victory = true;
				}
				a.destroy();
				actors.Remove(a);
			}
		}
	}

	//the population needed for the next pick, 0 when none is left
	public int getUpgradePopulationRequirement()
	{
		// At level 1 this is 8, at level 2 it is 16, and at level 3 the index 4 is past the end,
		// which gives 0.
		if (upgradeLevel + 1 < upgradePopulation.Length)
			return upgradePopulation[upgradeLevel + 1];
		return 0;
	}

	public bool canUpgradePick()
	{
		int requirement = getUpgradePopulationRequirement();
		return requirement != 0 && StatusIndicator.instance.numMinions >= requirement;
	}

	public void upgradePick()
	{
		if (canUpgradePick()) {
			upgradeLevel++;
			setPick();
		}
	}

	//pickSpeed stays a divisor of 4, as Minion digs every 4/pickSpeed ticks
	void setPick()
	{
		// Level 1 gives strength 2 and speed 1, level 2 gives 4 and 2, and level 3 gives 8 and 4,
		// so 4/pickSpeed works out to 4, 2 and then 1 ticks.
		Minion.pickStrength = 2 << (upgradeLevel - 1);
		Minion.pickSpeed = 1 << (upgradeLevel - 1);
	}

	public string getUpgradeName(int level)
	{
		return upgradeNames[level];
	}

	public string getUpgradeEffect(int level)
	{
		return upgradeEffects[level];
	}

	public string upgradeCost()
	{
		int requirement = getUpgradePopulationRequirement();
		if (requirement == 0)
			return "Best pick";
		return getUpgradeName(upgradeLevel + 1) + ": population " + requirement;
	}
}
