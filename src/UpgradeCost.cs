/*
 * Label that shows MinionManager's current upgrade cost string, refreshed every frame so it
 * follows purchases.
 */
using UnityEngine;
using UnityEngine.UI;

#region Documentation
/// <Summary>
/// Used on the Upgrade Tech panel to let the player know what the cost of the upgrade is
/// </Summary>
#endregion
public class UpgradeCost : MonoBehaviour {
    public BuildMenu.buildMode buildingType; //for a specific building mode
    public resource resourceType; //which resource is represented by that

    public enum resource { GOLD, POPULATION } //for both populations and gold
    private Text text;

	void Update () { //use the upgrade cost on the text
        if (text == null)
        {
            text = GetComponent<Text>();
        }
		
		text.text = MinionManager.instance.upgradeCost();
	}
}
