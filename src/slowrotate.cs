using UnityEngine;

public class slowrotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.Rotate (Time.deltaTime*new Vector3(0f, 100f, 0f));
	}
}
