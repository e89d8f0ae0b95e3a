/*
 * A fixed sentry actor: after each tick it scans outward from its tile in four directions, marking
 * scanned tiles as in range. It fires at the first tile marked stepped-on, turning and punching
 * its gun swivel and dealing 5 damage once its fire countdown runs out. Show and Hide switch every
 * child renderer on or off.
 */
using UnityEngine;

public class sentrygun : Actor {

	/// <summary>
	/// findTarget also uses this value as its scan reach, up to 50 steps per direction.
	/// </summary>
	public const int HEALTH_SENTRY = 50;

	public int targetDirection;
	public GameObject gunSwivel;
	public int moveTimer = 20;
	public int fireTimer = 20;

	public int ticksPerMove = 5;
	public int ticksPerFire =5;
	
	public override void Update () {
		base.Update ();
	
	}
	
	public override void  Hide(){
		Renderer[] views = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in views){
			r.enabled = false;
		}
	}
	
	public override void  Show(){
		Renderer[] views = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in views){
			r.enabled = true;
		}
	}

	public override void PostTick () {
		Tile t = findTarget ();
		if (t != null) {
			// The countdown moves only while a target exists; with ticksPerFire 5, the sentry
			// fires on every sixth such tick.
			if (fireTimer<=0) {
				if (targetDirection == 0) {
					gunSwivel.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 90f, 0f));
				} else if (targetDirection == 2) {
					gunSwivel.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, 0f));
				} else if (targetDirection == 4) {
					gunSwivel.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 270f, 0f));
				} else if (targetDirection == 6) {
					gunSwivel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
				}

				iTween.PunchRotation(gunSwivel, new Vector3(0f, 0f, 90f), 0.2f);


				if (showing) {
										EffectManager.instance.drawShot (currentTile.x, currentTile.y, t.x, t.y);
										GetComponent<AudioSource>().PlayOneShot(SoundLibrary.instance.randomShot());
										
								}
				MinionManager.instance.inflictDamage(t, 5, false, true);
				fireTimer = ticksPerFire;
			} else {
				fireTimer--;
			}
		}
		else {

		}
	}

	public Tile findTarget () {
		// Each slot holds the furthest tile reached so far in one direction, and all four start at
		// the sentry's own tile.
		Tile[] consideration = new Tile[4];
		for (int i =0; i<4;i++){
			consideration[i]=currentTile;
		}

		for (int range=0; range < HEALTH_SENTRY; range++) {
			for (int dir=0; dir<4;dir++){
				int d = dir*2; //hardcoded for this specific problem. I'm surprised its this easy.
				Tile next = consideration[dir].getTileInDirection(d);
				// A null or blocking tile leaves the slot as it is, so that direction stops
				// advancing.
				if (next!= null && !next.isBlock){
					MinionManager.instance.inrange[next.x, next.y, next.depth] = true;
							  // Tiles are checked ring by ring, so the nearest hit wins, and on
							  // ties the lower direction code wins.
							  if (MinionManager.instance.steppedon[next.x, next.y, next.depth]) {
										targetDirection = d;
										return next;
							   }
					consideration[dir] = next;
				}

			}
		}


		return null;
	}
}
