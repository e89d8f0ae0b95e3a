/*
 * Once per second while the tile's value is non-negative, the spawner lowers that value and
 * derives a count and a timer from it. When the tile has been discovered and the value divides
 * evenly by the interval, it spawns a creature, places it on this tile and registers it with the
 * managers.
 */
using UnityEngine;

public class spawner : MonoBehaviour {
	public enum spawntype { skeleton, imp, oldone, skellington, bubba, urgthuggot, villager }
	public spawntype spawnType;
	public Tile currentTile;
	public int spawncount;
	public float spawnTimer;
	public float spawnInterval;
	private float secondTimer = 1;
	public GameObject spawnsCreature;



	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// A non-positive interval turns spawning off and keeps the division below from dividing by
		// zero.
		if (spawnInterval <= 0) {
			return;
		}
		if (currentTile.value>=0) {
			secondTimer += Time.deltaTime;
			if (secondTimer>=1){
				secondTimer-=1;
				currentTile.value--;
				
				// For example, with interval 4 and a value dropping to 10, the count is 2 and the
				// timer is 2; spawns happen at values 8, 4 and 0, and then the value reaches -1
				// and stops.
				spawncount = currentTile.value/((int)spawnInterval);
				spawnTimer = currentTile.value%((int)spawnInterval);
				
				if (currentTile.discovered && spawnTimer==0){
					spawn();
				} 
			}
		}

		
	}

	void spawn() {
		GameObject spawned = null;
		// Villagers come from the manager's next villager, and all other types come from the
		// prefab set here.
		if (spawnType == spawntype.villager) {
			spawned = Instantiate(MinionManager.instance.nextVillager);
		} else {
			spawned = Instantiate(spawnsCreature);
		}
		Actor actor = spawned.GetComponent<Actor>();
		actor.moveToTile(currentTile, false);
		StatusIndicator.instance.registerSpawn(spawnType);
		MinionManager.instance.subscribeActor(actor);
	}
}
