/*
 * Animates one sea cube around the map while the surface is shown: its height and colour follow a
 * sine of time plus x + y, and underground the renderer is simply turned off.
 */
using UnityEngine;

#region Documentation
/// <Summary>
/// When above ground, the layer of water cubes surrounds the map. It's decoration just to push the bounds of the world
/// The sea is also a certain color, picked in the editor using a color picker dialog.
/// </Summary>
#endregion
public class Water : MonoBehaviour {
	public int x; //position of the water cube, also offsets the wave so neighbouring cubes move differently
	public int y;
	
    public Color SeaColor; //sea color
	void Update () {
		if (LevelGen.instance.currentDepth == 0) { //sea on top
			GetComponent<Renderer>().enabled = true;
			// dist ranges from -0.125 to 0.125, so the cube bobs between y = -1.625 and -1.375,
			// and the same offset lightens or darkens every colour channel; cubes with equal x + y
			// move together, which gives diagonal wave fronts.
			float dist = Mathf.Sin(Time.time + x + y) / 8; //applies a sine wave on the water, which makes it look like waves
			transform.position = new Vector3(x, dist - 1.5f, y);
			// Alpha is fixed at 1 whatever SeaColor's alpha is.
			GetComponent<Renderer>().material.color = new Color(dist + SeaColor.r, dist + SeaColor.g, dist + SeaColor.b, 1);

		} else {
			//not there
			GetComponent<Renderer>().enabled = false;
		}
	}
}
