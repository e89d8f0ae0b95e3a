/*
 * Holds a gold count on a singleton found by object name on first use, which callers add to and
 * spend from.
 */
using UnityEngine;

public class ResourcesManager : MonoBehaviour {
	private static ResourcesManager m_instance;
	public static ResourcesManager instance
	{
		get
		{
			if (m_instance == null)
				m_instance = GameObject.Find("ResourcesManager").GetComponent<ResourcesManager>();
			return m_instance;
		}
	}

	public int gold;

	//takes the cost only when the gold covers it
	public bool spendGold(int cost)
	{
		// Gold 5: cost 5 leaves 0; cost 6 fails and gold stays 5.
		if (gold < cost)
			return false;
		gold -= cost;
		return true;
	}

	public void collect(int value)
	{
		gold += value;
	}
}
