/*
 * Shows the child marker until the tile is marked for digging; destroys itself once walkable.
 */
using UnityEngine;

public class DigIndicator : BlockIndicator {
	
	void Update() {
		transform.GetChild(0).gameObject.SetActiveRecursively(!highlightedBlock.tile.markedForDig);
		if (highlightedBlock.tile.walkable) {
			Object.Destroy(gameObject);
		}
	}
	
}
