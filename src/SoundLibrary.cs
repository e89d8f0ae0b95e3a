/*
 * Holds the sound clips on a singleton found by object name on first use, and hands out a
 * uniformly random clip from a named group on request.
 */
using UnityEngine;

public class SoundLibrary : MonoBehaviour {
	private static SoundLibrary m_instance;
	public static SoundLibrary instance
	{
		get
		{
			if (m_instance == null)
				m_instance = GameObject.Find("SoundLibrary").GetComponent<SoundLibrary>();
			return m_instance;
		}
	}

	public AudioClip click;
	public AudioClip[] crumble;
	public AudioClip[] dig;
	public AudioClip[] drill;
	public AudioClip[] laser;
	public AudioClip[] shot;
	public AudioClip[] spike;

	public AudioClip randomCrumble() { return random(crumble); }
	public AudioClip randomDig() { return random(dig); }
	public AudioClip randomDrill() { return random(drill); }
	public AudioClip randomLaser() { return random(laser); }
	public AudioClip randomShot() { return random(shot); }
	public AudioClip randomSpike() { return random(spike); }

	AudioClip random(AudioClip[] clips)
	{
		// The int form of Random.Range leaves out its upper bound, so every index from 0 to
		// Length-1 can come up; an empty group throws here.
		return clips[Random.Range(0, clips.Length)];
	}
}
