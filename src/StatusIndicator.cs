using System.Collections.Generic;
using UnityEngine;

public class StatusIndicator : MonoBehaviour {
	private static StatusIndicator m_instance;
	public static StatusIndicator instance
	{
		get
		{
			if (m_instance == null)
				m_instance = GameObject.Find("StatusIndicator").GetComponent<StatusIndicator>();
			return m_instance;
		}
	}

	//the population: living minions and villagers
	public int numMinions;
	public float townPoints;
	public bool gameOver;

	//set when the deepest boss is killed; read once, so the win panel can go back to the game
	public bool victory
	{
		get
		{
			bool won = bossKilled;
			bossKilled = false;
			return won;
		}
		set { bossKilled = value; }
	}
	private bool bossKilled;

	private List<spawner.spawntype> seenMonsters = new List<spawner.spawntype>();
	private bool newMonster;

	public void registerSpawn(spawner.spawntype type)
	{
		if (type != spawner.spawntype.villager && !seenMonsters.Contains(type)) {
			seenMonsters.Add(type);
			newMonster = true;
		}
	}

	//true once for each monster kind after its first spawn
	public bool hasANewMonsterBeenDiscovered()
	{
		bool found = newMonster;
		newMonster = false;
		return found;
	}
}
