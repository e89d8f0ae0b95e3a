/*
 * Spawns gullCount gulls around this object and circles each one about its vertical axis every
 * frame.
 */
using UnityEngine;

public class GullEffect : MonoBehaviour {

	public GameObject gullPrefab;
	public int gullCount;
	public GameObject[] gulls;
	public float[] speeds;

	// Use this for initialization
	void Start () {

		gulls = new GameObject[gullCount];
		speeds = new float[gullCount];

		for(int i=0; i<gullCount; i++)
		{
			gulls[i] = GameObject.Instantiate(gullPrefab);
			gulls[i].transform.parent = transform;

			// The speed doubles as the orbit radius and also slows the orbit: speed 2 gives radius
			// 2 at 50 degrees per second, and speed 8 gives radius 8 at 12.5.
			speeds[i] = Random.Range(2f, 8f);

			gulls[i].transform.localPosition = new Vector3(speeds[i], Random.Range(0,0.5f), 0);
			gulls[i].transform.RotateAround(transform.position, Vector3.up, Random.Range(0,360));
		}
	}
	
	// Update is called once per frame
	void Update () {
		for(int i=0; i<gullCount; i++)
		{
			// Unscaled time keeps the gulls moving while the game's time scale is 0.
			gulls[i].transform.RotateAround(transform.position, Vector3.up, (100/speeds[i]) * Time.unscaledDeltaTime);
		}
	}
}
