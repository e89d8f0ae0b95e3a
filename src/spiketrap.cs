/*
 * A spike trap actor that counts a cooldown in ticks. A trigger after the cooldown ends deals 2
 * damage to its tile, restarts the cooldown and raises the spikes if the trap is showing. Each
 * tick lowers the spikes once fewer than 10 ticks remain. Show and Hide switch the base and spike
 * renderers.
 */
using UnityEngine;

public class spiketrap : Actor {

	public const int HEALTH_SPIKETRAP = 200;

	public GameObject spikegroup;
	public GameObject[] spikes;
	public GameObject trapbase;

	public int trapInterval = 20;
	public int ticksToTrap = 20;
	
	// Use this for initialization
	void Start () {
	
	}


	public override void OnTick()
	{
		if (ticksToTrap>0){
			ticksToTrap-=1;
		} 
		// This runs on every tick below 10, zero included, so with interval 20 the spikes stay up
		// for about 11 ticks after firing.
		if (ticksToTrap<10 && showing) {
			hideTrap();
		}
	}

	public override void trigger ()
	{
		// A trigger during the cooldown does nothing, and no damage is dealt.
		if (ticksToTrap <=0) {
			ticksToTrap = trapInterval;
			MinionManager.instance.inflictDamage(currentTile, 2,false,true);
			if (showing) {
				springTrap();
			}
		}
	}

	void springTrap (){
		foreach (GameObject spike in spikes){
			// Hide may have switched the spikes off, so they are switched back on before they
			// rise.
			spike.GetComponent<Renderer>().enabled = true;
		}
		GetComponent<AudioSource>().PlayOneShot(SoundLibrary.instance.randomSpike());

		// Local y of -0.2 is the raised spot, and hideTrap moves the group back down to -1.
		iTween.MoveTo (spikegroup, iTween.Hash("y", -0.2f, "time", .2f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
	}


	public void hideTrap() {
		iTween.MoveTo (spikegroup, iTween.Hash("y", -1f, "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
	}

	public override void Hide() {
		trapbase.GetComponent<Renderer>().enabled = false;
		foreach (GameObject spike in spikes){
			spike.GetComponent<Renderer>().enabled = false;
		}
		
	}
	
	public override void Show(){
		trapbase.GetComponent<Renderer>().enabled = true;
		foreach (GameObject spike in spikes){
			spike.GetComponent<Renderer>().enabled = true;
		}	
		
	}

}
