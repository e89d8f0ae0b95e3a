/*
 * Win screen offering a return to the underground scene, a return to gamePanel, and two island
 * purchase buttons that only show their soon label, hide their lock image and log a purchasing
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

#region Documentation
/// <Summary>
/// Shown when you win. You can go back to the main scene, where the next two island packs are shown as locked
/// Purchasing an island is not implemented; it just shows a "soon" label and logs an analytics event.
/// </Summary>
#endregion
public class YouWinPanel : GamePanel {
	public GamePanel gamePanel;

	public Text soon2;
	public Text soon3;

	public Image lock2;
	public Image lock3;

	public void BackToIslandMenu() { //kinda ruins the experience , going back to the default title
		Application.LoadLevel("underground");
	}

	public void AttemptPurchaseIslandTwo() { //Never implemented purchasing, and just displays a message
		Debug.Log ("clicked island 2");
		soon2.enabled = true;
		lock2.enabled = false;
        // Each click logs the event again with a count of 1, so repeated clicks are all recorded.
        Analytics.instance.logEvent("purchasing","startbuyislandtwo",1);
    }

	public void AttemptPurchaseIslandThree() {
		Debug.Log ("clicked island 3");
		soon3.enabled = true;
		lock3.enabled = false;
        Analytics.instance.logEvent("purchasing","startbuyislandthree",1);
    }

	public void BackToGame() { //leaves this panel, shows the game again
		// Swaps the canvas back to gamePanel without reloading the scene.
		canvas.swapPanel(gamePanel);
	}
}
