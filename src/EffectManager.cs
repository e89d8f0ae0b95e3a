/*
 * Central factory for short-lived visual effects and UI overlays, reached through a lazily cached
 * singleton. Grid coordinates (x, y) map to world (x, 0, y). Hits, shots and depth text schedule
 * their own destruction. Health bars and spawn timers are parented to the in-game canvas and
 * follow a target through CenterOnTransform, while depth text goes on the UI canvas and only the
 * latest one is kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectManager : MonoBehaviour {
	private static EffectManager m_instance;


	public Canvas UICanvas;
	public Canvas InGameCanvas;

	public GameObject dustHitPrefab;
	public GameObject skeletonHitPrefab;

	public GameObject shotPrefab;

	public GameObject goldTextPrefab;
	public GameObject depthTextPrefab;

	public GameObject healthBarPrefab;

	private GameObject lastDepthText;

	/// <summary>
	/// Finds the object named EffectManager on first access and caches its component for later
	/// calls.
	/// </summary>
	public static EffectManager instance{
		get{
			if(m_instance == null){
				m_instance = GameObject.Find("EffectManager").GetComponent<EffectManager>();
			}
			
			return m_instance;
		}
	}
	
	public void spawnHit(int x, int y, GameObject prefab)
	{
		GameObject hit = GameObject.Instantiate(prefab);
		hit.transform.position = new Vector3(x,0,y);
		GameObject.Destroy(hit, 1);
	}
	
	public void spawnDustHit(int x, int y)
	{
		GameObject hit = GameObject.Instantiate(dustHitPrefab);
		hit.transform.position = new Vector3(x,0,y);

		// A missing crumble clip is only logged; the dust effect is still spawned.
		AudioClip randomCrumble = SoundLibrary.instance.randomCrumble();
		if(randomCrumble == null){
			Debug.LogError("crumble is null");
		}
		hit.GetComponent<AudioSource>().volume = 1;
		hit.GetComponent<AudioSource>().PlayOneShot(randomCrumble);

		GameObject.Destroy(hit, 1);
	}

	/// <summary>
	/// Draws a line from grid (x1, y1) to (x2, y2) that lasts 0.2 seconds.
	/// </summary>
	public void drawShot(int x1, int y1, int x2, int y2)
	{
		GameObject shot = GameObject.Instantiate(shotPrefab);
		shot.transform.position = new Vector3(x1,0,y1);
		shot.GetComponent<LineRenderer>().SetPosition(0, new Vector3(x1,0,y1));
		shot.GetComponent<LineRenderer>().SetPosition(1, new Vector3(x2,0,y2));
		GameObject.Destroy(shot, 0.2f);
	}

	public void drawGoldText(int x, int y, int value){
		GameObject goldObject = GameObject.Instantiate(goldTextPrefab);
		goldObject.transform.SetParent(InGameCanvas.transform);
		goldObject.GetComponent<CenterOnTransform>().centerOn(new Vector3(x,0,y));
		// Large payouts are split into several floating amounts that add up to the value: 50 as
		// five 10s, 25 as 10, 10 and 5, and 10 as two 5s; any other value shows as one amount.
		if(value == 50){
			goldObject.GetComponent<MultiCashEffect>().setup(new int[]{10,10,10,10,10});
		}else if(value == 25){
			goldObject.GetComponent<MultiCashEffect>().setup(new int[]{10,10,5});
		}else if(value == 10){
			goldObject.GetComponent<MultiCashEffect>().setup(new int[]{5,5});
		}
		else{
			goldObject.GetComponent<MultiCashEffect>().setup(new int[]{value});
		}
	}
	public void drawDepthText(string text){

		// Removes the previous depth text so only one is shown; Unity treats an already destroyed
		// object as null here.
		if(lastDepthText != null)
		{
			Destroy(lastDepthText);
		}

		GameObject depthTextObject = GameObject.Instantiate(depthTextPrefab);
		depthTextObject.transform.SetParent(UICanvas.transform);
		depthTextObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0,0);
		depthTextObject.GetComponent<Text>().text = text;

		// Punches the scale and drifts the text 50 units up over 0.5 seconds; it is destroyed
		// after 1 second.
		iTween.PunchScale(depthTextObject, new Vector3(1,1,1), 0.5f);
		iTween.MoveBy(depthTextObject, new Vector3(0,50,0), 0.5f);

		lastDepthText = depthTextObject;
		GameObject.Destroy(depthTextObject, 1);
	}

	/// <summary>
	/// Returns the bar so the caller can feed it values; the bar tracks target on screen.
	/// </summary>
	public HealthBar spawnHealthBar(Transform target)
	{
		GameObject bar = Instantiate(healthBarPrefab);
		bar.transform.SetParent(InGameCanvas.transform);
		bar.GetComponent<CenterOnTransform>().target = target;
		return bar.GetComponent<HealthBar>();
	}

	/// <summary>
	/// Loads the timer prefab from Resources, points it at the spawner and its transform, and
	/// returns its countdown.
	/// </summary>
	public SpawnCountdown spawnSpawnTimer(spawner target)
	{
		GameObject bar = Instantiate(Resources.Load("effect/spawntimer")) as GameObject;
		bar.transform.SetParent(InGameCanvas.transform);
		bar.GetComponent<SpawnCountdown>().target = target.GetComponent<spawner>();
		bar.GetComponent<CenterOnTransform>().target = target.transform;
		return bar.GetComponent<SpawnCountdown>();
	}
}
