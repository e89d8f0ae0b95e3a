/*
 * Moves a light to wherever the mouse ray hits a collider, at height 1, while below the surface;
 * at depth 0 the light is off.
 */
using UnityEngine;

public class FollowMouse : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A missed ray leaves the light at its last position and state.
		if(LevelGen.instance.currentDepth > 0){
			RaycastHit hit;
			hit = new RaycastHit();
			
			Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
			
			if(Physics.Raycast ( ray.origin, ray.direction, out hit, Mathf.Infinity ))
			{
				transform.position = new Vector3 (hit.point.x, 1,hit.point.z);
				GetComponent<Light>().enabled = true;
			}
		}else{
			GetComponent<Light>().enabled = false;
		}
	}
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawSphere(transform.position,0.1f);
	}
}
