/*
 * Pins a UI marker above one diggable block and runs onTap when that block or its grid square is
 * tapped.
 */
using UnityEngine;

public class BlockIndicator : UnityEngine.MonoBehaviour {

	public DiggableBlock highlightedBlock;

	/// <summary>
	/// Callbacks added here are removed in OnDisable, so focusOnBlock must run before the indicator
	/// is disabled.
	/// </summary>
	public void focusOnBlock(DiggableBlock block) {
		highlightedBlock = block;
		GetComponent<CenterOnTransform>().target = highlightedBlock.transform;
		highlightedBlock.onTapCallback += this.onTap;

		LevelGen.instance.OnTapCallback += this.onSquareWasTapped;
	}

	void OnDisable() {
    	Debug.Log("removing callbacks on blockindicator");
		highlightedBlock.onTapCallback -= this.onTap;
		if (LevelGen.instance != null) {
			LevelGen.instance.OnTapCallback -= this.onSquareWasTapped;
		}
	}

	public void onSquareWasTapped(int xpos, int ypos) {
		Debug.Log("onSquareWasTapped " + xpos + "," + ypos);
		// Only x and y are compared, so depth plays no part in the match.
		if (highlightedBlock.tile.x == xpos && highlightedBlock.tile.y == ypos) {
			onTap();
		}
	}

	public virtual void onTap() {

	}

}
