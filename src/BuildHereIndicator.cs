/// <summary>
/// When tapped, adds the chosen construction on the highlighted tile at the viewed depth and shows
/// a gold popup of showSpending, the construction's cost, spending no gold.
/// </summary>
public class BuildHereIndicator : BlockIndicator {

	public Tile.tileType building;
	public int showSpending;
	public int x;
	public int y;			

	public override void onTap() {
		UnityEngine.Debug.Log("build " + building.ToString() + " gameobject = " + gameObject.name);
		LevelGen.instance.AddConstruction(highlightedBlock.tile.x, highlightedBlock.tile.y, LevelGen.instance.currentDepth, building);

		EffectManager.instance.drawGoldText(highlightedBlock.tile.x, highlightedBlock.tile.y, showSpending);
	}

}
